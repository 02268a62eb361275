/// <summary>
/// The layers of one floor layout, applied in order. The grid takes the maze's size when a layer
/// is a Maze (one grid cell per maze cell), else the size given here.
/// </summary>
[System.Serializable]
public class GridLayoutParameters
{
    public GridLayoutType gridLayoutType;
    public GridParameters parameters;
    public GridLayerParameters[] layers;
}
