/// <summary>
/// Four slot icon kinds: Coin, Gem, Mineral and Item.
/// </summary>
public enum SlotIconType
{
    Coin,
    Gem,
    Mineral,
    Item
}
