/// <summary>
/// Four directions plus None, which is zero and so the default.
/// </summary>
public enum Direction
{
    None,
    Up,
    Left,
    Down,
    Right
}
