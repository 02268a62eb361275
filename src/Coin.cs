/*
 * A common-rarity gold coin item that stacks only with other coins, shows no tooltip details, and
 * takes its sprite from the shared cache in CoinFactory.
 */
using UnityEngine;

public class Coin : Item
{
  public Coin(Sprite sprite, int value) :
    base(sprite, "gold coin", ItemType.Coin, Rarity.Common, value, true, 1)
  {
  }

  public override bool CanStack(Item item, bool ignoreStackCount = false)
  {
    return base.CanStack(item, ignoreStackCount) && item.itemType == ItemType.Coin;
  }

  public override void LoadSprite()
  {
    sprite = CoinFactory.GetSprite();
  }

  public override string GetTooltipDetails()
  {
    return string.Empty;
  }
}
