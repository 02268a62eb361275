/*
 * Abstract base for items, holding name, type, rarity, value and stack count, with stacking rules
 * that subclasses extend. The sprite is not serialized, so each subclass restores it through
 * LoadSprite.
 */
using UnityEngine;

[System.Serializable]
public abstract class Item {
    [System.NonSerialized] public Sprite sprite;

    public string itemName;
    public ItemType itemType;
    public Rarity rarity;
    public int value;
    public int stackCount = 1;
    public bool stackable;

    public const int minValue = 1;
    public const int maxValue = 1000;
    public const int maxStackCount = 999;

    public Item(Sprite sprite, string name, ItemType type, Rarity rarity, int value, bool stackable = true, int stackCount = 1) {
        this.sprite = sprite;
        this.itemName = name;
        this.itemType = type;
        this.rarity = rarity;
        this.value = value;
        this.stackable = stackable;
        this.stackCount = stackCount;
    }

    public virtual Sprite ActiveSprite {
        get {
            return sprite;
        }
    }

    public virtual Item ShallowCopy() {
        return (Item)MemberwiseClone();
    }

    public override string ToString() {
        return itemName;
    }

    /// <summary>
    /// Checks only this item's stackability and the 999 cap, never the other item; subclasses add
    /// type and property matches. Passing ignoreStackCount skips the cap.
    /// </summary>
    public virtual bool CanStack(Item item, bool ignoreStackCount = false) {
        return stackable && (ignoreStackCount || this.stackCount < maxStackCount);
    }

    /// <summary>
    /// Total worth of the stack, e.g. 5 items of value 16 give 80.
    /// </summary>
    public int StackValue {
        get {
            return stackCount * value;
        }
    }

    public abstract void LoadSprite();

    public abstract string GetTooltipDetails();
}
