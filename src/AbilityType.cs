/// <summary>
/// Four ability kinds: Melee, Projectile, AreaOfEffect and Self.
/// </summary>
public enum AbilityType
{
    Melee,
    Projectile,
    AreaOfEffect,
    Self,
}
