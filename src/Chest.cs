/*
 * A chest that opens the first time the player collides with it. Opening plays a sound and puts
 * the opened-chest object at the same position, rotation and parent. If loot is enabled and an
 * ItemSpawner exists, it spawns an alchemy recipe and a rarity-based item spawnOffset above the
 * chest. The chest then destroys itself.
 */
using UnityEngine;

public class Chest : MonoBehaviour
{
    [Range(Character.minLevel, Character.maxLevel)]
    public int level;
    public Rarity rarity;
    public bool spawnLoot;
    public float spawnOffset;
    public AudioClip openSound;
    public GameObject openedChest;

    private bool opened;

    private void Open()
    {
        // Guards against several collisions arriving before Destroy takes effect.
        if (!opened)
        {
            opened = true;
            AudioSourceManager.Instance.PlaySound(openSound, transform.position, 0.2f);
            GameObject openedChest = Instantiate(this.openedChest, transform.position, Quaternion.identity, transform.parent);
            openedChest.transform.rotation = transform.rotation;

            // Without an ItemSpawner instance, the chest still opens but drops nothing.
            if (ItemSpawner.Instance != null && spawnLoot)
            {
                ItemSpawner.Instance.Spawn(level, transform.position + new Vector3(0, spawnOffset), ItemSpawnType.AlchemyRecipe);
                ItemSpawner.Instance.Spawn(level, transform.position + new Vector3(0, spawnOffset), LootType);
            }

            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (Player.IsMyCollision(collision))
        {
            Open();
        }
    }

    /// <summary>
    /// Each listed rarity maps to its own chest item type; any other value gives Default.
    /// </summary>
    private ItemSpawnType LootType
    {
        get
        {
            switch (rarity)
            {
                case Rarity.Common:
                    return ItemSpawnType.ChestCommon;

                case Rarity.Good:
                    return ItemSpawnType.ChestGood;

                case Rarity.Rare:
                    return ItemSpawnType.ChestRare;

                case Rarity.Epic:
                    return ItemSpawnType.ChestEpic;

                case Rarity.Legendary:
                    return ItemSpawnType.ChestLegendary;

                case Rarity.Artifact:
                    return ItemSpawnType.ChestArtifact;

                default:
                    return ItemSpawnType.Default;
            }
        }
    }
}
