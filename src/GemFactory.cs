/*
 * Builds gems from a rarity and an element, given directly or rolled, and derives every gem
 * property from those two. Attribute and ability effect come from the element, the name from both,
 * the sprite from a per-rarity, per-element cache, and the value from rarity alone. The sprite
 * cache is filled once, on the first sprite request or an explicit LoadSprites call, from
 * Resources paths of the form Gem/<Rarity>_<Element>_Gem. Value and average spawn value share the
 * same 4^rarity pricing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class GemFactory {
    private static bool spritesLoaded = false;
    private static Dictionary<Rarity, Dictionary<Element, Sprite>> sprites = new Dictionary<Rarity, Dictionary<Element, Sprite>>();

    /// <summary>
    /// Rare has an empty prefix, so its name collapses to the stone alone after trimming, e.g.
    /// "Ruby". Common Fire gives "Chipped Ruby".
    /// </summary>
    private static readonly Dictionary<Rarity, string> rarityNames = new Dictionary<Rarity, string>() {
        { Rarity.Common, "Chipped" },
        { Rarity.Good, "Flawed" },
        { Rarity.Rare, string.Empty },
        { Rarity.Epic, "Flawless" },
        { Rarity.Legendary, "Perfect" },
        { Rarity.Artifact, "Radiant" },
    };

    private static readonly Dictionary<Element, string> stoneNames = new Dictionary<Element, string>() {
        { Element.Fire, "Ruby" },
        { Element.Water, "Sapphire" },
        { Element.Nature, "Emerald" },
        { Element.Spirit, "Topaz" },
        { Element.Shadow, "Amethyst" },
    };

    private static readonly Dictionary<Element, AttributeType> elementAttributeTypes = new Dictionary<Element, AttributeType>() {
        { Element.Fire, AttributeType.Power },
        { Element.Water, AttributeType.Crit },
        { Element.Nature, AttributeType.Armor },
        { Element.Spirit, AttributeType.Health },
        { Element.Shadow, AttributeType.Dodge },
    };

    private static readonly Dictionary<Element, AbilityEffectName> elementAbilityEffectNames = new Dictionary<Element, AbilityEffectName>() {
        { Element.Fire, AbilityEffectName.Ignite },
        { Element.Water, AbilityEffectName.Chill },
        { Element.Nature, AbilityEffectName.Shock },
        { Element.Spirit, AbilityEffectName.Pacify },
        { Element.Shadow, AbilityEffectName.Expose },
    };

    public static Gem GetGem(Rarity rarity, ElementProbabilityChooser elementChooser) {
        return GetGem(rarity, elementChooser.Roll());
    }

    public static Gem GetGem(Rarity rarity, Element element) {
        AttributeType attributeType = GetAttributeType(element);
        AbilityEffectName abilityEffectName = GetAbilityEffectName(element);
        Sprite sprite = GetSprite(rarity, element);
        string name = GetName(rarity, element);
        int value = GetValue(rarity);
        return new Gem(sprite, name, rarity, value, element, attributeType, abilityEffectName);
    }

    /// <summary>
    /// Expected gem value at a level: sums chance times value over the rarities whose minimum level
    /// is reached. At level 5 only Common, Good and Rare count, so chances 0.5, 0.3 and 0.2 give
    /// 0.5*1 + 0.3*4 + 0.2*16 = 4.9. Chances of excluded rarities add nothing.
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

    private static AttributeType GetAttributeType(Element element) {
        if (elementAttributeTypes.ContainsKey(element)) {
            return elementAttributeTypes[element];
        }

        return AttributeType.Health;
    }

    private static AbilityEffectName GetAbilityEffectName(Element element) {
        if (elementAttributeTypes.ContainsKey(element)) {
            return elementAbilityEffectNames[element];
        }

        return AbilityEffectName.Chill;
    }

    public static Sprite GetSprite(Rarity rarity, Element element) {
        LoadSprites();
        return sprites[rarity][element];
    }

    public static void LoadSprites() {
        // The flag makes loading run once. Only standard elements get sprites, so GetSprite throws
        // KeyNotFoundException for any other element. A missing asset is stored as null, because
        // Resources.Load returns null for it.
        if (!spritesLoaded) {
            foreach (Rarity rarity in Enum.GetValues(typeof(Rarity))) {
                sprites.Add(rarity, new Dictionary<Element, Sprite>());
                foreach (Element element in ElementExtensionMethods.standardElements) {
                    sprites[rarity].Add(element, LoadSprite(rarity, element));
                }
            }
            spritesLoaded = true;
        }
    }

    private static Sprite LoadSprite(Rarity rarity, Element element) {
        string name = string.Format("{0}_{1}_Gem", rarity, element);
        return Resources.Load<Sprite>(Path.Combine(ItemType.Gem.ToString(), name));
    }

    private static string GetName(Rarity rarity, Element element) {
        string rarityName = rarityNames.ContainsKey(rarity) ? rarityNames[rarity] : rarity.ToString();
        string stoneName = stoneNames.ContainsKey(element) ? stoneNames[element] : element.ToString();
        return (rarityName + " " + stoneName).Trim();
    }

    /// <summary>
    /// 4 raised to the rarity ordinal, clamped to at least 1: Common 1, Good 4, Rare 16, Epic 64,
    /// Legendary 256, Artifact 1024.
    /// </summary>
    private static int GetValue(Rarity rarity) {
        return (int)Mathf.Clamp(Mathf.Pow(4f, (float)rarity), 1f, int.MaxValue);
    }
}
