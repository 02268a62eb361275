/*
 * Adds health to a block. Hits reduce CurrentHealth and show a damage overlay scaled to the share
 * of health lost, and health at zero or below destroys the block. Destruction spawns an effect,
 * may roll for an item, and reports to the journal and quest systems. It then plays the impact
 * feedback and removes the object through Block.
 */
using System;
using UnityEngine;

public class DestructibleBlock : Block
{
    public float itemSpawnChance;
    public GameObject destroyEffect;
    public BlockDamage damageEffect;
    public int health;

    private BlockDamage blockDamage;

    protected int CurrentHealth { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        CurrentHealth = health;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (GameLayer.Character.Contains(collision.gameObject))
        {
            collision.gameObject.GetComponent<Character>().CollideWithBlock(collision, this);
        }
    }

    public override void Impact(int amount)
    {
        // Caps the effect count at the remaining health: with 2 health left, a hit of 5 spawns two
        // effects, drops health to -3 and then destroys the block.
        base.Impact(Mathf.Min(CurrentHealth, amount));
        Debug.Log(string.Format("Block takes {0} damage", amount));
        Damage(amount);
        if (CurrentHealth <= 0)
        {
            Destroy();
        }
    }

    private void Damage(int damage)
    {
        if (damage > 0)
        {
            CurrentHealth -= damage;
            if (damageEffect != null)
            {
                // The overlay is created once as a child and reused for later hits.
                if (blockDamage == null)
                {
                    blockDamage = Instantiate(damageEffect, transform);
                }
                blockDamage.SetDamage(DamagePercent);
            }
        }
    }

    public override void Destroy()
    {
        if (destroyEffect != null)
        {
            Instantiate(destroyEffect, transform.position, Quaternion.identity);
        }

        // Random.value can reach 1, so a chance of 1 always spawns an item.
        if (UnityEngine.Random.value <= itemSpawnChance) {
            ItemSpawner.Instance.Spawn(1, transform.position, ItemSpawnType.DestructibleBlock);
        }

        Journal.Instance.TriggerJournalEvent(JournalCategoryType.Block, this);
        Quests.Instance.TriggerQuestEvent(QuestEventType.BlockDestruction, this, 1);

        // Calls Block.Impact directly, not the override, so no further damage is taken. After a
        // killing hit, CurrentHealth is zero or less and only the sound plays, while a direct
        // Destroy call spawns one effect per remaining health point.
        base.Impact(CurrentHealth);
        base.Destroy();
    }

    private float HealthPercent
    {
        get
        {
            // A max health of zero or less yields 0 instead of dividing by zero; 1 left of 4 gives
            // 0.25, so the damage share is 0.75.
            return health <= 0 ? 0 : (float)CurrentHealth / (float)health;
        }
    }

    private float DamagePercent
    {
        get
        {
            return 1 - HealthPercent;
        }
    }

    protected void SetHealth(int health)
    {
        this.health = health;
        CurrentHealth = health;
    }
}
