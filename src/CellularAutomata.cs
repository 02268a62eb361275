/*
 * Generates a cave-like grid of 1s and 0s with a cellular automaton. Generate allocates the cells,
 * forces a border of 1s and fills the interior at random using a jittered fill percent. It then
 * runs Smooth the configured number of times and, if enabled, clears crowded filled cells with
 * FindEdges. All randomness comes from the seeded random created by CellGrid, which Random and
 * RandomChance also draw on after generation.
 */
using System.Collections.Generic;

public class CellularAutomata : CellGrid
{
    private CellularAutomataParameters parameters;

    /// <summary>
    /// Resolution of RandomChance: chances are compared in steps of 1/10000.
    /// </summary>
    private const int randomChanceAccuracy = 10000;

    protected override CellGridParameters Parameters { get { return parameters; } }

    public CellularAutomata(CellularAutomataParameters parameters) : base(parameters)
    {
        this.parameters = parameters;
        // Runs after the base constructor has created random, so generation can draw on it.
        Generate();
    }

    protected override void Generate()
    {
        cells = new int[parameters.columns, parameters.rows];

        // Picks this run's fill percent and stores it on the shared parameters object.
        parameters.RandomFillPercent = parameters.GetRandonFillPercentValue(random);

        for (int column = 0; column < parameters.columns; column++)
        {
            for (int row = 0; row < parameters.rows; row++)
            {
                // Cells within borderThickness of any edge are always filled. With thickness 2 on
                // a 10-wide grid, columns 0, 1, 8 and 9 are solid.
                if (column < parameters.borderThickness || row < parameters.borderThickness || column >= parameters.columns - parameters.borderThickness || row >= parameters.rows - parameters.borderThickness)
                {
                    cells[column, row] = 1;
                }
                else
                {
                    cells[column, row] = random.NextDouble() < parameters.RandomFillPercent ? 1 : 0;
                }
            }
        }

        for (int i = 0; i < parameters.smoothIterations; i++)
        {
            Smooth();
        }

        if (parameters.findEdges)
        {
            FindEdges();
        }
    }

    /// <summary>
    /// Updates cells in place while scanning, so later cells see neighbours already changed in the
    /// same pass.
    /// </summary>
    private void Smooth()
    {
        for (int column = 0; column < parameters.columns; column++)
        {
            for (int row = 0; row < parameters.rows; row++)
            {
                int surroundingCellCount = GetSurroundingCellCount(column, row);
                // More than four filled neighbours fills the cell, fewer than four empties it, and
                // exactly four leaves it unchanged.
                if (surroundingCellCount > 4)
                {
                    cells[column, row] = 1;
                }
                else if (surroundingCellCount < 4)
                {
                    cells[column, row] = 0;
                }
            }
        }
    }

    private int GetSurroundingCellCount(int column, int row)
    {
        int value = 0;

        for (int columnNeighbor = column - 1; columnNeighbor <= column + 1; columnNeighbor++)
        {
            for (int rowNeighbor = row - 1; rowNeighbor <= row + 1; rowNeighbor++)
            {
                if (columnNeighbor != column || rowNeighbor != row)
                {
                    if (columnNeighbor >= 0 && rowNeighbor >= 0 && columnNeighbor < parameters.columns && rowNeighbor < parameters.rows)
                    {
                        value += cells[columnNeighbor, rowNeighbor];
                    }
                    else if (parameters.favorBorder)
                    {
                        value++;
                    }
                }
            }
        }

        return value;
    }

    /// <summary>
    /// Counts the same eight-cell neighbourhood as GetSurroundingCellCount.
    /// </summary>
    private int GetSurroundingCellCountOrderTwo(int column, int row)
    {
        int value = 0;

        for (int columnNeighbor = column - 1; columnNeighbor <= column + 1; columnNeighbor++)
        {
            for (int rowNeighbor = row - 1; rowNeighbor <= row + 1; rowNeighbor++)
            {
                if (columnNeighbor != column || rowNeighbor != row)
                {
                    if (columnNeighbor >= 0 && rowNeighbor >= 0 && columnNeighbor < parameters.columns && rowNeighbor < parameters.rows)
                    {
                        value += cells[columnNeighbor, rowNeighbor];
                    }
                    else if (parameters.favorBorder)
                    {
                        value++;
                    }
                }
            }
        }

        return value;
    }

    /// <summary>
    /// Empties filled cells whose neighbour count exceeds edgeMax. With edgeMax 7, only a filled
    /// cell whose eight neighbours all count as filled is cleared.
    /// </summary>
    public void FindEdges()
    {
        List<UnityEngine.Vector2> edgePositions = new List<UnityEngine.Vector2>();

        for (int column = 0; column < parameters.columns; column++)
        {
            for (int row = 0; row < parameters.rows; row++)
            {
                if (cells[column, row] == 1 && GetSurroundingCellCount(column, row) > parameters.edgeMax)
                {
                    edgePositions.Add(new UnityEngine.Vector2(column, row));
                }
            }
        }

        // Clearing happens after the full scan, so removed cells do not lower the counts of cells
        // checked later.
        foreach (UnityEngine.Vector2 position in edgePositions)
        {
            cells[(int)position.x, (int)position.y] = 0;
        }
    }

    public int Random(int minValue, int maxValue)
    {
        // maxValue is exclusive, as with System.Random.Next.
        return random.Next(minValue, maxValue);
    }

    public bool RandomChance(float chance)
    {
        // Example: chance 0.25 is true for draws 0 to 2499, which is 2500 of 10000. A chance of 0
        // is never true, and a chance of 1 always is.
        return random.Next(0, randomChanceAccuracy) / (float)randomChanceAccuracy < chance;
    }
}
