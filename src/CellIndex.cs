/// <summary>
/// A cell of a Grid2 by column and row.
/// </summary>
[System.Serializable]
public class CellIndex
{
    public int column;
    public int row;

    public CellIndex(int column, int row)
    {
        this.column = column;
        this.row = row;
    }
}
