/// <summary>
/// Two axes, Vertical as the zero default and Horizontal.
/// </summary>
public enum Axis
{
    Vertical,
    Horizontal
}
