/*
 * A rarity-graded mineral material whose sprite is restored by rarity from MineralFactory.
 * Minerals stack only with minerals of the same rarity, ten stacked below Artifact can combine,
 * and IsLesserMineral matches minerals exactly one rarity lower.
 */
using System;

[Serializable]
public class Mineral : Material {
    public MineralType mineralType;

    public const int CountRequiredForCombination = 10;

    public Mineral(UnityEngine.Sprite sprite, string name, Rarity rarity, int value, MineralType mineralType)
                        : base(sprite, name, rarity, value, MaterialType.Mineral) {
        this.mineralType = mineralType;
    }

    public override bool CanStack(Item item, bool ignoreStackCount = false) {
        if (base.CanStack(item, ignoreStackCount) && item.itemType == ItemType.Material) {
            Material material = (Material)item;
            if (material.materialType == MaterialType.Mineral) {
                Mineral mineral = (Mineral)material;
                return mineral.rarity == rarity;
            }
        }
        return false;
    }

    public bool CanCombine() {
        return stackCount >= Mineral.CountRequiredForCombination && rarity < Rarity.Artifact;
    }

    /// <summary>
    /// Uses as-casts, so an item typed Material that is not a Mineral yields false instead of
    /// throwing. A Common mineral never has a lesser one.
    /// </summary>
    public bool IsLesserMineral(Item item) {
        if (item.itemType == ItemType.Material) {
            Material material = item as Material;
            if (material != null && material.materialType == MaterialType.Mineral) {
                Mineral otherMineral = material as Mineral;
                return otherMineral != null && otherMineral.rarity == rarity - 1;
            }
        }
        return false;
    }

    public override void LoadSprite() {
        sprite = MineralFactory.GetSprite(rarity);
    }
}
