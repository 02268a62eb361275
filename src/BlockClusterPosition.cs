/// <summary>
/// Nine 3x3 cluster positions listed row by row, so value equals row*3+column; Center is 1*3+1 = 4.
/// </summary>
public enum BlockClusterPosition
{
    TopLeft,
    Top,
    TopRight,
    Left,
    Center,
    Right,
    BottomLeft,
    Bottom,
    BottomRight
}
