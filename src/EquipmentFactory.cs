/*
 * Rolls random equipment and provides the numbers and name tables tied to it. GetEquipment clamps
 * the level, rolls an equipment type and hands off to ArmorFactory or WeaponFactory. Public
 * helpers alongside it cover name picking, pricing, attribute unlocking, sprite matching and
 * weapon DPS. Attribute types unlock by level through a static table that SetAttributeTypeMinLevel
 * fills, so that call must run before GetRandomAttributeType can return anything.
 * GetAverageSpawnValue reuses GetValue to compute the probability-weighted value of a spawn
 * without rolling anything.
 */
using System.Collections.Generic;
using System;
using System.Linq;

using UnityEngine;

public static class EquipmentFactory
{
    #region Name Fragments

    /// <summary>
    /// One prefix list per rarity, keyed by the Rarity enum. Every key listed here has a non-empty
    /// list, so GetRandomKeyedString returns a word for these six rarities and an empty string for
    /// any Rarity value not listed.
    /// </summary>
    public static Dictionary<Rarity, List<string>> rarityPrefixes = new Dictionary<Rarity, List<string>>
        {
            {
                Rarity.Common, new List<string> { "Common", "Rusty", "Broken", "Dull", "Tarnished", "Cracked",
                    "Chipped", "Brittle", "Damaged", "Defective", "Fractured", "Shattered", "Faded", "Jagged", "Worn",
                    "Stone", "Primitive", "Dirty", "Splintered", "Corroded", "Warped", "Lost", "Charred", "Bent"}
            },
            {
                Rarity.Good, new List<string> { "Good", "Weathered", "Forged", "Rigid", "Old", "Oxidized", "Stubby",
                    "Infantry", "Recruit's", "Used", "Discarded", "Training", "Simple", "Corporal's", "Grunt's",
                    "Sergeant's", "Scout's", "Private's", "Soldier's", "Solid", "Footman's"}
            },
            {
                Rarity.Rare, new List<string> { "Rare", "Serrated", "Legionnaire's", "Knight's", "Captain's", "Primal","Outlaw's", "Sharp",
                    "Sharpened", "Theif's", "Wild", "Militant", "Light", "Tempered", "Hardened", "Sturdy", "Baron's",
                    "Polished", "Heavy", "Great", "Biting", "Honed", "Burnished", "Battleworn", "Glinting", "Blacksmith's",
                    "Butcher's", "Runic", "Ritual", "Formidable"}
            },
            {
                Rarity.Epic, new List<string> {"Bloodstained", "Relentless", "Scorching", "Ferocious", "Ornate", "Elemental",
                    "Blessed", "Ceremonial", "Unholy", "Bloodsoaked", "Demonic", "Forsaken", "Crusader's", "Gleaming",
                    "Commander's", "Centurion's", "Champion's", "Unholy", "Ruthless", "Deadly", "Glowing", "Frostbitten",
                    "Ancient", "Wicked", "Grievous", "Radiant", "Cursed", "Assasin's", "Barbarian's", "Noble", "Jeweled",
                    "Shimmering", "Poisoned", "Howling", "Grevious", "Runscribed", "lumionous", "Brilliant", "Lustrous",
                    "Mystic", "Spectral", "Skeletal", "Raider's", "Engraved", "Ancient", "Vicious", "Zealous", "Frozen",
                    "Icy", "Burning", "Searing", "Mighty", "Brutal", "Cruel", "Fierce", "Savage", "Bloody", "Furious",
                    "Hateful", "Vengeful"}
            },
            {
                Rarity.Legendary, new List<string> {"Legendary", "Gladiator's", "General's", "Marshal's", "Warlord's",
                    "Admiral's", "Protector's", "Steelforged", "Valiant", "Merciless", "Malevolent", "Perfect",
                    "Colossal", "Guardian", "Gore-steeped", "Rune-etched", "Enchanted", "Glorious", "Bloodquenched",
                    "Warmongering", "Tyrannical", "Wrathful", "Royal", "Exotic", "Blazing", "Dazzling", "Crackling"}
            },
            {
                Rarity.Artifact, new List<string> {"Ancient", "Worldbreaker's", "King's", "Unbreakable", "Eradicator's", "Executioner's", "High Warlord's",
                    "Grand Marshal's", "Ae'rok's", "Mo'rel's", "Rhu'dae's", "Fleet Admiral's", "Cataclysmic", "Crystalforged", "Doomforged", "Shadowforged", "Titanic",
                    "Scourgebourne", "Horrifying", "Chaotic"}
            }
        };

