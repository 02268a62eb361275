/// <summary>
/// A cell of a grid by column and row. A class, so that "no cell" is null; equal when column and
/// row are.
/// </summary>
public class GridIndex
{
    public readonly int column;
    public readonly int row;

    public GridIndex(int column, int row)
    {
        this.column = column;
        this.row = row;
    }

    public static GridIndex operator +(GridIndex a, GridIndex b)
    {
        return new GridIndex(a.column + b.column, a.row + b.row);
    }

    public static bool operator ==(GridIndex a, GridIndex b)
    {
        if (ReferenceEquals(a, b))
        {
            return true;
        }
        if (((object)a == null) || ((object)b == null))
        {
            return false;
        }
        return a.column == b.column && a.row == b.row;
    }

    public static bool operator !=(GridIndex a, GridIndex b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return this == obj as GridIndex;
    }

    public override int GetHashCode()
    {
        return column * 397 ^ row;
    }

    public override string ToString()
    {
        return "(" + column + ", " + row + ")";
    }
}
