/*
 * Abstract base for wearable items that holds the level, slot, rolled attributes, gem sockets and
 * an optional costume whose sprite replaces the displayed one. spriteName copies the sprite's name
 * in the constructor and in SetSprite so that subclasses can restore the sprite by name in
 * LoadSprite.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class Equipment : Item
{
  public int level;
  public string spriteName;
  public Costume costume;
  public EquipmentType equipmentType;
  public EquipmentSlot equipmentSlot;
  public Attributes attributes;
  public Gem[] gemSockets;
  public const int maxAttributesPerEquipment = 5;
  public const int maxGemSocketsPerEquipment = 5;

  public Equipment(Sprite sprite, string name,
    Rarity rarity,
    int value,
    int level,
    EquipmentType equipmentType,
    EquipmentSlot equipmentSlot,
    Attributes attributes,
    Gem[] gemSockets)
    : base(sprite, name, ItemType.Equipment, rarity, value, false, 1)
  {
    this.level = level;
    this.equipmentType = equipmentType;
    this.equipmentSlot = equipmentSlot;
    this.attributes = attributes;
    this.gemSockets = gemSockets;
    this.spriteName = sprite.name;
  }

  public virtual Attributes GetAttributes()
  {
    return attributes;
  }

  public float GetRarityPercentGemSockets()
  {
    var equipmentRarity = rarity.GetPercent();
    foreach (var gem in gemSockets)
    {
      if (gem != null)
      {
        equipmentRarity += gem.rarity.GetPercent();
      }
    }

    // Averages the item's rarity percent with that of each socketed gem, dividing by the socket
    // count plus one, so an empty socket counts as zero. For example, 40 with one gem at 80 and
    // one empty socket gives (40 + 80) / 3 = 40.
    return equipmentRarity / (gemSockets.Length + 1);
  }

  public Element Element
  {
    get
    {
      // Returns the first element whose name appears in the sprite name, and Fire if none does.
      foreach (Element value in Enum.GetValues(typeof(Element)))
      {
        if (value.IsFoundIn(sprite.name))
          return value;
      }

      return Element.Fire;
    }
  }

  public void SetSprite(Sprite sprite)
  {
    this.sprite = sprite;
    spriteName = sprite.name;
  }

  public override Sprite ActiveSprite => HasCostume ? costume.sprite : sprite;

  public bool HasCostume => costume != null;

  public override void LoadSprite()
  {
    if (HasCostume)
    {
      costume.LoadSprite();
    }

    foreach (var gemSocket in gemSockets)
    {
      if (gemSocket != null)
      {
        gemSocket.LoadSprite();
      }
    }
  }

  public override string GetTooltipDetails()
  {
    return string.Empty;
  }
}
