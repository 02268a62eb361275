/*
 * One cell of the maze's logical grid. It holds its coordinates, a visited flag used during
 * generation, and links to the neighbours it has a corridor to. Valid directions are fixed at
 * construction from the maze bounds, so generation never steps outside the grid. Corridor links
 * start empty and are filled by SetCorridor; Maze links both cells of each opening.
 */
using System.Collections.Generic;

public class MazeCell
{
    public bool visited;
    public int mazeColumn;
    public int mazeRow;
    /// <summary>
    /// Maze passes a corridor that covers only this cell's own block.
    /// </summary>
    public MazeCorridor mazeCorridor;

    private Dictionary<Direction, bool> directionValid;
    private Dictionary<Direction, MazeCell> corridors;

    public MazeCell(int mazeColumn, int mazeRow, MazeParameters mazeParameters, MazeCorridor mazeCorridor)
    {
        // Set values
        this.mazeColumn = mazeColumn;
        this.mazeRow = mazeRow;
        this.mazeCorridor = mazeCorridor;

        // Determine valid directions based on maze parameters
        directionValid = new Dictionary<Direction, bool>
        {
            { Direction.Up, mazeRow < (mazeParameters.mazeRows - 1) },
            { Direction.Down, mazeRow > 0 },
            { Direction.Left, mazeColumn > 0 },
            { Direction.Right, mazeColumn < (mazeParameters.mazeColumns - 1) },
        };

        // Initialize corridors
        corridors = new Dictionary<Direction, MazeCell>
        {
            { Direction.Up, null },
            { Direction.Down, null },
            { Direction.Left, null },
            { Direction.Right, null },
        };
    }

    /// <summary>
    /// Example: in a maze with 3 rows, a cell at mazeRow 2 has Up invalid because 2 &lt; 2 fails,
    /// and a cell at row 0 has Down invalid.
    /// </summary>
    public bool DirectionValid(Direction direction)
    {
        return directionValid.ContainsKey(direction) && directionValid[direction];
    }

    public void SetCorridor(Direction direction, MazeCell mazeCell)
    {
        if (corridors.ContainsKey(direction))
        {
            // Directions missing from the dictionary are ignored, and passing null removes the
            // link.
            corridors[direction] = mazeCell;
        }
    }

    public bool HasCorridor(Direction direction)
    {
        return corridors.ContainsKey(direction) && corridors[direction] != null;
    }

    public int CorridorCount()
    {
        int count = 0;
        foreach (MazeCell corridor in corridors.Values)
        {
            if (corridor != null)
            {
                count++;
            }
        }
        return count;
    }

    public bool IsDeadEnd
    {
        // This means exactly one opening; a cell with no corridors, as in a 1x1 maze, is not a
        // dead end.
        get { return CorridorCount() == 1; }
    }
}
