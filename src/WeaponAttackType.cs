/// <summary>
/// Weapon attack types; None is last, so the zero default is Melee.
/// </summary>
public enum WeaponAttackType
{
    Melee,
    Ranged,
    None
}
