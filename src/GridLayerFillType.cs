/// <summary>
/// Four grid layer fill methods: cellular automata, flood, maze and crust.
/// </summary>
public enum GridLayerFillType
{
    CellularAutomata,
    Flood,
    Maze,
    Crust
}
