/// <summary>
/// Dungeon floor kinds: Standard, the zero default, or Boss.
/// </summary>
public enum DungeonFloorType
{
    Standard,
    Boss
}
