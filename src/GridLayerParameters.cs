/// <summary>
/// One fill pass of a grid layout: the fill writes blockType into the cells it selects, over what
/// the passes before it left. CellularAutomata selects the automaton's walls, Maze the open maze
/// cells, Flood every cell, and Crust the Air cells next to a solid block where the automaton has
/// a wall. cellularAutomataParameters serve CellularAutomata and Crust (their size is set to
/// the grid's), mazeParameters serve Maze.
/// </summary>
[System.Serializable]
public class GridLayerParameters
{
    public GridLayerFillType fillType;
    public BlockType blockType;
    public CellularAutomataParameters cellularAutomataParameters;
    public MazeParameters mazeParameters;
}
