/*
 * Base spawner: Awake seeds a System.Random from seed's hash, after replacing seed with a random
 * string if useRandomSeed is set; Update spawns at the mouse on Attack when spawnOnClick is on.
 */
using System;
using UnityEngine;

public abstract class Spawner : MonoBehaviour
{
	public bool spawnOnClick;

	[Range(1f, 100f)]
	public int level;

	public bool useRandomSeed;

	public string seed;

	protected System.Random random;

	protected virtual void Awake()
	{
		if (useRandomSeed)
		{
			seed = UnityEngine.Random.value.ToString();
		}
		random = new global::System.Random(seed.GetHashCode());
	}

	protected virtual void Update()
	{
		if (spawnOnClick && Input.GetButtonDown("Attack"))
		{
			Spawn(level, Mouse.GetPosition());
		}
	}

	public virtual void Clear()
	{
		int destroyedCount = 0;
		// Counts and destroys each direct child; Unity defers the destruction until the end of the
		// frame.
		foreach (Transform item in transform)
		{
			destroyedCount++;
			UnityEngine.Object.Destroy(item.gameObject);
		}
		Debug.Log(string.Format("{0} Destroyed {1} items", this, destroyedCount));
	}

	public virtual void Spawn(int level, Vector2 position)
	{
		SpawnSingle(level, position);
	}

	public abstract float GetAverageSpawnValue(int level);

	protected abstract void SpawnSingle(int level, Vector2 position);
}
