using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Maze of corridors between cells, rasterised into the base grid as 1 for open and 0 for wall.
/// Each maze cell is a cellSize square, separated by walls wallThickness wide.
/// </summary>
public class Maze : CellGrid
{
    protected override CellGridParameters Parameters
    {
        get { return parameters; }
    }

    public MazeCell[,] mazeCells;
    public MazeParameters parameters;

    public List<MazeCorridor> verticalCorridors;
    public List<MazeCorridor> horizontalCorridors;

    /// <summary>
    /// Order matters: Initialize sizes the grid and creates cells, Generate links them, SetCells
    /// needs the links, and FindAllCorridors reads the corridor flags.
    /// </summary>
    public Maze(MazeParameters parameters) : base(parameters)
    {
        // Set parameters
        this.parameters = parameters;

        // Initialize variables
        Initialize();

        // Generate maze cells
        Generate();

        // Set cells
        SetCells(); 

        // Find maze corridors
        FindAllCorridors();
    }

    private void Initialize()
    {
        // In MazeCells mode the grid size is derived from the maze size. Example: cellSize 2,
        // wallThickness 1 and 4 maze columns give (2+1)*4+1 = 13 grid columns.
        if (parameters.generationMode == MazeGenerationMode.MazeCells)
        {
            parameters.columns = MazeToCell(parameters.mazeColumns);
            parameters.rows = MazeToCell(parameters.mazeRows);
        }

        // Calculate cell size and wall thickness based on total columns and rows 
        if (parameters.generationMode == MazeGenerationMode.GridCells)
        {
            // Calculate max wall width
            parameters.wallThickness = Mathf.Clamp(parameters.wallThickness, 0, ((parameters.columns - parameters.mazeColumns) / (parameters.mazeColumns + 1)));

            // Calculate cell size
            parameters.cellSize = (parameters.columns - ((parameters.mazeColumns + 1) * parameters.wallThickness)) / parameters.mazeColumns;

            // Adjust maze columns and rows check
            parameters.mazeColumns = Mathf.Clamp(parameters.mazeColumns, 1, CellToMaze(parameters.columns));
            parameters.mazeRows = Mathf.Clamp(parameters.mazeRows, 1, CellToMaze(parameters.rows));
        }

        // Create maze cells
        mazeCells = new MazeCell[parameters.mazeColumns, parameters.mazeRows];
        for (int x = 0; x < parameters.mazeColumns; x++)
        {
            for (int z = 0; z < parameters.mazeRows; z++)
            {
                mazeCells[x, z] = new MazeCell(x, z, parameters, GetMazeCorridor(x, z));
            }
        }
    }

    protected override void Generate()
    {
        // The loop ends once every maze cell has been visited exactly once. The stack is really
        // the list of visited cells and is never popped.
        int numCellGenerations = parameters.mazeColumns * parameters.mazeRows;

        // Get random maze cell as initial current cell
        MazeCell current = GetRandomMazeCell();

        // Initialize generation stack
        List<MazeCell> stack = new List<MazeCell>();

        // Set initial cell as visited
        current.visited = true;
        stack.Add(current);

        // Generate cells
        while (stack.Count < numCellGenerations)
        {
            // Get possible direction list
            List<Direction> directions = DirectionExtensionMethods.GetDirections();

            // Tries directions in random order without repeats until one leads to an unvisited
            // neighbour or all four are used up.
            bool directionFailed;
            do
            {
                // Reset directionFailed flag
                directionFailed = false;

                // Get random direction from list
                Direction direction = directions[random.Next(0, directions.Count)];

                // Remove it from list of possible directions
                directions.Remove(direction);

                // Check if any valid adjacent cell exists in direction
                if (current.DirectionValid(direction))
                {
                    // Get adjacent cell
                    MazeCell adjacent = GetAdjacentCell(current, direction);

                    // Check if adjacent cell is visited
                    if (!adjacent.visited)
                    {
                        // Set cell corridors
                        current.SetCorridor(direction, adjacent);
                        // Links are stored on both sides so each cell sees its own open
                        // directions.
                        adjacent.SetCorridor(direction.Opposite(), current);

                        // Set adjacent as current and mark as visited
                        current = adjacent;
                        current.visited = true;

                        // Append to visited stack
                        stack.Add(current);

                        // End attempt successfully, proceed
                        break;
                    }
                }

                // All directions have been used and failed, set directionFailed flag to true
                if (directions.Count == 0)
                {
                    directionFailed = true;
                }
            }
            // Continue loop until all directions have been used or until current maze cell is not a dead end
            while (!directionFailed);

            // If all directions have been used and failed, an adjacent cell is not visited, return to previous cell
            if (directionFailed)
            {
                // Retreat to previously visited cell, select random cell
                current = stack[random.Next(0, stack.Count)];
            }
        }
    }