    /// <summary>
    /// Only Legendary and Artifact have suffixes; other rarities get an empty string from
    /// GetRandomKeyedString. Entries starting with ", " are meant to follow the name without a
    /// space.
    /// </summary>
    public static Dictionary<Rarity, List<string>> raritySuffixes = new Dictionary<Rarity, List<string>>
        {
            {
                Rarity.Legendary, new List<string> {"of kings", "of chaos", "of fire", "of ice", "of the wind", "of trials", "of the planes",
                    "of winter", "of summer", "of the wolf", "of the bear", "of the hawk", "of the eagle", "of the boar",
                    "of the stag", "of souls", "of the light", "of darkness", "of mutilation", "of purification",
                    "of the sun", "of the earth", "of the moon", "of the eclipse", "of the dead", "of the undead",
                    "of sundered bone", "of the deep woods", "of balance", "of scorn", "of death", "of the storm",
                    "of terror", "of carnage", "of horror", "of the shadows", "of the farseer", "of the titan",
                    "of the guardian", "of hatred", "of annihilation", "of decimation", "of primal rage", "of corruption",
                    "of pestilence", "of destruction", "of Affliction", "of honor", "of treachery", "of twilight",
                    "of anger", "of agony", "of venom", "of pain", "of revenge", "of devotion", "of loathing",
                    "of the mind", "of the devout", "of the fanatic", "of disgust", "of spite", "of conquest", "of decay",
                    "of torment", "of torture", "of the crypt", "of courage", "of the sacred", "of diligence", "of infamy",
                    "of savagery", "of nightmares", "of retribution", "of ruin", "of brutality", "of zeal", "of reckoning",
                    "of mastery", "of the wretched", "of vengeance", "of the crown", "of the mercenary", "of disintigration",
                    "of the wicked", "of fear", "of arrogance", "of desecration", "of pride", "of regret", "of thunder", "of oblivion",
                    "of the scourge", "of the heartless", "of the unyeilding", "of serenity", "of dark omens", "of heroes",
                    "of rotting flesh", "of incineration", "of rejuvination", "of demise", "of the righteous", "of consecration",
                    "of the virtuous", "of virtue"}
            },
            {
                Rarity.Artifact, new List<string> {"of Ae'rok", "of Fallen kings", "of Vigilance", "of the Unmaker", ", destroyer of worlds",
                    ", the elements of death", "of the lone champion", "of the grand marshal", "of the high warlord", "of the vanquished god",
                    ", the wanderer's companion", ", harvester of souls", ", Legacy of the firebourne", ", Nightmare of ages",
                    ", of the ancient kings", "of the shattered soul", "of Pride's fall", ", guardian of Ae'rok", ", strength of the faithful",
                    "of the shattered throne", "of the mind's eye", ", bringer of death", "of the creator", "of unyielding force",
                    "of unbreakable will", ", caller of storms", ", reaper of souls", "of the necromancer", "of the fallen prince",
                    "of the poisoned mind", ", slayer of kings", ", breaker of chains", "of endless slaughter", "of the souldrinker",
                    "of Faith", "of the iron price", "of the enforcer", "of judgement", ", the obliterator", "of the burning sun",
                    "of the black knight", "of the protector", "of the cunning", "of the unforgiving", "of forlorn spirits",
                    "of the plague", ", the stars fury", "of eternal glory", "of inner shadows", "of the old ones", "of frozen hells",
                    "of the fallen star", "of the dawn", "of the savior", "of the demon", "of the bloodlord", "of the unbroken",
                    "of no remorse", "of the abomination", "of the dark rune", "of eternal chaos", "of unending pain", "of the caged mind",
                    "of cleansing light", "the bloodletter", "of the old gods", ", blessing of Mo'rel", ", fury of Rhu'dae", "of unstable power",
                    "of the unseen path"}
            }
        };

    #endregion

    /// <summary>
    /// Maps each attribute type to the lowest level at which it can be rolled. It is static and
    /// only ever added to, so entries last for the program's lifetime and the first registration of
    /// a type wins.
    /// </summary>
    static Dictionary<AttributeType, int> attributeTypeMinLevels = new Dictionary<AttributeType, int>();

    /// <summary>
    /// Stays at the int default of 0 until SetGemSocketMinLevel is called.
    /// </summary>
    public static int GemSocketMinLevel { get; private set; }

    public static void SetGemSocketMinLevel(int minLevel)
    {
        GemSocketMinLevel = minLevel;
    }

