/// <summary>
/// Slot restricted to equipment, for the transmuter.
/// </summary>
public class TransmuterEquipmentSlot : ItemSlot<Equipment> {

}
