/*
 * An aether material tied to one element and constructed at Common rarity. It stacks only with
 * another aether of the same element, once the base rules on stackability and stack count pass.
 * Its sprite is restored from AetherFactory by element.
 */
using System;
using UnityEngine;

[Serializable]
public class Aether : Material {
    public Element element;

    public Aether(Sprite sprite, string name, int value, Element element)
                        : base(sprite, name, Rarity.Common, value, MaterialType.Aether) {
        this.element = element;
    }

    public override bool CanStack(Item item, bool ignoreStackCount = false) {
        if (base.CanStack(item, ignoreStackCount) && item.itemType == ItemType.Material) {
            Material material = (Material)item;
            if (material.materialType == MaterialType.Aether) {
                Aether aether = (Aether)material;
                return aether.element == element;
            }
        }
        return false;
    }

    public override void LoadSprite() {
        sprite = AetherFactory.GetSprite(element);
    }
}
