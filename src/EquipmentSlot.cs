/// <summary>
/// Nine equipment slots; unlike PlayerEquipmentSlot it has OneHand, which puts OffHand at 8 rather
/// than 7.
/// </summary>
public enum EquipmentSlot
{
    Head,
    Chest,
    Hands,
    Waist,
    Legs,
    Feet,
    MainHand,
    OneHand,
    OffHand
}
