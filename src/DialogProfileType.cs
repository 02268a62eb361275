/// <summary>
/// Dialog profile types: Wispy, the zero default, and Boss.
/// </summary>
public enum DialogProfileType
{
    Wispy,
    Boss
}
