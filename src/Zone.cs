/// <summary>
/// Zones; Void is zero, so an unset zone reads Void.
/// </summary>
public enum Zone
{
    Void,
    Town,
    Dungeon,
    Arena
}
