/*
 * Builds minerals from a rarity, or from a mineral type mapped back to its rarity, with name, type
 * and value all derived from rarity. Sprites are cached per rarity and loaded from the Resources
 * folder named after the mineral material type. The part of each sprite name before the first
 * underscore gives its rarity. Value grows as 4 to the rarity ordinal, and the average spawn value
 * uses the same pricing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class MineralFactory {
    private static readonly Dictionary<Rarity, string> names = new Dictionary<Rarity, string>() {
        { Rarity.Common, "Voidium" },
        { Rarity.Good, "Monate" },
        { Rarity.Rare, "Duozalt" },
        { Rarity.Epic, "Trilyte" },
        { Rarity.Legendary, "Quadrine" },
        { Rarity.Artifact, "Pentryl" },
    };

    private static readonly Dictionary<Rarity, MineralType> mineralTypes = new Dictionary<Rarity, MineralType>() {
        { Rarity.Common, MineralType.Mineral0 },
        { Rarity.Good, MineralType.Mineral1 },
        { Rarity.Rare, MineralType.Mineral2 },
        { Rarity.Epic, MineralType.Mineral3 },
        { Rarity.Legendary, MineralType.Mineral4 },
        { Rarity.Artifact, MineralType.Mineral5 },
    };

    private static Dictionary<Rarity, Sprite> sprites = new Dictionary<Rarity, Sprite>();

    private const float valueScalar = 4f;

    public static Mineral GetMineral(MineralType mineralType) {
        return GetMineral(GetRarity(mineralType));
    }

    public static Mineral GetMineral(Rarity rarity) {
        Sprite sprite = GetSprite(rarity);
        string name = GetName(rarity);
        int value = GetValue(rarity);
        MineralType type = GetMineralType(rarity);
        return new Mineral(sprite, name, rarity, value, type);
    }

    /// <summary>
    /// Sums chance times value over the rarities unlocked at the level. For example, at level 10
    /// Common to Epic count, with values 1, 4, 16 and 64.
    /// </summary>
    public static float GetAverageSpawnValue(int level, RarityProbabilityChooser rarityChooser) {
        float averageSpawnValue = 0f;
        foreach (Rarity rarity in Enum.GetValues(typeof(Rarity))) {
            if (level >= rarity.MinLevel()) {
                averageSpawnValue += rarityChooser.GetChance(rarity) * GetValue(rarity);
            }
        }
        return averageSpawnValue;
    }

    public static void LoadSprites() {
        MaterialType materialType = MaterialType.Mineral;
        Sprite[] sprites = Resources.LoadAll<Sprite>(materialType.ToString());
        foreach (Sprite sprite in sprites) {
            string[] strings = sprite.name.Split('_');
            if (strings.Length > 0) {
                try {
                    // Parsing is case-sensitive. An unknown prefix, or a rarity already in the
                    // cache (Add throws ArgumentException on duplicates), is logged and skipped,
                    // so earlier entries are kept when loading runs again.
                    Rarity rarity = (Rarity)Enum.Parse(typeof(Rarity), strings[0]);
                    MineralFactory.sprites.Add(rarity, sprite);
                } catch (ArgumentException e) {
                    Debug.Log(string.Format("Cannot parse sprite {0} into mineral: {1}", sprite.name, e.Message));
                }
            }
        }
    }

    private static string GetSpritePath(Rarity rarity) {
        string name = string.Format("{0}_{1}", rarity, MaterialType.Mineral);
        return Path.Combine(MaterialType.Mineral.ToString(), name);
    }

    public static Sprite GetSprite(Rarity rarity) {
        // Loading is retried whenever the requested rarity is missing; if it is still missing, the
        // lookup throws KeyNotFoundException.
        if (!sprites.ContainsKey(rarity)) {
            LoadSprites();
        }
        return sprites[rarity];
    }

    private static string GetName(Rarity rarity) {
        if (names.ContainsKey(rarity)) {
            return names[rarity];
        }
        return string.Format("{0} Mineral", rarity);
    }

    private static int GetValue(Rarity rarity) {
        return (int)Mathf.Pow(valueScalar, (float)rarity);
    }

    private static MineralType GetMineralType(Rarity rarity) {
        if (mineralTypes.ContainsKey(rarity)) {
            return mineralTypes[rarity];
        }
        return MineralType.Mineral0;
    }

    private static Rarity GetRarity(MineralType mineralType) {
        // An unmapped type matches no pair, and the default pair's key is Rarity.Common.
        return mineralTypes.FirstOrDefault(mt => mt.Value == mineralType).Key;
    }
}
