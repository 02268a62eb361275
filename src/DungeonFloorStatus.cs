/// <summary>
/// Dungeon floor states: Incomplete, Current, Complete, valued 0 to 2.
/// </summary>
public enum DungeonFloorStatus
{
    Incomplete,
    Current,
    Complete
}
