using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds the block grid of a zone: dungeon floors are generated from a layout, Town and Arena load
/// a saved grid. Ladders and platforms live in a second grid of the same size, so the movement
/// cluster is the union of both. The grids are looked up on first use, since Town loads its grid
/// from its own Awake, which may run before this object's.
/// </summary>
public class GridGenerator : MonoBehaviour
{
    public int level;
    public Element element;
    public GridLayoutType gridLayoutType;
    public GridParameters parameters;
    public GridLayoutParameters[] layouts;
    public GridBackgroundParameters backgroundParameters;
    public GridForegroundParameters foregroundParameters;
    public GridBackground background;
    public RarityProbabilityChooser rarityChooser;
    [Range(0f, 1f)]
    public float mineralChance;
    [Range(0f, 1f)]
    public float plantChance;
    [Range(0f, 1f)]
    public float gemChance;

    private Grid grid;
    private Grid traversableGrid;
    private Maze maze;

    /// <summary>
    /// Saved zone grids are read from this folder under Resources, one file per zone.
    /// </summary>
    private const string gridSaveFolder = "Grids";

    public Grid Grid
    {
        get
        {
            if (grid == null)
            {
                grid = transform.Find("Grid").GetComponent<Grid>();
            }
            return grid;
        }
    }

    /// <summary>
    /// Null unless the current grid was generated with a maze.
    /// </summary>
    public Grid TraversableGrid
    {
        get { return traversableGrid; }
    }

    /// <summary>
    /// Null unless the current grid was generated with a maze.
    /// </summary>
    public Maze Maze
    {
        get { return maze; }
    }

    /// <summary>
    /// Order matters: the maze gives the size, the layers fill the grid in order, minerals, plants
    /// and gems go into what the layers left, and the visuals take the final size.
    /// </summary>
    public void Generate(GridLayoutType gridLayoutType)
    {
        GridLayoutParameters layout = GetLayout(gridLayoutType);

        maze = null;
        foreach (GridLayerParameters layer in layout.layers)
        {
            if (layer.fillType == GridLayerFillType.Maze)
            {
                maze = new Maze(layer.mazeParameters);
            }
        }

        // One grid cell per maze cell, since maze corridors are used directly as grid indices.
        parameters = maze != null
            ? new GridParameters() { columns = maze.Columns, rows = maze.Rows }
            : new GridParameters() { columns = layout.parameters.columns, rows = layout.parameters.rows };

        Grid.parameters.columns = parameters.columns;
        Grid.parameters.rows = parameters.rows;
        Grid.Initialize();
        foreach (GridLayerParameters layer in layout.layers)
        {
            FillLayer(layer);
        }
        SetItemBlocks();

        GenerateTraversableGrid();
        GenerateBackground(layout);
        GenerateForeground();
        StartGrid();
    }

    /// <summary>
    /// A missing save stops the load with an exception that names the file.
    /// </summary>
    public void Load(Zone zone)
    {
        TextAsset gridSave = Resources.Load<TextAsset>(GetGridSavePath(zone));
        if (gridSave == null)
        {
            throw new FileNotFoundException(string.Format("No saved grid for zone {0}: Resources/{1} is missing.", zone, GetGridSavePath(zone)));
        }
        Grid.Load(new GridSaveData(gridSave.text));
        parameters = new GridParameters() { columns = Grid.parameters.columns, rows = Grid.parameters.rows };
        maze = null;
        traversableGrid = null;
        StartGrid();
    }

