/// <summary>
/// Five attribute kinds: Health, Armor, Crit, Dodge and Power.
/// </summary>
public enum AttributeType
{
    Health,
    Armor,
    Crit,
    Dodge,
    Power
}
