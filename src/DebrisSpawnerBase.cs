/*
 * Turns each child that has both a SpriteRenderer and a Collider2D into debris: it adds a Debris
 * component, gives it a duration and a fade-out, and, if the child has a Rigidbody2D, sets its
 * mass and pushes it with force and torque. Duration, force and torque are each either a fixed
 * value or drawn from their random range. Once the spawner has no children left, it destroys
 * itself.
 */
using UnityEngine;

public abstract class DebrisSpawnerBase : MonoBehaviour
{
	public float debrisMass;
	[Range(0.0f, 1.0f)]
	public float fadeOutStartPercent;
	public Color debrisStartColor;
	public Color debrisEndColor;
	public float debrisDuration;
	public bool randomDebrisDuration;
	public RandomFloatRange debrisDurationRange;
	public Vector2 debrisForce;
	public bool randomDebrisForce;
	public RandomVector2Range debrisForceRange;
	public float debrisTorque;
	public bool randomDebrisTorque;
	public RandomFloatRange debrisTorqueRange;

	/// <summary>
	/// Added to every debris force, fixed or random. For example, a force of (2,0) plus an
	/// InitialForce of (0,5) gives (2,5).
	/// </summary>
	public Vector2 InitialForce { get; set; }

	protected virtual void Start()
	{
		foreach (Transform child in transform)
		{
			if (CompatibleForDebris(child))
			{
				child.gameObject.AddComponent<Debris>();

				Debris debris = child.gameObject.GetComponent<Debris>();
				debris.SetDuration(GetDebrisDuration());
				debris.SetFadeOut(fadeOutStartPercent, debrisStartColor, debrisEndColor);

				Rigidbody2D rigidbody = child.gameObject.GetComponent<Rigidbody2D>();
				
				if (rigidbody != null)
				{
					rigidbody.mass = debrisMass;
					rigidbody.AddForce(GetDebrisForce());
					rigidbody.AddTorque(GetDebrisTorque());
					// Continuous detection keeps fast-moving pieces from passing through thin
					// colliders.
					rigidbody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
				}

				// The child has already been set up above, and it is removed only here, after that
				// setup.
				if (!debris.HasSprite)
				{
					Destroy(child.gameObject);
				}
			}
		}
	}

	private void Update()
	{
		// When every child is gone, the empty spawner goes too.
		if (transform.childCount == 0)
		{
			Destroy(gameObject);
		}
	}

	protected float GetDebrisDuration()
	{
		if (randomDebrisDuration)
		{
			return debrisDurationRange.Next();
		}

		return debrisDuration;
	}

	protected Vector2 GetDebrisForce()
	{
		return (randomDebrisForce ? debrisForceRange.Next() : debrisForce) + InitialForce;
	}

	protected float GetDebrisTorque()
	{
		if (randomDebrisTorque)
		{
			return debrisTorqueRange.Next();
		}

		return debrisTorque;
	}

	protected bool CompatibleForDebris(Transform t)
	{
		return t.gameObject.GetComponent<SpriteRenderer>() != null
				&& t.gameObject.GetComponent<Collider2D>() != null;
	}
}
