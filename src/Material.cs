/*
 * Abstract base for crafting materials: items of type Material tagged with a material type, which
 * subclasses use to match stacks.
 */
using System;

[Serializable]
public abstract class Material : Item {
    public MaterialType materialType;

    public Material(UnityEngine.Sprite sprite, string name, Rarity rarity, int value, MaterialType materialType) :
                        base(sprite, name, ItemType.Material, rarity, value) {
        this.materialType = materialType;
    }

    public override string GetTooltipDetails() {
        return "Use to brew potions or alter the color of equipment";
    }
}
