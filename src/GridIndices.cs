/// <summary>
/// The first and last cell of a rectangle of cells.
/// </summary>
public class GridIndices
{
    public GridIndex startIndex;
    public GridIndex endIndex;

    public GridIndices(GridIndex startIndex, GridIndex endIndex)
    {
        this.startIndex = startIndex;
        this.endIndex = endIndex;
    }
}
