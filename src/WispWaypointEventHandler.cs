/// <summary>
/// Parameterless callback that a WispWaypoint raises when its end trigger completes it.
/// </summary>
public delegate void WispWaypointEventHandler();
