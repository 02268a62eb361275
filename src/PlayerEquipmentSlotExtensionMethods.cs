/// <summary>
/// Classifies player equipment slots and checks which item slot types each slot accepts. Weapon
/// slots are exactly MainHand and OffHand, and every other value counts as armor. Head through Feet
/// accept only their matching item type, both weapon slots also accept OneHand items, and any other
/// slot value accepts nothing.
/// </summary>
public static class PlayerEquipmentSlotExtensionMethods
{
    public static bool IsArmorSlot(this PlayerEquipmentSlot playerEquipmentSlot)
    {
        return !playerEquipmentSlot.IsWeaponSlot();
    }

    public static bool IsWeaponSlot(this PlayerEquipmentSlot playerEquipmentSlot)
    {
        return playerEquipmentSlot == PlayerEquipmentSlot.MainHand ||
               playerEquipmentSlot == PlayerEquipmentSlot.OffHand;
    }

    public static bool IsMirroredSlot(this PlayerEquipmentSlot playerEquipmentSlot)
    {
        return playerEquipmentSlot == PlayerEquipmentSlot.Feet ||
               playerEquipmentSlot == PlayerEquipmentSlot.Hands;
    }

    public static bool IsValidEquipmentSlot(this PlayerEquipmentSlot playerEquipmentSlot, EquipmentSlot equipmentSlot)
    {
        switch (playerEquipmentSlot)
        {
            case PlayerEquipmentSlot.Head: return equipmentSlot == EquipmentSlot.Head;
            case PlayerEquipmentSlot.Chest: return equipmentSlot == EquipmentSlot.Chest;
            case PlayerEquipmentSlot.Hands: return equipmentSlot == EquipmentSlot.Hands;
            case PlayerEquipmentSlot.Waist: return equipmentSlot == EquipmentSlot.Waist;
            case PlayerEquipmentSlot.Legs: return equipmentSlot == EquipmentSlot.Legs;
            case PlayerEquipmentSlot.Feet: return equipmentSlot == EquipmentSlot.Feet;
            // A OneHand item fits either hand, while MainHand and OffHand item types fit only
            // their own hand.
            case PlayerEquipmentSlot.MainHand: return equipmentSlot == EquipmentSlot.MainHand ||
                                                      equipmentSlot == EquipmentSlot.OneHand;
            case PlayerEquipmentSlot.OffHand: return equipmentSlot == EquipmentSlot.OffHand ||
                                                     equipmentSlot == EquipmentSlot.OneHand;
            default: return false;
        }
    }
}
