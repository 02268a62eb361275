/// <summary>
/// Zoom levels CloseUp, Default and FarAway; Default is value 1, not 0.
/// </summary>
public enum ZoomLevel
{
    CloseUp,
    Default,
    FarAway
}
