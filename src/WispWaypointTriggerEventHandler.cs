/// <summary>
/// Callback signature carrying the Player that entered a waypoint trigger.
/// </summary>
public delegate void WispWaypointTriggerEventHandler(Player player);