    /// <summary>
    /// Registers unlock levels from a serialized array. A type already present is skipped rather
    /// than overwritten, so neither a later call nor a later duplicate in the same array can change
    /// its level. A null array throws when the loop starts.
    /// </summary>
    public static void SetAttributeTypeMinLevel(AttributeTypeLevel[] attributeTypeMinLevels)
    {
        foreach (AttributeTypeLevel attributeAndLevel in attributeTypeMinLevels)
        {
            if (!EquipmentFactory.attributeTypeMinLevels.ContainsKey(attributeAndLevel.attributeType))
                EquipmentFactory.attributeTypeMinLevels.Add(attributeAndLevel.attributeType, attributeAndLevel.level);
        }
    }

    /// <summary>
    /// The level is clamped only from above, to Character.maxLevel, so smaller or negative levels
    /// pass through unchanged. The type is rolled by equipmentTypeChooser itself, while random goes
    /// only to the chosen sub-factory, and only the slot chooser for the rolled type is used. Any
    /// type other than Armor or Weapon yields null, which callers must handle.
    /// </summary>
    public static Equipment GetEquipment(int level, Rarity rarity, EquipmentTypeProbabilityChooser equipmentTypeChooser,
        EquipmentSlotProbabilityChooser armorEquipmentSlotChooser, EquipmentSlotProbabilityChooser weaponEquipmentSlotChooser,
        System.Random random)
    {
        level = Mathf.Min(Character.maxLevel, level);

        EquipmentType equipmentType = equipmentTypeChooser.Roll();

        switch (equipmentType)
        {
            case EquipmentType.Armor:
                return ArmorFactory.GetArmor(level, rarity, armorEquipmentSlotChooser, random);
            case EquipmentType.Weapon:
                return WeaponFactory.GetWeapon(level, rarity, weaponEquipmentSlotChooser, random);
            default:
                return null;
        }
    }

    /// <summary>
    /// Picks uniformly from the list under key. Random.Next's upper bound is exclusive, so Next(0,
    /// Count) always gives a valid index. A missing key, a null list and an empty list all return
    /// string.Empty.
    /// </summary>
    public static string GetRandomKeyedString<T>(Dictionary<T, List<string>> dictionary, T key, System.Random random)
    {
        if (dictionary.ContainsKey(key) && dictionary[key] != null && dictionary[key].Count > 0)
            return dictionary[key][random.Next(0, dictionary[key].Count)];
        else
            return string.Empty;
    }

    /// <summary>
    /// Price scales linearly with each scalar. For example, a level scalar of 0.5, a rarity scalar
    /// of 0.5 and a non-MainHand slot (scalar 1) give (int)(999 × 0.25) + 1 = 249 + 1 = 250, and
    /// MainHand (scalar 2) gives 499 + 1 = 500. The cast truncates, and the +1 keeps the result at
    /// least 1 whenever the product is non-negative.
    /// </summary>
    public static int GetValue(int level, Rarity rarity, EquipmentSlot equipmentSlot)
    {
        float levelScalar = Character.LevelPercent(level);
        float raritScalar = RarityExtensionMethods.GetPercent(rarity);
        float equipmentSlotScalar = equipmentSlot.GetScalar();
        return (int)(999f * levelScalar * raritScalar * equipmentSlotScalar) + 1;
    }

    /// <summary>
    /// Works out to LevelPercent × 250, truncated: a level percent of 1 gives 250 and 0.5 gives
    /// 125.
    /// </summary>
    public static int GetAttributeValue(int level)
    {
        return (int)(Character.LevelPercent(level) * 10000f / 8f / 5f);
    }

    /// <summary>
    /// Expected value of one spawn: the armor and weapon averages, each weighted by the chooser's
    /// chance for that type. Other equipment types add nothing, which matches GetEquipment
    /// returning null for them.
    /// </summary>
    public static float GetAverageSpawnValue(int level, RarityProbabilityChooser rarityChooser,
        EquipmentTypeProbabilityChooser equipmentTypeChooser,
        EquipmentSlotProbabilityChooser armorEquipmentSlotChooser, EquipmentSlotProbabilityChooser weaponEquipmentSlotChooser)
    {
        return equipmentTypeChooser.GetChance(EquipmentType.Armor) * GetAverageSpawnValue(level, rarityChooser,
                armorEquipmentSlotChooser) + equipmentTypeChooser.GetChance(EquipmentType.Weapon)
            * GetAverageSpawnValue(level, rarityChooser, weaponEquipmentSlotChooser);
    }

