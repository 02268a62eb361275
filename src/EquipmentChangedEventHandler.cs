/// <summary>
/// Callback signature carrying the PlayerEquipmentSlot whose equipment changed.
/// </summary>
public delegate void EquipmentChangedEventHandler(PlayerEquipmentSlot slot);
