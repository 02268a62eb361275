/// <summary>
/// Three bomb sizes, Small, Medium and Large, valued 0 to 2.
/// </summary>
public enum BombSize
{
    Small,
    Medium,
    Large
}
