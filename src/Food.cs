/*
 * Food items whose sprite and stacking depend only on rarity, each carrying an ability effect
 * supplied at construction.
 */
using UnityEngine;

public class Food : Item
{
    public AbilityEffect abilityEffect;

    public Food(Sprite sprite, string name, Rarity rarity, AbilityEffect abilityEffect) : base(sprite, name, ItemType.Food, rarity, 0, true, 1)
    {
        this.abilityEffect = abilityEffect;
    }

    /// <summary>
    /// Stacks only with another Food of equal rarity, and only when the base item's own stacking
    /// check also passes.
    /// </summary>
    public override bool CanStack(Item item, bool ignoreStackCount = false)
    {
        return
            base.CanStack(item, ignoreStackCount) &&
            item.itemType == ItemType.Food &&
            item.rarity == rarity;
    }

    public override void LoadSprite()
    {
        sprite = FoodFactory.GetSprite(rarity);
    }

    public override string GetTooltipDetails()
    {
        return string.Empty;
    }
}
