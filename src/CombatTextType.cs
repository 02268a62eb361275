/// <summary>
/// Seven combat text kinds, from Damage and Healing to Info and Xp.
/// </summary>
public enum CombatTextType
{
    Damage,
    Healing,
    Absorb,
    Dodge,
    Crit,
    Info,
    Xp
}
