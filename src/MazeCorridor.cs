/*
 * An axis-aligned rectangle of grid blocks, with inclusive start (bottom-left) and end (top-right)
 * corners. The size properties add one because both ends are inclusive. The random helpers pick a
 * block inside the rectangle, optionally kept away from its edges by padding.
 */
using UnityEngine;

public class MazeCorridor
{
    public GridIndex start;
    public GridIndex end;

    public int Length
    {
        // Length is the longer side. Example: start (3,3) and end (5,12) give Width 3, Height 10
        // and Length 10.
        get { return (Width > Height) ? Width : Height; }
    }

    public int Width
    {
        get { return (end.column - start.column) + 1; }
    }

    public int Height
    {
        get { return (end.row - start.row) + 1; }
    }

    public int Left
    {
        get { return start.column; }
    }
    public int Right
    {
        get { return end.column; }
    }
    public int Bottom
    {
        get { return start.row; }
    }
    public int Top
    {
        get { return end.row; }
    }

    public GridIndex DefaultDoorBlockIndex
    {
        // This is the middle column and a quarter of the way up. With the example above, it is
        // column 3+1 and row 3+2.
        get { return new GridIndex(start.column + (Width / 2), start.row + (Height / 4)); }
    }

    public MazeCorridor(GridIndex start, GridIndex end)
    {
        this.start = start;
        this.end = end;
    }

    public override string ToString()
    {
        return string.Format("Start: {0}, End: {1}", start, end);
    }

    /// <summary>
    /// Padding moves the chosen edge inward, so Up with padding 1 gives Top - 1.
    /// </summary>
    public int GetValue(Direction direction, int padding = 0)
    {
        switch (direction)
        {
            case Direction.Down:
                return Bottom + padding;
            case Direction.Up:
                return Top - padding;
            case Direction.Left:
                return Left + padding;
            case Direction.Right:
                return Right - padding;
            default:
               throw new System.Exception(string.Format("No corridor value assigned to direction {0}", direction));
        }
    }

    public int GetRandomColumn(int paddingLeft = 0, int paddingRight = 0)
    {
        // Example: start.column 10 and Width 5 give 10 to 14. With both paddings at 1, the clamp
        // limits this to 11 to 13, so the clamped edge values come up more often.
        return Mathf.Clamp((start.column + Mathf.RoundToInt(Random.value * (Width - 1))), start.column + paddingLeft, start.column + Width - 1 - paddingRight);
    }

    public int GetRandomRow(int paddingBottom = 0, int paddingTop = 0)
    {
        return Mathf.Clamp((start.row + Mathf.RoundToInt(Random.value * (Height - 1))), start.row + paddingBottom, start.row + Height - 1 - paddingTop);
    }

    public GridIndex GetRandomGridIndex()
    {
        return new GridIndex(GetRandomColumn(), GetRandomRow());
    }
}