    /// <summary>
    /// Assumes the direction was already checked with DirectionValid, otherwise the index runs off
    /// the array.
    /// </summary>
    private MazeCell GetAdjacentCell(MazeCell cell, Direction direction)
    {
        switch (direction)
        {
            case Direction.Up:
                return mazeCells[cell.mazeColumn, cell.mazeRow + 1];
            case Direction.Down:
                return mazeCells[cell.mazeColumn, cell.mazeRow - 1];
            case Direction.Left:
                return mazeCells[cell.mazeColumn - 1, cell.mazeRow];
            case Direction.Right:
                return mazeCells[cell.mazeColumn + 1, cell.mazeRow];
            default:
                return null;
        }
    }

    private MazeCell GetRandomMazeCell()
    {
        return mazeCells[random.Next(0, parameters.mazeColumns), random.Next(0, parameters.mazeRows)];
    }

    private void SetCells()
    {
        // In GridCells mode the array keeps the configured size, so leftover columns past the last
        // maze cell stay wall.
        if (parameters.generationMode == MazeGenerationMode.MazeCells)
        {
            cells = new int[MazeToCell(parameters.mazeColumns), MazeToCell(parameters.mazeRows)];
        }

        if (parameters.generationMode == MazeGenerationMode.GridCells)
        {
            cells = new int[parameters.columns, parameters.rows];
        }

        // For each maze cell
        for (int mazeColumn = 0; mazeColumn < parameters.mazeColumns; mazeColumn++)
        {
            for (int mazeRow = 0; mazeRow < parameters.mazeRows; mazeRow++)
            {
                // Get corresponding cell coordinates
                GridIndex cellIndex = MazeIndexToCellIndex(mazeColumn, mazeRow);

                // Create block of appropriate cellWidth size
                for (int j = 0; j < parameters.cellSize; j++)
                {
                    for (int k = 0; k < parameters.cellSize; k++)
                    {
                        // Create ceiling and floor
                        cells[cellIndex.column + j, cellIndex.row + k] = 1;

                        // Create corridors if maze cell has open corridor in given direction
                        for (int i = 1; i <= parameters.wallThickness; i++)
                        {
                            // Check each direction
                            if (mazeCells[mazeColumn, mazeRow].HasCorridor(Direction.Up))
                            {
                                cells[cellIndex.column + j, cellIndex.row + k + i] = 1;
                            }

                            if (mazeCells[mazeColumn, mazeRow].HasCorridor(Direction.Down))
                            {
                                cells[cellIndex.column + j, cellIndex.row + k - i] = 1;
                            }

                            if (mazeCells[mazeColumn, mazeRow].HasCorridor(Direction.Left))
                            {
                                cells[cellIndex.column + j - i, cellIndex.row + k] = 1;
                            }

                            if (mazeCells[mazeColumn, mazeRow].HasCorridor(Direction.Right))
                            {
                                cells[cellIndex.column + j + i, cellIndex.row + k] = 1;
                            }
                        }
                    }
                }
            }
        }
    }

    public static GridParameters GetGridParameters(MazeParameters parameters)
    {
        return new GridParameters()
        {
            columns = MazeToCell(parameters.mazeColumns, parameters),
            rows = MazeToCell(parameters.mazeRows, parameters),
        };
    }

    private int MazeToCell(int value)
    {
        return MazeToCell(value, parameters);
    }
    /// <summary>
    /// Also gives the grid index of the first cell of a maze cell, since the leading wall is
    /// included. Example: cellSize 2, wall 1, maze column 2 gives 3*2+1 = 7.
    /// </summary>
    private static int MazeToCell(int value, MazeParameters parameters)
    {
        return ((parameters.cellSize + parameters.wallThickness) * value) + parameters.wallThickness;
    }

    /// <summary>
    /// Inverse of MazeToCell, rounding down. Example: 13 with cellSize 2 and wall 1 gives (13-1)/3
    /// = 4.
    /// </summary>
    private int CellToMaze(int value)
    {
        return (value - parameters.wallThickness) / (parameters.cellSize + parameters.wallThickness);
    }

