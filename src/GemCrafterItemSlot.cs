/// <summary>
/// Accepts equipment, gems, and materials whose materialType is Mineral; every other item is
/// refused.
/// </summary>
public class GemCrafterItemSlot : ItemSlot<Item> {
    protected override bool CanPlaceItem (Item item) {
        return item.itemType == ItemType.Equipment || item.itemType == ItemType.Gem || (item.itemType == ItemType.Material && ((Material)item).materialType == MaterialType.Mineral);
    }
}
