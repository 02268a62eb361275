/// <summary>
/// Nine weapon types, from Dagger as value 0 to Orb.
/// </summary>
public enum WeaponType
{
    Dagger,
    Wand,
    Sceptre,
    Sword,
    Axe,
    Mace,
    Staff,
    Shield,
    Orb,
}
