/*
 * Generates random weapons. GetWeapon rolls a slot from the chooser, then an attack style allowed
 * for that slot, then a weapon type found in both the slot's and the style's lists; slot and type
 * then select the sprite, the name noun, the speed and which attributes may roll. Damage scales
 * with level, rarity and speed, while attribute rolls and gem sockets depend on rarity. Sprites
 * come from Resources into a rarity, slot and type cache that is filled on first use and rebuilt
 * whenever it is empty. GetElementSprite is an extension method that swaps a weapon's sprite for
 * one matching an element.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;

using static EquipmentFactory;

public static class WeaponFactory
{
    /// <summary>
    /// Attack styles a slot may roll. OffHand only offers None, which is the only style that maps
    /// to Orb and Shield below.
    /// </summary>
    static Dictionary<EquipmentSlot, List<WeaponAttackType>> equipmentSlotWeaponAttackTypes = new Dictionary<EquipmentSlot, List<WeaponAttackType>>()
    {
        { EquipmentSlot.MainHand, new List<WeaponAttackType>(){WeaponAttackType.Melee, WeaponAttackType.Ranged} },
        { EquipmentSlot.OneHand, new List<WeaponAttackType>(){WeaponAttackType.Melee, WeaponAttackType.Ranged} },
        { EquipmentSlot.OffHand, new List<WeaponAttackType>(){WeaponAttackType.None} }
    };

    /// <summary>
    /// Weapon types each slot allows. GetWeaponType intersects this with the style's list below, so
    /// MainHand plus Ranged leaves only Staff, OneHand plus Ranged leaves Sceptre and Wand, and
    /// OffHand plus None leaves Orb and Shield.
    /// </summary>
    static Dictionary<EquipmentSlot, List<WeaponType>> equipmentSlotWeaponTypes = new Dictionary<EquipmentSlot, List<WeaponType>>()
    {
        { EquipmentSlot.MainHand, new List<WeaponType>(){WeaponType.Axe, WeaponType.Mace, WeaponType.Staff, WeaponType.Sword} },
        { EquipmentSlot.OneHand, new List<WeaponType>(){WeaponType.Axe, WeaponType.Mace, WeaponType.Sword, WeaponType.Dagger, WeaponType.Sceptre, WeaponType.Wand} },
        { EquipmentSlot.OffHand, new List<WeaponType>(){WeaponType.Orb, WeaponType.Shield} }
    };

    /// <summary>
    /// Weapon types belonging to each attack style; the style picked first narrows the slot's list
    /// to these, and the style itself is passed on to the Weapon unchanged.
    /// </summary>
    static Dictionary<WeaponAttackType, List<WeaponType>> weaponAttackTypeWeaponTypes = new Dictionary<WeaponAttackType, List<WeaponType>>()
    {
        { WeaponAttackType.Melee, new List<WeaponType>(){WeaponType.Axe, WeaponType.Dagger, WeaponType.Mace, WeaponType.Sword} },
        { WeaponAttackType.Ranged, new List<WeaponType>(){WeaponType.Sceptre, WeaponType.Staff, WeaponType.Wand} },
        { WeaponAttackType.None, new List<WeaponType>(){WeaponType.Orb, WeaponType.Shield} }
    };

    /// <summary>
    /// Cache from rarity, then slot, then weapon type, to the sprites loaded for that combination.
    /// LoadSprites keeps only branches holding at least one sprite, so a present key leads to a
    /// non-empty array.
    /// </summary>
    static Dictionary<Rarity, Dictionary<EquipmentSlot, Dictionary<WeaponType, Sprite[]>>> sprites = new Dictionary<Rarity, Dictionary<EquipmentSlot, Dictionary<WeaponType, Sprite[]>>>();

    /// <summary>
    /// Name nouns per slot and weapon type. The same type draws from a different list in each slot,
    /// for example Greataxe only for MainHand axes and Hatchet only for OneHand axes, and some
    /// words such as Edge and Blade appear under several types, so a noun alone does not fix the
    /// type.
    /// </summary>
    static Dictionary<EquipmentSlot, Dictionary<WeaponType, List<string>>> weaponNames = new Dictionary<EquipmentSlot, Dictionary<WeaponType, List<string>>>()
    {
        { EquipmentSlot.MainHand, new Dictionary<WeaponType, List<string>>()
            {
                {
                    WeaponType.Axe,
                    new List<string>()
                    {
                        "Axe",
                        "Edge",
                        "Cleaver",
                        "Crescent",
                        "Waraxe",
                        "Runeaxe",
                        "Goreaxe",
                        "Battleaxe",
                        "Decapitator",
                        "Greataxe",
                        "Broadaxe",
                        "Greatcleaver",
                        "Headchopper",
                        "Headreaper",
                        "Ravager",
                        "Beheader",
                        "Sunderer"
                    }
                },
                {
                    WeaponType.Mace,
                    new List<string>()
                    {
                        "Mace",
                        "Hammer",
                        "Mallet",
                        "Battlemace",
                        "Maul",
                        "Breaker",
                        "Demolisher",
                        "Bonegrinder",
                        "Bonebreaker",
                        "Crusher",
                        "Greatmace",
                        "Mindcrusher",
                        "Warmace",
                        "Warmaul",
                        "Warclub",
                        "Warhammer",
                        "Greatclub",
                        "Greathammer",
                    }
                },
                {
                    WeaponType.Sword,
                    new List<string>()
                    {
                        "Sword",
                        "Edge",
                        "Blade",
                        "Greatsword",
                        "Longsword",
                        "Broadsword",
                        "Warblade",
                        "Claymore",
                        "Warsword",
                        "Runeblade",
                        "Highblade"
                    }
                },
                {
                    WeaponType.Staff,
                    new List<string>()
                    {
                        "Staff",
                        "Spire",
                        "Beacon",
                        "Pillar",
                        "Battlestaff",
                        "Greatstaff",
                        "Warstaff",
                        "Runestaff",
                        "Doomstaff",
                        "Spellstaff"
                    }
                }
            }
        },
        { EquipmentSlot.OneHand, new Dictionary<WeaponType, List<string>>()
            {
                {
                    WeaponType.Axe,
                    new List<string>()
                    {
                        "Axe",
                        "Cleaver",
                        "Edge",
                        "Crescent",
                        "Waraxe",
                        "Runeaxe",
                        "Goreaxe",
                        "Battleaxe",
                        "Carver",
                        "Splitter",
                        "Hatchet",
                        "Hacker",
                        "Reaper",
                        "Chopper",
                        "Handaxe",
                        "Tomahawk"
                    }
                },
                {
                    WeaponType.Mace,
                    new List<string>()
                    {
                        "Mace",
                        "Hammer",
                        "Mallet",
                        "Battlemace",
                        "Maul",
                        "Gavel",
                        "Cudgel",
                        "Club",
                        "Bludgeon",
                        "Headcracker",
                        "Skullcracker",
                        "Bonecracker",
                        "Tenderizer",
                        "Smasher",
                        "Pummeler",
                        "Forgehammer",
                        "Headsmasher"
                    }
                },
                {
                    WeaponType.Sword,
                    new List<string>()
                    {
                        "Sword",
                        "Edge",
                        "Blade",
                        "Quickblade",
                        "Shortblade",
                        "Shortsword",
                        "Cutter",
                        "Saber",
                        "Slicer",
                        "Scimitar",
                        "Cutlass",
                        "Rapier"
                    }
                },
                {
                    WeaponType.Dagger,
                    new List<string>()
                    {
                        "Dagger",
                        "Dirk",
                        "Shiv",
                        "Fang",
                        "Talon",
                        "Blade",
                        "Shank",
                        "Shanker",
                        "Tooth",
                        "Gutripper",
                        "Mindcarver",
                        "Spike",
                        "Knife",
                        "Eviscerator",
                        "Gutslicer",
                        "Scalpel",
                        "Shard",
                        "Claw"
                    }
                },
                {
                    WeaponType.Wand,
                    new List<string>()
                    {
                        "Wand",
                        "Touch",
                        "Baton",
                        "Firestick"
                    }
                },
                {
                    WeaponType.Sceptre,
                    new List<string>()
                    {
                        "Sceptre",
                        "Rod",
                        "Cane",
                        "Shaft"
                    }
                }
            }
        },
        { EquipmentSlot.OffHand, new Dictionary<WeaponType, List<string>>()
            {
                {
                    WeaponType.Shield,
                    new List<string>()
                    {
                        "Shield",
                        "Aegis",
                        "Bulwark",
                        "Barrier",
                        "Wall",
                        "Redoubt",
                        "Buckler",
                        "Fortification",
                        "Greatshield",
                        "Warshield",
                        "Doomshield",
                        "Runeshield",
                        "Crest",
                        "Protector",
                        "Carapace"
                    }
                },
                {
                    WeaponType.Orb,
                    new List<string>()
                    {
                        "Orb",
                        "Eye",
                        "Fetish",
                        "Prism",
                        "Stone",
                        "Crystal",
                        "Globe",
                        "Beacon",
                        "Lantern",
                        "Talisman",
                        "Charm",
                        "Urn",
                        "Ward",
                        "Fragment",
                        "Shard",
                        "Sphere",
                        "Trinket"
                    }
                }
            }
        }
    };

    /// <summary>
    /// Attributes a weapon type may never roll: Orb skips Armor and Dodge, Shield skips Crit and
    /// Power; other types draw from the full level-based list.
    /// </summary>
    static Dictionary<WeaponType, AttributeType[]> weaponTypeExcludedAttributes = new Dictionary<WeaponType, AttributeType[]>()
    {
        { WeaponType.Orb, new AttributeType[]{AttributeType.Armor, AttributeType.Dodge} },
        { WeaponType.Shield, new AttributeType[]{AttributeType.Crit, AttributeType.Power} }
    };

    /// <summary>
    /// Draws happen in a fixed order from the one random source: attack style, weapon type, sprite,
    /// name, then attributes. Reordering these calls changes which value a given seed yields for
    /// each part of the weapon.
    /// </summary>
    public static Weapon GetWeapon(int level, Rarity rarity, EquipmentSlotProbabilityChooser equipmentSlotChooser, System.Random random)
    {
        // Everything after depends on this slot: it limits the style, the type and the name list,
        // sets the speed, and scales attribute values and item value.
        EquipmentSlot equipmentSlot = equipmentSlotChooser.Roll();

        WeaponAttackType weaponAttackType = GetWeaponAttackType(equipmentSlot, random);
        WeaponType weaponType = GetWeaponType(equipmentSlot, weaponAttackType, random);

        // Null when no sprite was loaded for this rarity, slot and type.
        Sprite sprite = GetSprite(rarity, equipmentSlot, weaponType, random);
        string name = GetName(rarity, equipmentSlot, weaponType, random);

        WeaponSpeed weaponSpeed = GetWeaponSpeed(equipmentSlot, weaponType);
        // Damage uses the speed derived just above, so speed must be computed first.
        int damage = GetDamage(equipmentSlot, weaponSpeed, rarity, level);

        Attributes attributes = GetAttributes(equipmentSlot, weaponType, rarity, level, random);
        // Socket count depends on level and rarity; every socket starts null.
        Gem[] gemSockets = new Gem[GetGemSocketCount(level, rarity)];

        // Value uses only level, rarity and slot, not the weapon type or rolled attributes.
        int value = EquipmentFactory.GetValue(level, rarity, equipmentSlot);

        return new Weapon(sprite, name, rarity, value, level, equipmentSlot, attributes, gemSockets, damage, weaponType, weaponSpeed, weaponAttackType);
    }

    private static WeaponAttackType GetWeaponAttackType(EquipmentSlot equipmentSlot, System.Random random)
    {
        // A slot with a missing, null or empty list falls back to None.
        if (equipmentSlotWeaponAttackTypes.ContainsKey(equipmentSlot) && equipmentSlotWeaponAttackTypes[equipmentSlot] != null && equipmentSlotWeaponAttackTypes[equipmentSlot].Count > 0)
        {
            // Next's upper bound is exclusive, so the index always falls within the list.
            return equipmentSlotWeaponAttackTypes[equipmentSlot][random.Next(0, equipmentSlotWeaponAttackTypes[equipmentSlot].Count)];
        }

        return WeaponAttackType.None;
    }

    private static WeaponType GetWeaponType(EquipmentSlot equipmentSlot, WeaponAttackType weaponAttackType, System.Random random)
    {
        if (equipmentSlotWeaponTypes.ContainsKey(equipmentSlot))
        {
            List<WeaponType> availableWeaponTypesForEquipmentSlot = equipmentSlotWeaponTypes[equipmentSlot];

            if (weaponAttackTypeWeaponTypes.ContainsKey(weaponAttackType))
            {
                List<WeaponType> availableWeaponTypesForWeaponAttackType = weaponAttackTypeWeaponTypes[weaponAttackType];

                // Intersect keeps the slot list's order and drops duplicates, so each allowed type
                // is equally likely.
                List<WeaponType> intersection = availableWeaponTypesForEquipmentSlot.Intersect(availableWeaponTypesForWeaponAttackType).ToList();

                if (intersection.Count > 0)
                {
                    return intersection[random.Next(0, intersection.Count)];
                }
            }
        }

        // Fallback when the slot or style is absent from the tables or when their lists share no
        // type.
        return WeaponType.Axe;
    }

    /// <summary>
    /// Looks up a specific sprite by its exact name within the rarity, slot and type branch.
    /// Returns null when the branch does not exist, but First throws InvalidOperationException when
    /// the branch exists and no sprite carries that name.
    /// </summary>
    public static Sprite GetSprite(Rarity rarity, EquipmentSlot equipmentSlot, WeaponType weaponType, string name)
    {
        // Loading happens only while the cache is empty; if no weapon sprites exist at all,
        // pruning leaves it empty and each call loads again.
        if (sprites.Count == 0)
        {
            LoadSprites();
        }

        if (sprites.ContainsKey(rarity) && sprites[rarity].ContainsKey(equipmentSlot) &&
            sprites[rarity][equipmentSlot].ContainsKey(weaponType))
        {
            return sprites[rarity][equipmentSlot][weaponType].First(sprite => sprite.name == name);
        }

        return null;
    }

    /// <summary>
    /// Picks uniformly among the branch's sprites, or returns null when the branch is absent.
    /// </summary>
    private static Sprite GetSprite(Rarity rarity, EquipmentSlot equipmentSlot, WeaponType weaponType, System.Random random)
    {
        if (sprites.Count == 0)
        {
            LoadSprites();
        }

        if (sprites.ContainsKey(rarity) && sprites[rarity].ContainsKey(equipmentSlot) &&
            sprites[rarity][equipmentSlot].ContainsKey(weaponType) && sprites[rarity][equipmentSlot][weaponType].Length > 0)
        {
            int numSprites = sprites[rarity][equipmentSlot][weaponType].Length;

            int randomSprite = random.Next(0, numSprites);

            return sprites[rarity][equipmentSlot][weaponType][randomSprite];
        }

        return null;
    }

    /// <summary>
    /// Draws prefix, noun and suffix in that order from the shared random; prefix and suffix come
    /// from rarity-keyed tables, the noun from the slot and type lists.
    /// </summary>
    private static string GetName(Rarity rarity, EquipmentSlot equipmentSlot, WeaponType weaponType, System.Random random)
    {
        string prefix = GetRandomKeyedString(rarityPrefixes, rarity, random);
        string weaponTypeName = GetRandomWeaponTypeName(equipmentSlot, weaponType, random);
        string suffix = GetRandomKeyedString(raritySuffixes, rarity, random);

        // Trim removes the outer spaces when the prefix or suffix is empty; a suffix starting with
        // a comma joins the name.
        return (prefix + " " + weaponTypeName + " " + suffix).Replace(" ,", ",").Trim();
    }

    private static string GetRandomWeaponTypeName(EquipmentSlot equipmentSlot, WeaponType weaponType, System.Random random)
    {
        if (weaponNames.ContainsKey(equipmentSlot) && weaponNames[equipmentSlot].ContainsKey(weaponType) &&
            weaponNames[equipmentSlot][weaponType] != null && weaponNames[equipmentSlot][weaponType].Count > 0)
        {
            return weaponNames[equipmentSlot][weaponType][random.Next(0, weaponNames[equipmentSlot][weaponType].Count)];
        }

        // Fallback joins the enum names, for example OneHand and Dagger give "OneHand Dagger".
        return equipmentSlot + " " + weaponType;
    }

    private static WeaponSpeed GetWeaponSpeed(EquipmentSlot equipmentSlot, WeaponType weaponType)
    {
        // Only OneHand weapons vary in speed: Dagger and Wand are Fast, the rest Average. MainHand
        // is always Slow and OffHand gets None.
        if (equipmentSlot == EquipmentSlot.OneHand)
        {
            if (weaponType == WeaponType.Dagger || weaponType == WeaponType.Wand)
            {
                return WeaponSpeed.Fast;
            }
            else
            {
                return WeaponSpeed.Average;
            }
        }
        else if (equipmentSlot == EquipmentSlot.MainHand)
        {
            return WeaponSpeed.Slow;
        }

        return WeaponSpeed.None;
    }

    /// <summary>
    /// Scales a base of 999 by level, rarity and speed factors, truncates, then adds 1 so the
    /// result is at least 1 when the product is non-negative. For example, factors 0.5, 0.5 and 1.0
    /// give 249.75, truncated to 249, returned as 250.
    /// </summary>
    private static int GetDamage(EquipmentSlot equipmentSlot, WeaponSpeed weaponSpeed, Rarity rarity, int level)
    {
        float levelPercent = Character.LevelPercent(level);
        float rarityPercent = rarity.GetPercent();
        float weaponSpeedScalar = weaponSpeed.GetScalar(true);

        return ((int)((999f * levelPercent) * rarityPercent * weaponSpeedScalar)) + 1;
    }

    /// <summary>
    /// Rolls as many attributes as the rarity's underlying enum value, so a rarity with value 0
    /// gets none. Each roll adds the same level and slot based amount, and a type may come up more
    /// than once, so value 3 with Power drawn twice gives Power two increments and one other type
    /// one.
    /// </summary>
    private static Attributes GetAttributes(EquipmentSlot equipmentSlot, WeaponType weaponType, Rarity rarity, int level, System.Random random)
    {
        Attributes attributes = new Attributes(0, 0, 0, 0, 0);

        for (int i = 0, iMax = (int)rarity; i < iMax; i++)
        {
            AttributeType attributeType = GetRandomAttributeType(weaponType, level, random);

            attributes.IncrementValue(attributeType, GetAttributeValue(level, equipmentSlot));
        }

        return attributes;
    }


    /// <summary>
    /// Filters the level's available types by the weapon type's exclusions before drawing; at least
    /// one type must survive, since drawing from an empty list makes the index out of range.
    /// </summary>
    private static AttributeType GetRandomAttributeType(WeaponType weaponType, int level, System.Random random)
    {
        List<AttributeType> availableAttributeTypes = GetAvailableAttributeTypes(level);

        if (weaponTypeExcludedAttributes.ContainsKey(weaponType))
        {
            availableAttributeTypes.RemoveAll(availableAttributeType => weaponTypeExcludedAttributes[weaponType].Contains(availableAttributeType));
        }

        return availableAttributeTypes[random.Next(0, availableAttributeTypes.Count)];
    }

    /// <summary>
    /// Level-based value times the slot's scalar, cast to int, which truncates toward zero: 7.0
    /// times 0.5 gives 3.5 and returns 3.
    /// </summary>
    private static int GetAttributeValue(int level, EquipmentSlot equipmentSlot)
    {
        float attributeValue = EquipmentFactory.GetAttributeValue(level);
        float equipmentSlotScalar = equipmentSlot.GetScalar(false);

        return (int)(attributeValue * equipmentSlotScalar);
    }

    /// <summary>
    /// No sockets below GemSocketMinLevel; at or above it, the rarity's value truncated to an int
    /// sets the count.
    /// </summary>
    private static int GetGemSocketCount(int level, Rarity rarity)
    {
        if (level >= GemSocketMinLevel)
        {
            return (int)(rarity.GetValue());
        }

        return 0;
    }

    /// <summary>
    /// Rebuilds the cache with one Resources.LoadAll call per rarity, slot and weapon type,
    /// covering every enum combination, including ones such as OffHand Axe that are pruned if
    /// nothing loads.
    /// </summary>
    public static void LoadSprites()
    {
        // A fresh dictionary drops any earlier contents, so a reload reflects only what the
        // resources now hold.
        sprites = new Dictionary<Rarity, Dictionary<EquipmentSlot, Dictionary<WeaponType, Sprite[]>>>();

        foreach (Rarity rarity in Enum.GetValues(typeof(Rarity)))
        {
            sprites[rarity] = new Dictionary<EquipmentSlot, Dictionary<WeaponType, Sprite[]>>();

            foreach (EquipmentSlot equipmentSlot in Enum.GetValues(typeof(EquipmentSlot)))
            {
                sprites[rarity][equipmentSlot] = new Dictionary<WeaponType, Sprite[]>();

                foreach (WeaponType weaponType in Enum.GetValues(typeof(WeaponType)))
                {
                    Sprite[] loadedSprites = Resources.LoadAll<Sprite>(GetSpritePath(rarity, equipmentSlot, weaponType));

                    // Only non-empty results are stored, so lookups can treat key presence as
                    // having sprites.
                    if (loadedSprites.Length > 0)
                    {
                        sprites[rarity][equipmentSlot][weaponType] = loadedSprites;
                    }
                }

                // Prune slots and then rarities with no sprites, so ContainsKey checks in the
                // getters fail early and an empty cache signals that nothing was found.
                if (sprites[rarity][equipmentSlot].Count == 0)
                {
                    sprites[rarity].Remove(equipmentSlot);
                }
            }

            if (sprites[rarity].Count == 0)
            {
                sprites.Remove(rarity);
            }
        }
    }

    /// <summary>
    /// Nests the folders as Equipment, Weapon, slot, type, rarity; a Rare OneHand Dagger loads from
    /// Equipment/Weapon/OneHand/Dagger/Rare, with Path.Combine supplying the platform separator.
    /// </summary>
    private static string GetSpritePath(Rarity rarity, EquipmentSlot equipmentSlot, WeaponType weaponType)
    {
        return
            Path.Combine(ItemType.Equipment.ToString(),
            Path.Combine(EquipmentType.Weapon.ToString(),
            Path.Combine(equipmentSlot.ToString(),
            Path.Combine(weaponType.ToString(), rarity.ToString()))));
    }

    /// <summary>
    /// Returns a copy of the branch array, so callers cannot alter the cache, and an empty array
    /// rather than null when the branch is absent.
    /// </summary>
    private static Sprite[] GetSprites(Rarity rarity, EquipmentSlot equipmentSlot, WeaponType weaponType)
    {
        if (sprites.Count == 0)
        {
            LoadSprites();
        }

        if (sprites.ContainsKey(rarity) && sprites[rarity].ContainsKey(equipmentSlot) &&
            sprites[rarity][equipmentSlot].ContainsKey(weaponType) && sprites[rarity][equipmentSlot][weaponType] != null)
        {
            return sprites[rarity][equipmentSlot][weaponType].ToArray();
        }

        return new Sprite[0];
    }

    /// <summary>
    /// Extension method on Weapon. Scans the sprites for the weapon's rarity, slot and type in load
    /// order and returns the first one that passes SameElementalFamily against the current sprite's
    /// name and whose name element.IsFoundIn accepts; if none does, the current sprite is kept.
    /// </summary>
    public static Sprite GetElementSprite(this Weapon weapon, Element element)
    {
        Sprite[] sprites = GetSprites(weapon.rarity, weapon.equipmentSlot, weapon.weaponType);

        foreach (Sprite sprite in sprites)
        {
            if (SameElementalFamily(sprite.name, weapon.sprite.name) && element.IsFoundIn(sprite.name))
            {
                return sprite;
            }
        }

        return weapon.sprite;
    }
}
