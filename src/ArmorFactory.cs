/*
 * Builds randomized armor pieces and finds their sprites in resources, grouped by rarity and
 * equipment slot. GetArmor rolls a slot first. It then picks a sprite, composes a name, rolls
 * attributes and gem sockets, and prices the piece through EquipmentFactory. Sprites are loaded
 * into a shared static dictionary the first time a lookup finds it empty, and LoadSprites rebuilds
 * that dictionary from scratch. Armor adds the attributes of its socketed gems on top of its
 * rolled attributes, and it restores its sprite by the stored name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[Serializable]
public class Armor : Equipment
{
  public Armor(Sprite sprite, string name, Rarity rarity,
                int value, int level,
                EquipmentSlot equipmentSlot, Attributes attributes,
                Gem[] gemSockets)
    : base(sprite, name, rarity, value, level, EquipmentType.Armor, equipmentSlot, attributes, gemSockets)
  {
  }

  public override Attributes GetAttributes()
  {
    // Starts at zero and adds what each filled socket gives for this armor; empty sockets are null
    // and are skipped.
    var gemAttributes = new Attributes(0, 0, 0, 0, 0);

    foreach (var gem in gemSockets)
    {
      if (gem != null)
      {
        gemAttributes += gem.GetArmorAttributes(this);
      }
    }

    return attributes + gemAttributes;
  }

  public override void LoadSprite()
  {
    base.LoadSprite();
    // Replaces the sprite with the one named spriteName in this rarity and slot group; the result
    // is null if that group loaded no sprites.
    sprite = ArmorFactory.GetSprite(rarity, equipmentSlot, spriteName);
  }
}

public static class ArmorFactory
{
  /// <summary>
  /// Maps rarity, then slot, to the loaded sprites. An empty dictionary means nothing is loaded
  /// yet, and only slot groups that loaded at least one sprite get an entry, so lookups check
  /// ContainsKey first.
  /// </summary>
  static Dictionary<Rarity, Dictionary<EquipmentSlot, Sprite[]>> sprites = new Dictionary<Rarity, Dictionary<EquipmentSlot, Sprite[]>>();

  /// <summary>
  /// The base noun for each slot, picked at random in GetName between a rarity prefix and a rarity
  /// suffix.
  /// </summary>
  static Dictionary<EquipmentSlot, List<string>> armorNames = new Dictionary<EquipmentSlot, List<string>>
  {
    {
      EquipmentSlot.Head,
      new List<string>
      {
        "Helm", "Helmet", "Skullcap", "Visage", "Visor", "Crown", "Greathelm",
        "Warhelm", "Casque", "Barbute", "Faceguard", "Headcover", "Headpiece",
        "Mindvault", "Braincage", "SkullFortress", "Headgear"
      }
    },
    {
      EquipmentSlot.Chest,
      new List<string>
      {
        "Chestpiece", "Chestguard", "Chestplate", "Breastplate",
        "Bonecage", "Cuirass", "Hauberk", "Harness", "Ribcage", "Armor", "Raiment"
      }
    },
    {
      EquipmentSlot.Hands,
      new List<string>
      {
        "Gloves", "Grips", "Clutches", "Handguards", "Guantlets", "Fists",
        "Throatgrabbers", "Stranglers", "Crushers"
      }
    },
    {
      EquipmentSlot.Waist,
      new List<string>
      {
        "Waist", "Girdle", "Waistguard", "Belt",
        "Greatbelt", "Warbelt", "Waistplate"
      }
    },
    {
      EquipmentSlot.Legs,
      new List<string>
      {
        "Legplates", "Greaves", "Pants", "Leggings", "Legguards", "Tassets"
      }
    },
    {
      EquipmentSlot.Feet,
      new List<string>
      {
        "Boots", "Warboots", "Stompers", "Sabatons", "Greatboots", "Treads", "Earthshakers", "Pathfinders",
        "Greaves", "Skullcrushers", "Footguards"
      }
    }
  };

  /// <summary>
  /// The slot is rolled first because the sprite, name and price all depend on it. GetAttributes
  /// fills gemSocketCount before the socket array is sized, and the sockets start empty (all null).
  /// </summary>
  public static Armor GetArmor(int level, Rarity rarity, EquipmentSlotProbabilityChooser equipmentSlotChooser, System.Random random)
  {
    var gemSocketCount = 0;

    var equipmentSlot = equipmentSlotChooser.Roll();
    var sprite = GetSprite(rarity, equipmentSlot, random);
    var name = GetName(rarity, equipmentSlot, random);
    var attributes = GetAttributes(rarity, level, ref gemSocketCount, random);
    var gemSockets = new Gem[gemSocketCount];
    var value = EquipmentFactory.GetValue(level, rarity, equipmentSlot);

    return new Armor(sprite, name, rarity, value, level, equipmentSlot, attributes, gemSockets);
  }

  /// <summary>
  /// Triggers a load if the cache is empty. A missing group gives null, but First throws when the
  /// group exists and no sprite in it has that name.
  /// </summary>
  public static Sprite GetSprite(Rarity rarity, EquipmentSlot equipmentSlot, string name)
  {
    if (sprites.Count == 0)
    {
      LoadSprites();
    }

    if (sprites.ContainsKey(rarity) && sprites[rarity].ContainsKey(equipmentSlot))
    {
      return sprites[rarity][equipmentSlot].First(sprite => sprite.name == name);
    }

    return null;
  }

  /// <summary>
  /// Uniform pick. The upper bound of random.Next is exclusive, so with 4 sprites the index is 0 to
  /// 3.
  /// </summary>
  static Sprite GetSprite(Rarity rarity, EquipmentSlot equipmentSlot, System.Random random)
  {
    var availableSprites = GetSprites(rarity, equipmentSlot);
    if (availableSprites.Length != 0)
    {
      var index = random.Next(0, availableSprites.Length);
      return availableSprites[index];
    }

    return null;
  }

  static string GetName(Rarity rarity, EquipmentSlot equipmentSlot, System.Random random)
  {
    var prefix = EquipmentFactory.GetRandomKeyedString(EquipmentFactory.rarityPrefixes, rarity, random);
    var armorName = EquipmentFactory.GetRandomKeyedString(armorNames, equipmentSlot, random);
    var suffix = EquipmentFactory.GetRandomKeyedString(EquipmentFactory.raritySuffixes, rarity, random);

    // Joins the parts with spaces, then removes the space before a comma so that a suffix
    // beginning with a comma attaches to the noun, and Trim drops leading or trailing spaces.
    return (prefix + " " + armorName + " " + suffix).Replace(" ,", ",").Trim();
  }

  static Attributes GetAttributes(Rarity rarity, int level, ref int gemSocketCount, System.Random random)
  {
    var attributes = new Attributes(0, 0, 0, 0, 0);

    // The numeric value of the rarity sets how many rolls are made, and each roll becomes either
    // one attribute increment or one gem socket; a rarity value of 3 gives 3 rolls.
    var attributeCount = (int)rarity;
    for (int i = 0; i < attributeCount; i++)
    {
      // random.Next(0, 6) yields 0 to 5, so a roll becomes a socket only on a 5, a chance of 1 in
      // 6. Below GemSocketMinLevel every roll becomes an attribute, and the same attribute type
      // can be picked more than once.
      if (random.Next(0, 6) < 5 || level < EquipmentFactory.GemSocketMinLevel)
      {
        attributes.IncrementValue(EquipmentFactory.GetRandomAttributeType(level, random), EquipmentFactory.GetAttributeValue(level));
      }
      else
      {
        gemSocketCount++;
      }
    }

    return attributes;
  }

  public static void LoadSprites()
  {
    // Assigns a new dictionary instead of adding to the old one, so calling this again reloads
    // everything. Every rarity gets an inner dictionary even when none of its slots load.
    sprites = new Dictionary<Rarity, Dictionary<EquipmentSlot, Sprite[]>>();

    foreach (Rarity rarityValue in Enum.GetValues(typeof(Rarity)))
    {
      sprites.Add(rarityValue, new Dictionary<EquipmentSlot, Sprite[]>());
      foreach (EquipmentSlot equipmentSlotValue in Enum.GetValues(typeof(EquipmentSlot)))
      {
        // Resources.LoadAll returns every sprite found under this folder path in the project's
        // Resources folders.
        Sprite[] loadedSprites = Resources.LoadAll<Sprite>(GetSpritePath(rarityValue, equipmentSlotValue));
        if (loadedSprites.Length != 0)
        {
          sprites[rarityValue].Add(equipmentSlotValue, loadedSprites);
        }
      }
    }
  }

  static string GetSpritePath(Rarity rarity, EquipmentSlot equipmentSlot)
  {
    // Built from enum names; for Head and Common this gives Equipment/Armor/Head/Common, with the
    // platform separator from Path.Combine.
    return Path.Combine(ItemType.Equipment.ToString(), Path.Combine(EquipmentType.Armor.ToString(), Path.Combine(equipmentSlot.ToString(), rarity.ToString())));
  }

  static Sprite[] GetSprites(Rarity rarity, EquipmentSlot equipmentSlot)
  {
    if (sprites.Count == 0)
    {
      LoadSprites();
    }

    // ToArray hands back a copy, so callers can't change the cached array. An unknown group gives
    // an empty array, not null.
    if (sprites.ContainsKey(rarity) && sprites[rarity].ContainsKey(equipmentSlot) && sprites[rarity][equipmentSlot] != null)
      return sprites[rarity][equipmentSlot].ToArray();

    return new Sprite[0];
  }

  /// <summary>
  /// Extension method that searches the same rarity and slot group for a sprite in the current
  /// sprite's elemental family that contains the requested element. It falls back to the current
  /// sprite.
  /// </summary>
  public static Sprite GetElementSprite(this Armor armor, Element element)
  {
    foreach (var elementalArmorSprite in GetSprites(armor.rarity, armor.equipmentSlot))
    {
      if (EquipmentFactory.SameElementalFamily(elementalArmorSprite.name, armor.sprite.name) && element.IsFoundIn(elementalArmorSprite.name))
        return elementalArmorSprite;
    }

    return armor.sprite;
  }
}
