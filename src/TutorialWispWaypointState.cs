/// <summary>
/// Waypoint states; WispWaypoint only moves them forward, Untriggered to Triggered to Complete.
/// </summary>
public enum TutorialWispWaypointState
{
    Untriggered,
    Triggered,
    Complete
}
