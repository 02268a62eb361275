/*
 * Adds a Rigidbody2D to each compatible child before the base Start, so that every piece receives
 * mass, force and torque.
 */
using UnityEngine;

public class PreloadedDebrisSpawner : DebrisSpawnerBase
{
	protected override void Start()
	{
		foreach (Transform child in transform)
		{
			if (CompatibleForDebris(child))
			{
				child.gameObject.AddComponent<Rigidbody2D>();
			}
		}

		base.Start();
	}
}
