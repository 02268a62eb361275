/*
 * Abstract base for generated grids of integer cells, which subclasses fill in Generate. The
 * constructor seeds random from the hash of the parameters' seed string before any subclass
 * constructor body runs.
 */
using System;

public abstract class CellGrid
{
    protected int[,] cells;
    protected System.Random random;

    protected abstract CellGridParameters Parameters { get; }

    public int[,] Cells { get { return cells; } }
    public int Columns { get { return Parameters.columns; } }
    public int Rows { get { return Parameters.rows; } }

    protected abstract void Generate();

    protected CellGrid(CellGridParameters parameters)
    {
        random = new System.Random(parameters.NextSeedHashCode());
    }
}