    /// <summary>
    /// Sums chance(rarity) × chance(slot) × GetValue over every rarity unlocked at this level and
    /// every EquipmentSlot value. Locked rarities are skipped without rescaling the remaining
    /// rarity chances, so their share lowers the average instead of being passed to other rarities.
    /// Slots are not filtered, so the slot chooser's chances alone decide how much each slot
    /// counts.
    /// </summary>
    private static float GetAverageSpawnValue(int level, RarityProbabilityChooser rarityChooser,
        EquipmentSlotProbabilityChooser equipmentSlotChooser)
    {
        float spawnValue = 0;

        var rarities = Enum.GetValues(typeof(Rarity));
        var equipmentSlots = Enum.GetValues(typeof(EquipmentSlot));

        foreach (Rarity rarity in rarities)
            if (level >= rarity.MinLevel())
                foreach (EquipmentSlot equipmentSlot in equipmentSlots)
                    spawnValue += rarityChooser.GetChance(rarity) * equipmentSlotChooser.GetChance(equipmentSlot) * GetValue(level, rarity, equipmentSlot);

        return spawnValue;
    }

    public static void LoadSprites()
    {
        ArmorFactory.LoadSprites();
        WeaponFactory.LoadSprites();
    }

    /// <summary>
    /// Extension on Equipment that dispatches on equipmentType and casts. The equipmentType field
    /// must match the object's runtime class, or the cast throws InvalidCastException. Other types
    /// return null.
    /// </summary>
    public static Sprite GetElementSprite(this Equipment equipment, Element element)
    {
        switch (equipment.equipmentType)
        {
            case EquipmentType.Armor:
                return ArmorFactory.GetElementSprite((Armor)equipment, element);
            case EquipmentType.Weapon:
                return WeaponFactory.GetElementSprite((Weapon)equipment, element);
            default:
                return null;
        }
    }

    /// <summary>
    /// Treats two sprite names as one family when, after lower-casing and splitting on '_', at most
    /// one position differs. For example, 'sword_fire_01' and 'sword_ice_01' share 2 of 3 tokens,
    /// and 2 &gt;= 3 - 1, so they match; 'sword_fire' and 'axe_ice' share 0 of 2 and do not. A name
    /// with no underscore has one token, so two such names face a threshold of 0 and always match.
    /// </summary>
    public static bool SameElementalFamily(string spriteName1, string spriteName2)
    {
        string[] split1 = spriteName1.ToLower().Split('_');
        string[] split2 = spriteName2.ToLower().Split('_');

        int similarKeywords = 0;

        // Holds the longer token count, so a missing trailing token counts as a mismatch.
        int maxLength = Mathf.Max(split1.Length, split2.Length);
        for (int i = 0; i < maxLength; i++)
        {
            // Tokens are compared by position only, so an inserted token shifts every later one
            // and usually breaks the match.
            if (split1.Length > i && split2.Length > i && split1[i] == split2[i])
                similarKeywords++;
        }

        return similarKeywords >= maxLength - 1;
    }

    /// <summary>
    /// Uniform pick among the unlocked types. If none is unlocked at this level, the list is empty,
    /// Next(0, 0) returns 0 and indexing throws ArgumentOutOfRangeException, so at least one
    /// registered type needs a min level no higher than level.
    /// </summary>
    public static AttributeType GetRandomAttributeType(int level, System.Random random)
    {
        List<AttributeType> availableAttributeTypes = GetAvailableAttributeTypes(level);
        return availableAttributeTypes[random.Next(0, availableAttributeTypes.Count)];
    }

    /// <summary>
    /// The comparison is inclusive: a type whose min level equals level is available.
    /// </summary>
    public static List<AttributeType> GetAvailableAttributeTypes(int level)
    {
        return attributeTypeMinLevels.Where(attributeTypeMinLevel => attributeTypeMinLevel.Value <=
                level).Select(attributeTypeMinLevel => attributeTypeMinLevel.Key).ToList();
    }

    /// <summary>
    /// Scales weapon DPS by the normalized slot scalar, so a MainHand weapon counts at full DPS and
    /// any other slot at half. Damage 10 at Fast speed (0.5) is 20 DPS, reported as 20 in MainHand
    /// and 10 in any other slot. Null or non-weapon equipment returns 0.
    /// </summary>
    public static float TryGetDps(Equipment equipment)
    {
        if (equipment != null && equipment.equipmentType == EquipmentType.Weapon)
        {
            Weapon weapon = (Weapon)equipment;
            return weapon.DamagePerSecond * weapon.equipmentSlot.GetScalar(true);
        }

        return 0;
    }
}
/// <summary>
/// Serializable pair of an attribute type and the level that unlocks it; SetAttributeTypeMinLevel
/// takes an array of these.
/// </summary>
[Serializable]
public class AttributeTypeLevel
{
    public AttributeType attributeType;
    public int level;

    public AttributeTypeLevel(AttributeType attributeType, int level)
    {
        this.attributeType = attributeType;
        this.level = level;
    }
}
