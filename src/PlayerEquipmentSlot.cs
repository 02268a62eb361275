/// <summary>
/// Eight player equipment slots; with no OneHand entry, OffHand is 7.
/// </summary>
public enum PlayerEquipmentSlot
{
    Head,
    Chest,
    Hands,
    Waist,
    Legs,
    Feet,
    MainHand,
    OffHand
}
