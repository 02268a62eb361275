/*
 * Rolls a rarity, clamps it using the level, and instantiates the first chest prefab of that
 * rarity as a child, giving it the spawn level. If no prefab has that rarity, nothing is spawned.
 */
using UnityEngine;

public class ChestSpawner : Spawner
{
    public Chest[] chestObjects;
    public RarityProbabilityChooser rarityChooser;

    public override float GetAverageSpawnValue(int level)
    {
        return 0;
    }

    protected override void SpawnSingle(int level, Vector2 position)
    {
        Rarity rarity = rarityChooser.Roll().Clamp(level);
        Chest chest = GetChest(rarity);

        if (chest != null)
        {
            Chest spawnedChest = Instantiate(chest, position, Quaternion.identity, transform);
            // This overwrites the level set on the prefab.
            spawnedChest.level = level;
        }
    }

    private Chest GetChest(Rarity rarity)
    {
        foreach (Chest chest in chestObjects)
        {
            if (chest.rarity == rarity)
            {
                return chest;
            }
        }

        return null;
    }
}
