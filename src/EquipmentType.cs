/// <summary>
/// Equipment categories: Armor, the zero default, and Weapon.
/// </summary>
public enum EquipmentType
{
    Armor,
    Weapon
}
