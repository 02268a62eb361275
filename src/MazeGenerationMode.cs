/// <summary>
/// Maze generation modes: MazeCells, the zero default, or GridCells.
/// </summary>
public enum MazeGenerationMode
{
    MazeCells,
    GridCells
}
