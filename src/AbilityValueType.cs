/// <summary>
/// Ability value kinds; Default is zero, then Damage and Healing.
/// </summary>
public enum AbilityValueType
{
    Default,
    Damage,
    Healing,
}
