/*
 * An object that breaks when hit hard enough once its spawn invincibility has passed. Breaking
 * spawns a copy of the debris spawner and, with probability itemSpawnChance, an item at the stored
 * level. It also plays a sound, reports a quest event and destroys the object. SetInheritedForce
 * stores a force on the referenced debris object, and Break copies that force onto the new
 * instance.
 */
using System.Collections;
using UnityEngine;

public class Breakable : MonoBehaviour
{
    [Range(0, 1)]
    public float itemSpawnChance;
    public float invincibleDuration;
    public float maxCollisionForce;
    public float destroyDelay;
    public RandomFloatRange debrisForce;
    public DebrisSpawnerBase debris;
    public RandomAudioClipCollection breakSound;
    
    private int level;
    private bool invincible, broken;

    void Awake()
    {
        invincible = true;
        StartCoroutine(DisableInvincibilityAfter(invincibleDuration));
    }

    private IEnumerator DisableInvincibilityAfter(float delay)
    {
        yield return new WaitForSeconds(invincibleDuration);
        invincible = false;
    }

    public void Break()
    {
        // The broken flag makes any later call do nothing, even in the frame before Destroy takes
        // effect.
        if (!broken)
        {
            broken = true;

            DebrisSpawnerBase debrisSpawner = Instantiate(debris, transform.position, Quaternion.identity);
            debrisSpawner.InitialForce = debris.InitialForce;

            // With itemSpawnChance 0.25, about one break in four spawns an item; with 0, none
            // does.
            if (Random.value < itemSpawnChance)
            {
                ItemSpawner.Instance.Spawn(level, transform.position, ItemSpawnType.Breakable);
            }

            AudioSourceManager.Instance.PlaySound(breakSound.GetAudioClip(), transform.position, 0.2f);

            Quests.Instance.TriggerQuestEvent(QuestEventType.BreakableDestruction, this, 1);

            Destroy(gameObject);
        }
    }

    public void SetLevel(int level)
    {
        this.level = level;
    }

    public void SetInheritedForce(Vector2 forceDirection)
    {
        // The direction is scaled by a freshly rolled magnitude; Break reads the result later.
        debris.InitialForce = forceDirection * debrisForce.Next();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the signed y component of the relative velocity is compared. With maxCollisionForce
        // 4, a y of 5 breaks the object, while a y of -5 does not.
        if (collision.relativeVelocity.y > maxCollisionForce && !invincible)
        {
            Break();
        }
    }
}
