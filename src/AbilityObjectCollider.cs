/*
 * The base class for ability objects that hit things through a 2D trigger circle. Each trigger
 * contact goes through OnCollision, which dispatches on block tag, character layer or breakable
 * tag. Subclasses override the block, line-of-sight and force-direction hooks to change the
 * outcome. The bool it returns tells subclasses whether the contact counted as a hit, and counted
 * hits spawn debris and play the impact sound. collidedCharacters limits each character to one hit
 * per object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbilityObjectCollider : AbilityObject {

    public float force;
    public float minVerticalAngle;

    public AudioClip impactSound;
    public GameObject collisionDebris;
    public bool spawnDebrisImmediately;

    public bool OneObjectValue; // always destroys at least one object

    public int BlockValue { get; set; }
    public int ObjectValue {
        get {
            // Example: with OneObjectValue set, ObjectValue is 1 even when BlockValue is 5.
            return OneObjectValue ? 1 : BlockValue;
        }
    }
    public CircleCollider2D Collider { get; private set; }

    private List<Character> collidedCharacters;

    protected override void Awake() {
        base.Awake();
        Collider = GetComponent<CircleCollider2D>();
        collidedCharacters = new List<Character>();
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        OnCollision(collision);
    }

    // returns false if it shouldn't be destroyed yet
    protected virtual bool OnCollision(Collider2D collision) {
        // Because this starts true, breakables and contacts that match no branch also count as
        // hits and get debris and sound.
        bool collide = true;
        GameObject collidedObject = collision.gameObject;
        // The block tag is tested before the character layer, so a block never reaches the
        // character checks.
        if (GameTag.Block.Contains(collidedObject)) {
            Block block = collidedObject.GetComponent<Block>();
            collide = CollideWithBlock(block);
        }
        else if (GameLayer.Character.Contains(collidedObject)) {
            collide = HasLineOfSightWith(collidedObject);
            if (collide) { // if there's a block in the way, no collision with the character
                Character character = collidedObject.GetComponent<Character>();
                // Rejects null characters, characters already hit by this object, and characters
                // of the wrong faction.
                collide = CanCollideWith(character);
                if (collide) {
                    collide = CollideWithCharacter(character);
                }
            }
        }
        else if (GameTag.Breakable.Contains(collidedObject)) {
            Breakable breakable = collidedObject.GetComponent<Breakable>();
            breakable.SetInheritedForce(GetForceDirection(breakable.transform.position));
            breakable.Break();
        }
        if (collide && collisionDebris != null) {
            // Area-of-effect debris appears at the contact point after a distance-based delay. Any
            // other debris appears at this object's position, rotated toward the force direction.
            if (type == AbilityType.AreaOfEffect && !spawnDebrisImmediately) {
                StartCoroutine(SpawnCollisionDebrisDelayed(collision.transform.position,
                    GetCollisionDebrisSpawnDelay(collision.transform.position)));
            }
            else {
                GameObject debris = Instantiate(collisionDebris, transform.position, Quaternion.identity);
                Vector2 forceDirection = GetForceDirection(collision.transform.position);
                debris.transform.localRotation = Quaternion.AngleAxis(
                    Mathf.Atan2(forceDirection.y, forceDirection.x) * Mathf.Rad2Deg, Vector3.forward);
            }
        }
        if (collide) {
            AudioSourceManager.Instance.PlaySound(impactSound, transform.position);
            Debug.Log(string.Format("{0} ability hit {1}", this, collidedObject));
        }
        return collide;
    }

    protected override IEnumerator Destroy() {
        if (Collider != null) {
            // Disabling the collider stops further trigger callbacks while the destruction runs.
            Collider.enabled = false;
        }
        return base.Destroy();
    }

    protected virtual bool HasLineOfSightWith(GameObject gameObject) {
        return true;
    }

    protected virtual bool CanCollideWith(Character character) {
        return character != null && !collidedCharacters.Contains(character) &&
            CanCollideWithFaction(character.faction, character.effects.FactionSwitched);
    }

    private bool CanCollideWithFaction(Faction characterFaction, bool factionSwitched) {
        // Beneficial abilities touch only same-faction characters whose faction has not been
        // switched. All other behaviours touch other factions and switched characters. Example: a
        // beneficial heal from faction A skips an A character whose faction was switched.
        return (Faction == characterFaction && !factionSwitched && Behavior == AbilityBehavior.Beneficial) ||
            ((Faction != characterFaction || factionSwitched) && Behavior != AbilityBehavior.Beneficial);
    }

    private IEnumerator SpawnCollisionDebrisDelayed(Vector3 position, float delay = 0f) {
        yield return new WaitForSeconds(delay);
        Instantiate(collisionDebris, position, Quaternion.identity);
    }

    private float GetCollisionDebrisSpawnDelay(Vector3 collisionPosition) {
        return type != AbilityType.AreaOfEffect ? 0f :
            Vector2.Distance(collisionPosition, transform.position) / Collider.radius * lifeSpan.duration / 2f;
    }

    private bool CollideWithCharacter(Character character) {
        // The character is recorded before its handler runs, so this object never hits it again
        // even when the handler returns false.
        collidedCharacters.Add(character);
        return character.OnCollisionWithAbility(this, GetForceDirection(character.transform.position), force);
    }

    protected virtual bool CollideWithBlock(Block block) {
        block.Impact(BlockValue);
        return true;
    }

    protected virtual Vector2 GetForceDirection(Vector3 target) {
        Vector3 forceDirection = Vector3.Normalize(target - transform.position);
        // Shallow directions get a fixed upward component. Example: with a minVerticalAngle of
        // 0.2, (0.99, -0.1) becomes (0.99, 0.2). The vector is returned as is, so its length can
        // exceed 1.
        if (Mathf.Abs(forceDirection.y) < minVerticalAngle) {
            forceDirection.y = minVerticalAngle;
        }
        return forceDirection;
    }

}