    /// <summary>
    /// Writes the grid of the current zone to the file Load reads.
    /// </summary>
    public void Save()
    {
        string path = Path.Combine(Application.dataPath, "Resources", gridSaveFolder, GameManager.Instance.CurrentZone + ".txt");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, Grid.Save().ToText());
    }

    public BlockCluster GetBlockCluster(Vector2 position)
    {
        BlockCluster blockCluster = Grid.GetBlockCluster(position);
        if (traversableGrid != null)
        {
            blockCluster.Union(traversableGrid.GetBlockCluster(position));
        }
        return blockCluster;
    }

    /// <summary>
    /// traversable picks the ladder and platform grid instead of the block grid.
    /// </summary>
    public List<Vector3> GetBlockPositions(BlockType[] blockTypes, bool traversable)
    {
        return GetGrid(traversable).GetBlockPositions(blockTypes);
    }

    public List<Vector3> GetBlockPositions(BlockType[] blockTypes, GridIndex start, GridIndex end, bool traversable)
    {
        return GetGrid(traversable).GetBlockPositions(blockTypes, start, end);
    }

    /// <summary>
    /// Air cells without a ladder or platform, standing on a solid block or a platform.
    /// </summary>
    public List<Vector3> GetGroundBlockPositions()
    {
        List<Vector3> positions = new List<Vector3>();
        for (int column = 0; column < parameters.columns; column++)
        {
            for (int row = 0; row < parameters.rows; row++)
            {
                Vector2 position = Grid.GetBlockPosition(column, row);
                BlockCluster blockCluster = GetBlockCluster(position);
                if (blockCluster.CenterBlockType == BlockType.Air && blockCluster.BottomBlockType.IsWalkableBlock())
                {
                    positions.Add(position);
                }
            }
        }
        return positions;
    }

    private Grid GetGrid(bool traversable)
    {
        return traversable ? traversableGrid : Grid;
    }

    /// <summary>
    /// First layout of the type; none gives null, and Generate then throws.
    /// </summary>
    private GridLayoutParameters GetLayout(GridLayoutType gridLayoutType)
    {
        foreach (GridLayoutParameters layout in layouts)
        {
            if (layout.gridLayoutType == gridLayoutType)
            {
                return layout;
            }
        }
        return null;
    }

    private string GetGridSavePath(Zone zone)
    {
        return gridSaveFolder + "/" + zone;
    }

    // Layers

    private void FillLayer(GridLayerParameters layer)
    {
        switch (layer.fillType)
        {
            case GridLayerFillType.CellularAutomata:
                // Automaton cells are 1 for wall.
                FillCells(GetCellularAutomata(layer).Cells, layer.blockType);
                break;
            case GridLayerFillType.Maze:
                // Maze cells are 1 for open, so an Air maze layer carves the corridors.
                FillCells(maze.Cells, layer.blockType);
                break;
            case GridLayerFillType.Flood:
                Flood(layer.blockType);
                break;
            case GridLayerFillType.Crust:
                FillCrust(GetCellularAutomata(layer).Cells, layer.blockType);
                break;
        }
    }

    private CellularAutomata GetCellularAutomata(GridLayerParameters layer)
    {
        layer.cellularAutomataParameters.columns = parameters.columns;
        layer.cellularAutomataParameters.rows = parameters.rows;
        return new CellularAutomata(layer.cellularAutomataParameters);
    }

    private void FillCells(int[,] cells, BlockType blockType)
    {
        for (int column = 0; column < parameters.columns; column++)
        {
            for (int row = 0; row < parameters.rows; row++)
            {
                if (cells[column, row] == 1)
                {
                    SetBlockType(column, row, blockType);
                }
            }
        }
    }

    private void Flood(BlockType blockType)
    {
        for (int column = 0; column < parameters.columns; column++)
        {
            for (int row = 0; row < parameters.rows; row++)
            {
                SetBlockType(column, row, blockType);
            }
        }
    }

    /// <summary>
    /// Cells are gathered before any is set, so the crust is one cell thick and does not grow
    /// into the open space during the pass.
    /// </summary>
    private void FillCrust(int[,] cells, BlockType blockType)
    {
        List<GridIndex> crustIndexes = new List<GridIndex>();
        for (int column = 0; column < parameters.columns; column++)
        {
            for (int row = 0; row < parameters.rows; row++)
            {
                if (cells[column, row] == 1 && Grid.GetBlockType(column, row) == BlockType.Air && Grid.GetBlockCluster(column, row).CanPlaceCrust)
                {
                    crustIndexes.Add(new GridIndex(column, row));
                }
            }
        }
        foreach (GridIndex crustIndex in crustIndexes)
        {
            SetBlockType(crustIndex.column, crustIndex.row, blockType);
        }
    }

    private void SetBlockType(int column, int row, BlockType blockType)
    {
        if (Grid.GetBlockType(column, row) != blockType)
        {
            Grid.SetBlockType(column, row, blockType);
        }
    }

    /// <summary>
    /// Minerals replace solid blocks other than bedrock; plants grow on Air cells above a solid
    /// block; gems go into other Air cells beside a solid block, which they attach to once the
    /// simulation starts. Rarity is rolled and held to the level, the element is the floor's.
    /// </summary>
    private void SetItemBlocks()
    {
        for (int column = 0; column < parameters.columns; column++)
        {
            for (int row = 0; row < parameters.rows; row++)
            {
                BlockType blockType = Grid.GetBlockType(column, row);
                if (blockType.IsSolid() && blockType != BlockType.Bedrock)
                {
                    if (Random.value < mineralChance)
                    {
                        Grid.SetMineralBlock(column, row, rarityChooser.Roll().Clamp(level));
                    }
                }
                else if (blockType == BlockType.Air)
                {
                    if (Grid.GetBlockType(column, row - 1).IsSolid() && Random.value < plantChance)
                    {
                        Grid.SetPlantBlock(column, row, rarityChooser.Roll().Clamp(level), element);
                    }
                    else if (Grid.GetBlockCluster(column, row).CanPlaceCrust && Random.value < gemChance)
                    {
                        Grid.SetGemBlock(column, row, element);
                    }
                }
            }
        }
    }

    // Ladders and platforms

    /// <summary>
    /// Only maze layouts have a traversable grid; on other layouts it is emptied and left out.
    /// </summary>
    private void GenerateTraversableGrid()
    {
        Grid mazeTraversableGrid = transform.Find("TraversableGrid").GetComponent<Grid>();
        if (maze == null)
        {
            mazeTraversableGrid.Clear();
            traversableGrid = null;
            return;
        }
        traversableGrid = mazeTraversableGrid;
        traversableGrid.parameters.columns = parameters.columns;
        traversableGrid.parameters.rows = parameters.rows;
        traversableGrid.Initialize();
        SetTraversableBlocks(maze.verticalCorridors, Axis.Vertical, maze.parameters.verticalMazeCorridorParameters);
        SetTraversableBlocks(maze.horizontalCorridors, Axis.Horizontal, maze.parameters.horizontalMazeCorridorParameters);
    }

    /// <summary>
    /// Each corridor draws one of the enabled block parameters, and is skipped when those have no
    /// distance for the corridor's axis.
    /// </summary>
    private void SetTraversableBlocks(List<MazeCorridor> corridors, Axis axis, MazeCorridorParameters corridorParameters)
    {
        if (!corridorParameters.GenerateTraversableBlocks)
        {
            return;
        }
        foreach (MazeCorridor corridor in corridors)
        {
            TraversableBlockParameters blockParameters = corridorParameters.GetRandomTraversableBlockParameters();
            if (blockParameters.CanGenerate(axis))
            {
                SetTraversableBlocks(corridor, axis, corridorParameters, blockParameters);
            }
        }
    }

    /// <summary>
    /// Pieces are placed from the padded bottom (or left) edge of the corridor up (or right) to the
    /// padded far edge, a random distance apart, each at a random column (or row) within the
    /// paddings.
    /// </summary>
    private void SetTraversableBlocks(MazeCorridor corridor, Axis axis, MazeCorridorParameters corridorParameters, TraversableBlockParameters blockParameters)
    {
        if (axis == Axis.Vertical)
        {
            int top = corridor.GetValue(Direction.Up, corridorParameters.paddingTop);
            for (int row = corridor.GetValue(Direction.Down, corridorParameters.paddingBottom); row <= top; row += blockParameters.randomVerticalDistance.Next())
            {
                SetTraversableBlocks(corridor, corridor.GetRandomColumn(corridorParameters.paddingLeft, corridorParameters.paddingRight), row, blockParameters);
            }
        }
        else
        {
            int right = corridor.GetValue(Direction.Right, corridorParameters.paddingRight);
            for (int column = corridor.GetValue(Direction.Left, corridorParameters.paddingLeft); column <= right; column += blockParameters.randomHorizontalDistance.Next())
            {
                SetTraversableBlocks(corridor, column, corridor.GetRandomRow(corridorParameters.paddingBottom, corridorParameters.paddingTop), blockParameters);
            }
        }
    }

    /// <summary>
    /// One piece of random length along the block parameters' axis, from the given cell up or to
    /// the right, kept inside the corridor and out of solid blocks.
    /// </summary>
    private void SetTraversableBlocks(MazeCorridor corridor, int column, int row, TraversableBlockParameters blockParameters)
    {
        int length = blockParameters.randomLength.Next();
        for (int i = 0; i < length; i++)
        {
            int blockColumn = blockParameters.axis == Axis.Horizontal ? column + i : column;
            int blockRow = blockParameters.axis == Axis.Vertical ? row + i : row;
            if (blockColumn <= corridor.Right && blockRow <= corridor.Top && Grid.GetBlockType(blockColumn, blockRow).IsNotSolid())
            {
                traversableGrid.SetBlockType(blockColumn, blockRow, blockParameters.blockType);
            }
        }
    }

    // Visuals

    /// <summary>
    /// Each background layer is an automaton copied from one layout layer, a little fuller for
    /// each layer further back. The old layers are destroyed first.
    /// </summary>
    private void GenerateBackground(GridLayoutParameters layout)
    {
        Transform backgroundTransform = transform.Find("Background");
        foreach (Transform child in backgroundTransform)
        {
            Destroy(child.gameObject);
        }
        for (int layer = 0; layer < backgroundParameters.layers; layer++)
        {
            CellularAutomataParameters cellularAutomataParameters = layout.layers[backgroundParameters.layerToCopyParameters].cellularAutomataParameters.ShallowCopy();
            cellularAutomataParameters.columns = parameters.columns;
            cellularAutomataParameters.rows = parameters.rows;
            cellularAutomataParameters.useRandomSeed = backgroundParameters.useRandomSeed;
            cellularAutomataParameters.fillPercent += layer * backgroundParameters.fillPercentIncrement;
            GridBackground gridBackground = Instantiate(background, backgroundTransform);
            gridBackground.SetBlocks(cellularAutomataParameters);
            gridBackground.SetSortingOrder(layer + backgroundParameters.occlusionLayerSkip);
            gridBackground.SetFogColor(backgroundParameters.GetFogColor(element));
            // The texture has borderSize extra cells on each side; this lines its cells up with
            // the grid's, and pushes the layer back.
            gridBackground.transform.position = new Vector3(-(gridBackground.borderSize + Grid.HalfBlockSize.x), -(gridBackground.borderSize + Grid.HalfBlockSize.y), backgroundParameters.startZ + layer * backgroundParameters.distanceBetweenLayers);
        }
    }

    private void GenerateForeground()
    {
        GridForeground foreground = transform.Find("Foreground").GetComponent<GridForeground>();
        foreground.SetFogLayers(foregroundParameters.fogLayers);
        foreground.Generate(parameters, Grid.HalfBlockSize, foregroundParameters.borderThickness, element);
    }

    /// <summary>
    /// Initialize and Load make a new texture, so the map is given it after every build.
    /// </summary>
    private void StartGrid()
    {
        Map.Instance.SetMapImage(Grid.texture, traversableGrid != null ? traversableGrid.texture : null);
        Grid.StartSimulation();
    }
}
