/// <summary>
/// Four dungeon tier states, with Locked first and therefore the default.
/// </summary>
public enum DungeonTierStatus
{
    Locked,
    Available,
    Collected,
    Complete
}
