/// <summary>
/// Weapon speeds; None is last, so the zero default is Fast.
/// </summary>
public enum WeaponSpeed
{
    Fast,
    Average,
    Slow,
    None
}