    private GridIndex MazeIndexToCellIndex(int column, int row)
    {
        return new GridIndex(MazeToCell(column), MazeToCell(row));
    }

    private void FindAllCorridors()
    {
        verticalCorridors = FindCorridors(Axis.Vertical);
        horizontalCorridors = FindCorridors(Axis.Horizontal);
    }

    /// <summary>
    /// Each maze cell with a corridor on the axis adds the full straight run through it. Runs found
    /// from different cells of the same line are merged by shared start or end, keeping the longer.
    /// </summary>
    private List<MazeCorridor> FindCorridors(Axis axis)
    {
        List<MazeCorridor> corridors = new List<MazeCorridor>();
        AxisDirections axisDirections = axis.GetDirections();

        // Iterate over all cells in maze, find all possible corridors towards negative direction
        foreach (MazeCell mazeCell in mazeCells)
        {
            // Check negative and positive direction
            if (mazeCell.HasCorridor(axisDirections.negativeDirection) || mazeCell.HasCorridor(axisDirections.positiveDirection))
            {
                // Get start maze cell
                MazeCell startMazeCell = GetMazeCellAtEndOfCorridor(mazeCell, axisDirections.negativeDirection);

                // Get end maze cell
                MazeCell endMazeCell = GetMazeCellAtEndOfCorridor(mazeCell, axisDirections.positiveDirection);

                // Find corresponding corridor
                MazeCorridor corridor = GetMazeCorridor(startMazeCell, endMazeCell);

                // Check if current corridor is node parent or child of recorded corridors
                bool parentFound = false;
                foreach (MazeCorridor existingCorridor in corridors)
                {
                    if (corridor.start == existingCorridor.start || corridor.end == existingCorridor.end)
                    {
                        // New corridor is longer than existing corridor, replace current
                        if (corridor.Length > existingCorridor.Length)
                        {
                            corridors.Remove(existingCorridor);
                            corridors.Add(corridor);
                        }
                        parentFound = true;
                        break;
                    }
                }

                if (!parentFound)
                {
                    corridors.Add(corridor);
                }
            }
        }

        return corridors;
    }

    /// <summary>
    /// Walks along the open corridor until it is blocked or the maze edge is reached. Returns the
    /// cell itself if there is no opening that way.
    /// </summary>
    private MazeCell GetMazeCellAtEndOfCorridor(MazeCell cell, Direction direction)
    {
        MazeCell adjacent = cell;
        while (adjacent.DirectionValid(direction) && adjacent.HasCorridor(direction))
        {
            adjacent = GetAdjacentCell(adjacent, direction);
        }

        return adjacent;
    }

    /// <summary>
    /// A dead end is a cell with exactly one open corridor.
    /// </summary>
    public List<MazeCell> GetDeadEnds()
    {
        List<MazeCell> deadEnds = new List<MazeCell>();

        foreach (MazeCell mazeCell in mazeCells)
        {
            if (mazeCell.IsDeadEnd)
            {
                deadEnds.Add(mazeCell);
            }
        }

        return deadEnds;
    }

    private MazeCorridor GetMazeCorridor(MazeCell startMazeCell, MazeCell endMazeCell = null)
    {
        if (endMazeCell == null)
        {
            return GetMazeCorridor(startMazeCell.mazeColumn, startMazeCell.mazeRow);
        }
        else
        {
            return GetMazeCorridor(startMazeCell.mazeColumn, startMazeCell.mazeRow, endMazeCell.mazeColumn, endMazeCell.mazeRow);
        }
    }

    /// <summary>
    /// With no end given, the corridor covers a single maze cell. The end index is moved to the far
    /// corner of the end cell, so the corridor includes all of it.
    /// </summary>
    private MazeCorridor GetMazeCorridor(int startMazeColumn, int startMazeRow, int? endMazeColumn = null, int? endMazeRow = null)
    {
        // If end values are not specified, use start value for both
        if (!endMazeColumn.HasValue || !endMazeRow.HasValue)
        {
            endMazeColumn = startMazeColumn;
            endMazeRow = startMazeRow;
        }

        // Get cell start index
        GridIndex startCellIndex = MazeIndexToCellIndex(startMazeColumn, startMazeRow);

        // Get cell end index
        GridIndex endCellIndex = MazeIndexToCellIndex(endMazeColumn.Value, endMazeRow.Value) + new GridIndex(parameters.cellSize - 1, parameters.cellSize - 1);

        // Create corridor
        return new MazeCorridor(startCellIndex, endCellIndex);
    }
}
