using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Grid2Section
{
    public CellIndex start;
    public CellIndex end;
}

/// <summary>
/// Eight named neighbor slots that can be enumerated in the order topLeft through bottomRight.
/// </summary>
[System.Serializable]
public class CellNeighbors<T> : IEnumerable
{
    public T topLeft;
    public T top;
    public T topRight;
    public T left;
    public T right;
    public T bottomLeft;
    public T bottom;
    public T bottomRight;
    private List<T> neighbors;

    public IEnumerator GetEnumerator()
    {
        // The list takes the field values when enumerating, so assignments after construction
        // show up.
        neighbors = new List<T>() { topLeft, top, topRight, left, right, bottomLeft, bottom, bottomRight };
        return neighbors.GetEnumerator();
    }
    public static int count = 8;

}

/// <summary>
/// Generic grid of cells indexed [column, row] with row 0 at the bottom; cell (column, row) is
/// centered on (column * CellSize.x, row * CellSize.y). Subclasses say what a cell is, how it is
/// made and how it is destroyed.
/// </summary>
public abstract class Grid2<T> : MonoBehaviour
{
    public GridParameters parameters;
    public Vector2 cellSize;

    private T[,] cells;

    public int Columns { get { return parameters.columns; } }
    public int Rows { get { return parameters.rows; } }
    public Vector2 CellSize { get { return cellSize; } }

    protected abstract void Destroy(T cell);
    protected abstract void Generate();
    protected abstract T GetInvalidCell();
    protected abstract bool IsEmptyCell(T cell);
    protected abstract bool IsInvalidCell(T cell);

    /// <summary>
    /// By default only empty cells can be walked.
    /// </summary>
    protected virtual bool IsPathableCellIndex(int column, int row)
    {
        return IsValidCellIndex(column, row) && IsEmptyCell(GetCell(column, row));
    }

    /// <summary>
    /// Destroys the old cells, sizes the array to Columns by Rows, then lets the subclass fill it.
    /// </summary>
    public void Initialize()
    {
        if (cells != null)
        {
            foreach (T cell in cells)
            {
                if (!IsEmptyCell(cell))
                {
                    Destroy(cell);
                }
            }
        }
        cells = new T[Columns, Rows];
        Generate();
    }

    public void SetCell(int column, int row, T cell)
    {
        if (IsValidCellIndex(column, row))
        {
            cells[column, row] = cell;
        }
    }

    /// <summary>
    /// Off-grid indexes give the subclass's invalid cell.
    /// </summary>
    public T GetCell(int column, int row)
    {
        return IsValidCellIndex(column, row) ? cells[column, row] : GetInvalidCell();
    }

    public bool IsValidCellIndex(int column, int row)
    {
        return (column >= 0) && (row >= 0) && (column < Columns) && (row < Rows);
    }

    /// <summary>
    /// Cells are centered on their position, so half a cell is added before truncating.
    /// </summary>
    public CellIndex GetCellIndex(Vector2 position)
    {
        return new CellIndex((int)((position.x + CellSize.x / 2) / CellSize.x), (int)((position.y + CellSize.y / 2) / CellSize.y));
    }

    public Vector2 GetCellPosition(int column, int row)
    {
        return new Vector2(column * CellSize.x, row * CellSize.y);
    }
}
