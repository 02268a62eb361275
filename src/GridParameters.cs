/// <summary>
/// Size of a grid in cells.
/// </summary>
[System.Serializable]
public class GridParameters
{
    public int columns;
    public int rows;
}
