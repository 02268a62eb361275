/*
 * Keeps a column-by-row array of block GameObjects, mirrors each cell's type into a map texture
 * with one pixel per cell, and answers position, neighbor and path queries over that array. Every
 * change funnels through SetBlockType(column, row, ...), which swaps the block instance and writes
 * the map pixel. Once StartSimulation has set the simulate flag, it also re-checks the changed
 * cell and its four side neighbors. That check lets plants break without ground, gems drop off
 * lost supports, and water flow down and sideways with falling levels. Those changes call
 * SetBlockType again, so effects cascade. Initialize or Load must run first, since both build the
 * array and texture and clear the simulate flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class Grid : MonoBehaviour
{
    /// <summary>
    /// Only columns and rows are read here; Load overwrites them before Initialize sizes the array
    /// and texture from them.
    /// </summary>
    public GridParameters parameters;
	/// <summary>
	/// World size of one cell; Initialize derives HalfBlockSize and gridSize from it, and every
	/// index and position conversion scales by it.
	/// </summary>
	public Vector2 blockSize;
	public Vector2 HalfBlockSize { get; private set; }
	private Vector2 gridSize;
	/// <summary>
	/// Type that Initialize fills every cell with; Load then overwrites each cell from the save.
	/// </summary>
	public BlockType blockType;
    /// <summary>
    /// Prefabs searched by type in GetBlockObject; the matching one is cloned into a cell.
    /// </summary>
    public Block[] blockObjects;
    public MaterialBlockSprites mineralBlockSprites;
    public PlantBlockSprites plantBlockSprites;
    public GemBlockSprites gemBlockSprites;
    public ElementGameObject[] plantBlockImpactEffects;
    public ElementGameObject[] gemBlockDestroyEffects;
	/// <summary>
	/// Indexed [column, row] with row 0 at the bottom; a null entry is an empty (Air) cell.
	/// </summary>
	public Block[,] blocks;
    /// <summary>
    /// Caps how many nodes GetPath may close before it stops and returns the path to the node it
    /// picked at that point.
    /// </summary>
    public int maxPathSearchSize;

    /// <summary>
    /// Set by StartSimulation and cleared by Initialize; while false, SetBlockType leaves the cells
    /// around an edit untouched. SpreadWater clears it briefly.
    /// </summary>
    private bool simulate;
    /// <summary>
    /// Cost of one straight step in GetPath; diagonal steps cost 14, about 10 times the square root
    /// of two, so all costs stay integers.
    /// </summary>
    private const int pathScalar = 10;
    /// <summary>
    /// Cells around one cell; it is the order-1 ceiling for GetBlockNeighborCount, and a non-water
    /// block with this many filled neighbors loses its collider.
    /// </summary>
    private const int maxBlockNeighbors = 8;
    public const int maxColumns = 256;
    public const int maxRows = 256;
    public const BlockType emptyBlockType = BlockType.Air;
    public Texture2D texture;
    /// <summary>
    /// Set by each SetPixel write so that Update uploads the texture once per frame rather than
    /// once per changed cell.
    /// </summary>
    private bool textureUpdated;
    
	void Update()
	{
        // Many cells can change in one frame, for example from a radius fill or a water cascade;
        // Apply, which uploads the pixels to the GPU, then runs once for all of them.
        if (textureUpdated)
        {
            textureUpdated = false;
            texture.Apply();
        }
	}

    public GridSaveData Save()
    {
        return new GridSaveData(this);
    }

    /// <summary>
    /// Initialize first fills every cell with blockType and clears simulate, so the per-cell writes
    /// below trigger no simulation; StartSimulation must be called afterward to resume it.
    /// </summary>
    public void Load(GridSaveData gridSave)
    {
        parameters.columns = gridSave.parameters.columns;
        parameters.rows = gridSave.parameters.rows;
        Initialize();
        for (int column = 0; column < parameters.columns; column++)
        {
            for (int row = 0; row < parameters.rows; row++)
            {
                SetBlockType(column, row, gridSave.blockTypes[column, row]);
            }
        }
    }

    // Initialization
	
    public void Initialize()
    {
        // Clear destroys every existing block GameObject first, so reinitializing leaves no
        // orphaned blocks in the scene.
        Clear();
        // Reset so the fill below runs without neighbor simulation reacting to rows that are only
        // partly built.
        simulate = false;
        HalfBlockSize = blockSize / 2;
        gridSize = new Vector2(parameters.columns * blockSize.x, parameters.rows * blockSize.y);
        blocks = new Block[parameters.columns, parameters.rows];
        // Each texture replaced here and in Clear is destroyed, so reloading frees the old one.
        Destroy(texture);
        // One pixel per cell; point filtering keeps each cell a hard-edged square when the map is
        // drawn at a larger size.
        texture = new Texture2D(parameters.columns, parameters.rows)
        {
            filterMode = FilterMode.Point,
        };
        for (int column = 0; column < parameters.columns; column++)
        {
            for (int row = 0; row < parameters.rows; row++)
            {
                SetBlockType(column, row, blockType);
            }
        }
    }

	/// <summary>
	/// Leaves a 0 by 0 array and texture; Initialize rebuilds both at full size.
	/// </summary>
	public void Clear()
    {
        if (blocks != null)
        {
            foreach (Block block in blocks)
            {
                if (block != null)
                {
                    Destroy(block.gameObject);
                }
            }
        }
        blocks = new Block[0, 0];
        Destroy(texture);
        texture = new Texture2D(0, 0);
    }
	
    // Getting blocks
    
    private Block GetBlockObject(BlockType blockType)
    {
        // Linear search; the first prefab with a matching type wins, and null means no prefab is
        // listed for that type.
        foreach (Block block in blockObjects)
        {
            if (block.blockType == blockType)
            {
                return block;
            }
        }
        return null;
    }

    public Block GetBlock(int column, int row)
    {
        // Off-grid indexes give null, the same as an empty cell, so neighbor lookups at the edges
        // need no separate check.
        if (ValidBlockIndex(column, row))
        {
            return blocks[column, row];
        }
        else
        {
            return null;
        }
    }

    public BlockType GetBlockType(int column, int row)
    {
        Block block = GetBlock(column, row);
        // Both off-grid and empty cells read as Air, so a plant on row 0 sees Air below it and is
        // destroyed by simulation.
        return block != null ? block.blockType : emptyBlockType;
    }

    public BlockType GetBlockType(Vector2 position)
    {
        GridIndex blockIndex = GetBlockIndex(position);
        return GetBlockType(blockIndex.column, blockIndex.row);
    }

    // Setting blocks
    
    public void SetBlockType(Vector2 position, BlockType blockType)
    {
        GridIndex blockIndex = GetBlockIndex(position);
        SetBlockType(blockIndex.column, blockIndex.row, blockType);
    }

    public void SetBlockType(Vector2 position, float radius, BlockType blockType, params BlockType[] ignoredBlockTypes)
    {
        // Despite the name this is the full radius on each axis; doubling it gives the size of the
        // box.
        Vector2 halfRadius = new Vector2(radius, radius);
        Vector2 startPosition = position - halfRadius;
        // The box is 2*radius wide; with position (10,10) and radius 2 it runs from (8,8) to
        // (12,12), and the distance test trims it to the circle.
        GridIndices blockIndices = GetBlockIndices(startPosition, halfRadius * 2);
        for (int column = blockIndices.startIndex.column; column <= blockIndices.endIndex.column; column++)
        {
            for (int row = blockIndices.startIndex.row; row <= blockIndices.endIndex.row; row++)
            {
                // Cells of an ignored type keep their blocks. Distance is measured from position
                // to each cell's center, so a cell is set only if its center lies within radius.
                if (ValidBlockIndex(column, row) &&
                    !ignoredBlockTypes.Contains(GetBlockType(column, row)) &&
                    Vector2.Distance(position, GetBlockPosition(column, row)) <= radius)
                {
                    SetBlockType(column, row, blockType);
                }
            }
        }
    }

    /// <summary>
    /// Central write for a cell; every other setter ends here. Off-grid indexes are ignored without
    /// error.
    /// </summary>
    public void SetBlockType(int column, int row, BlockType blockType)
    {
        if (ValidBlockIndex(column, row))
        {
            // The old block is destroyed before anything is placed, so setting Air just empties
            // the cell.
            if (blocks[column, row] != null)
            {
                Destroy(blocks[column, row].gameObject);
                blocks[column, row] = null;
            }
            if (blockType != emptyBlockType)
            {
                // The clone is parented to this grid and placed at the cell center.
                blocks[column, row] = Instantiate(GetBlockObject(blockType), GetBlockPosition(column, row), Quaternion.identity, transform);
                // Lets a block empty its own cell: OnBlockDestroyed maps the position the block
                // reports back to an index and sets Air there.
                blocks[column, row].onDestroy += OnBlockDestroyed;
                blocks[column, row].SetSize(blockSize);
            }
            if(simulate)
            {
                // StartCoroutine runs a coroutine up to its first yield at once, so the neighbor
                // checks finish before this method returns and may already have changed this cell.
                StartCoroutine(SimulateNeighbors(column, row));
            }
            // This also runs for Air, so the map shows emptied cells.
            texture.SetPixel(column, row, blockType.ToMapColor());
            textureUpdated = true;
        }
	}

    public void SetMineralBlock(Vector2 position, Rarity rarity)
    {
        GridIndex blockIndex = GetBlockIndex(position);
        SetMineralBlock(blockIndex.column, blockIndex.row, rarity);
    }

    public void SetPlantBlock(Vector2 position, Rarity rarity, Element element)
    {
        GridIndex blockIndex = GetBlockIndex(position);
        SetPlantBlock(blockIndex.column, blockIndex.row, rarity, element);
    }

    public void SetGemBlock(Vector2 position, Element element)
    {
        GridIndex blockIndex = GetBlockIndex(position);
        SetGemBlock(blockIndex.column, blockIndex.row, element);
    }

    public void SetMineralBlock(int column, int row, Rarity rarity)
    {
        SetBlockType(column, row, BlockType.Mineral);
        // The cast needs the block cloned for Mineral to be a MineralBlock.
        MineralBlock mineralBlock = (MineralBlock)GetBlock(column, row);
        mineralBlock.SetType(rarity, mineralBlockSprites.GetSprite(rarity));
    }

    public void SetPlantBlock(int column, int row, Rarity rarity, Element element)
    {
        SetBlockType(column, row, BlockType.Plant);
        PlantBlock plantBlock = (PlantBlock)GetBlock(column, row);
        // Simulation may already have broken the new plant (no ground below), leaving the cell
        // empty; a gem with nothing to attach to below does the same.
        if (plantBlock == null)
        {
            return;
        }
        // A final-boss element is swapped for another before the sprite and effect are picked, so
        // both match the element the block ends up with.
        element = GetBlockElement(element);
        plantBlock.SetType(rarity, element, plantBlockSprites.GetSprite(rarity, element), GetElementEffect(plantBlockImpactEffects, element));
    }

    public void SetGemBlock(int column, int row, Element element)
    {
        SetBlockType(column, row, BlockType.Gem);
        GemBlock gemBlock = (GemBlock)GetBlock(column, row);
        if (gemBlock == null)
        {
            return;
        }
        element = GetBlockElement(element);
        gemBlock.SetType(element, gemBlockSprites.GetSprite(element), GetElementEffect(gemBlockDestroyEffects, element));
    }

    /// <summary>
    /// Counts filled cells among the 8 around (column, row). Order 2 and above recurse: each of the
    /// 8 neighbors counts its own 8 at order minus one, so cells are counted once per route and the
    /// center cell is counted among its neighbors' neighbors. With favorBorder, off-grid cells
    /// count as filled at the order-1 level.
    /// </summary>
    public int GetBlockNeighborCount(int column, int row, int order = 1, bool favorBorder = false)
    {
        int neighborCount = 0;
        for (int neighborColumn = column - 1; neighborColumn <= column + 1; neighborColumn++)
        {
            for (int neighborRow = row - 1; neighborRow <= row + 1; neighborRow++)
            {
                if (neighborColumn == column && neighborRow == row)
                {
                    continue;
                }
                else if (order == 1)
                {
                    if (ValidBlockIndex(neighborColumn, neighborRow))
                    {
                        if (GetBlockType(neighborColumn, neighborRow) != emptyBlockType)
                        {
                            neighborCount++;
                        }
                    }
                    else if (favorBorder)
                    {
                        neighborCount++;
                    }
                }
                else if (order > 1)
                {
                    neighborCount += GetBlockNeighborCount(neighborColumn, neighborRow, order - 1, favorBorder);
                }
            }
        }
        return neighborCount;
    }

    public float GetBlockNeighborWeight(int column, int row, int order = 1, bool favorBorder = false)
    {
        // Divides by the largest possible count, 8 to the power of order. Example: 4 filled
        // neighbors at order 1 give 4/8 = 0.5, and a fully enclosed interior cell at order 2 gives
        // 64/64 = 1.
        return (float)GetBlockNeighborCount(column, row, order, favorBorder) / Mathf.Pow(maxBlockNeighbors, order);
    }

    public BlockCluster GetBlockCluster(Vector2 position)
    {
        GridIndex blockIndex = GetBlockIndex(position);
        return GetBlockCluster(blockIndex.column, blockIndex.row);
    }

    public BlockCluster GetBlockCluster(int column, int row)
    {
        // Row + 1 is the top because rows grow upward; off-grid entries come back null through
        // GetBlock.
        return new BlockCluster(blockSize, GetBlockPosition(column, row))
        {
            topLeft = GetBlock(column - 1, row + 1),
            top = GetBlock(column, row + 1),
            topRight = GetBlock(column + 1, row + 1),
            left = GetBlock(column - 1, row),
            center = GetBlock(column, row),
            right = GetBlock(column + 1, row),
            bottomLeft = GetBlock(column - 1, row - 1),
            bottom = GetBlock(column, row - 1),
            bottomRight = GetBlock(column + 1, row - 1),
        };
    }

    // Pathing

    private bool ValidBlockIndex(int column, int row)
    {
        return (column >= 0) && (row >= 0) && (column < parameters.columns) && (row < parameters.rows);
    }

    private bool ValidBlockIndex(GridIndex blockIndex)
    {
        return ValidBlockIndex(blockIndex.column, blockIndex.row);
    }

    /// <summary>
    /// Pathable means on the grid and of a type whose IsNotSolid is true; off-grid cells are never
    /// pathable.
    /// </summary>
    private bool ValidPathableBlockIndex(int column, int row)
    {
        return ValidBlockIndex(column, row) && GetBlockType(column, row).IsNotSolid();
    }

    private bool ValidPathableBlockIndex(GridIndex blockIndex)
    {
        return ValidPathableBlockIndex(blockIndex.column, blockIndex.row);
    }

    private bool ValidNonEmptyBlockIndex(int column, int row)
    {
        return ValidBlockIndex(column, row) && blocks[column, row] != null;
    }

    /// <summary>
    /// A* search over the 8-connected grid. It returns cell-center positions from the first step
    /// after the start through the goal, leaving out the start cell. It returns an empty list if
    /// either end is off-grid or solid, or if every reachable cell is explored without reaching the
    /// goal.
    /// </summary>
    public List<Vector2> GetPath(Vector2 start, Vector2 end)
    {
        GridIndex startIndex = GetBlockIndex(start);
        GridIndex endIndex = GetBlockIndex(end);
        
        if (!ValidPathableBlockIndex(startIndex) || !ValidPathableBlockIndex(endIndex))
        {
            return new List<Vector2>();
        }

        PathNode startNode = new PathNode(startIndex, null, 0, 0);
        PathNode endNode = new PathNode(endIndex, null, 0, 0);

        List<PathNode> openList = new List<PathNode>();
        List<PathNode> closedList = new List<PathNode>();

        openList.Add(startNode);
        
        while (openList.Count > 0)
        {
            // Min picks the next node by PathNode's ordering, scanning the whole open list on each
            // step.
            PathNode selectedNode = openList.Min();
            // endNode holds only the goal index and is compared through PathNode's == operator.
            // When the cap is hit, the path leads to the node just picked, which may not be the
            // goal, so callers can receive a partial route.
            if (selectedNode == endNode || closedList.Count >= maxPathSearchSize)
            {
                return ConstructPath(selectedNode);
            }

            openList.Remove(selectedNode);
            closedList.Add(selectedNode);
            
            for (int column = selectedNode.blockIndex.column - 1; column <= selectedNode.blockIndex.column + 1; column++)
            {
                for (int row = selectedNode.blockIndex.row - 1; row <= selectedNode.blockIndex.row + 1; row++)
                {
                    if (column == selectedNode.blockIndex.column && row == selectedNode.blockIndex.row)
                    {
                        continue;
                    }
                    
                    if (!ValidPathableBlockIndex(column, row))
                    {
                        continue;
                    }

                    GridIndex blockIndex = new GridIndex(column, row);
                    // Example: from (3,3), moving to (4,3) costs 10 and moving to (4,4) costs 14.
                    int distanceScalar = (column == selectedNode.blockIndex.column || row == selectedNode.blockIndex.row) ? pathScalar : 14;
                    int distanceToStart = selectedNode.g + distanceScalar;
                    // Estimate of the remaining cost: from (0,0) to (2,3) it is (2+3)*10 = 50.
                    int distanceToEnd = GetManhattanDistance(blockIndex, endIndex);
                    PathNode neighbor = new PathNode(blockIndex, selectedNode, distanceToStart, distanceToEnd);
                    
                    // Contains, Find and Remove match the newly built neighbor against stored
                    // nodes through PathNode's equality.
                    if (closedList.Contains(neighbor))
                    {
                        continue;
                    }

                    if (!openList.Contains(neighbor))
                    {
                        openList.Add(neighbor);
                    }
                    else if (neighbor.g < openList.Find(n => n == neighbor).g)
                    {
                        openList.Remove(neighbor);
                        openList.Add(neighbor);
                    }
                }
            }
        }
        return new List<Vector2>();
    }

    private int GetManhattanDistance(GridIndex start, GridIndex end)
    {
        return (Mathf.Abs(start.column - end.column) + Mathf.Abs(start.row - end.row)) * pathScalar;
    }

    private List<Vector2> ConstructPath(PathNode endNode)
    {
        List<Vector2> path = new List<Vector2>();
        PathNode node = endNode;
        // Stops at the node with no parent, which is the start, so the start position is never
        // added.
        while (node.parent != null)
        {
            path.Add(GetBlockPosition(node.blockIndex));
            node = node.parent;
        }
        path.Reverse();
        return path;
    }

    // Filtering

    private GridIndex GetBlockIndex(Vector2 position)
    {
        // Cells are centered on their positions, so half a cell is added before truncating.
        // Example: blockSize (1,1) and position (2.4, 3.6) give (2.9, 4.1), which is cell (2, 4).
        return new GridIndex((int)((position.x + HalfBlockSize.x) / blockSize.x), (int)((position.y + HalfBlockSize.y) / blockSize.y));
    }

    private GridIndices GetBlockIndices(Vector2 position, Vector2 size)
    {
        // Both corners become indexes; callers loop from startIndex to endIndex inclusive.
        return new GridIndices(GetBlockIndex(position), GetBlockIndex(position + size));
    }

    public Vector2 GetBlockPosition(GridIndex blockIndex)
    {
        return GetBlockPosition(blockIndex.column, blockIndex.row);
    }

    public Vector2 GetBlockPosition(int column, int row)
    {
        return new Vector2(column * blockSize.x, row * blockSize.y);
    }

    private GridIndex GetRandomBlockIndex()
    {
        int column = (int)(Random.value * (parameters.columns - 1));
        int row = (int)(Random.value * (parameters.rows - 1));
        return new GridIndex(column, row);
    }

    public Vector2 GetRandomBlockPosition()
    {
        return GetBlockPosition(GetRandomBlockIndex());
    }

    public List<Vector3> GetBlockPositions(BlockType[] blockTypes)
    {
        return GetBlockPositions(blockTypes, new GridIndex(0, 0), new GridIndex(parameters.columns, parameters.rows));
    }

    /// <summary>
    /// Both bounds are inclusive and each cell is range-checked, so the whole-grid overload can
    /// pass columns and rows as the end. Each position converts to a Vector3 with z set to 0.
    /// </summary>
    public List<Vector3> GetBlockPositions(BlockType[] blockTypes, GridIndex start, GridIndex end)
    {
        List<Vector3> blockPositions = new List<Vector3>();
        for (int column = start.column; column <= end.column; column++)
        {
            for (int row = start.row; row <= end.row; row++)
            {
                if (ValidBlockIndex(column, row) && blockTypes.Contains(GetBlockType(column, row)))
                {
                    blockPositions.Add(GetBlockPosition(column, row));
                }
            }
        }
        return blockPositions;
    }

    /// <summary>
    /// Maps a world position to a fraction of the grid, running from -0.5 at the lower-left edge to
    /// 0.5 at the upper-right. Example: 10 columns of size 1 give a gridSize.x of 10, and x = 4.5
    /// maps to (4.5+0.5)/10 - 0.5 = 0, the center.
    /// </summary>
    private Vector2 GetRelativePosition(Vector2 position, float offset = -0.5f)
    {
        return new Vector2((position.x + HalfBlockSize.x) / (gridSize.x) + offset, (position.y + HalfBlockSize.y) / gridSize.y + offset);
    }

    public GridMapPosition GetMapPosition(Vector2 position)
    {
        return new GridMapPosition() 
        {
            gridIndex = GetBlockIndex(position),
            relativePosition = GetRelativePosition(position),
        };
    }

    // Block events

    private void OnBlockDestroyed(Vector2 blockPosition)
    {
        GridIndex blockIndex = GetBlockIndex(blockPosition);
        SetBlockType(blockIndex.column, blockIndex.row, emptyBlockType);
    }

    // Simulation

    private IEnumerator SimulateNeighbors(int column, int row)
    {
        // The changed cell and its four side neighbors are checked; diagonal neighbors are not.
        SimulateBlock(column, row);
        SimulateBlock(column, row + 1);
        SimulateBlock(column, row - 1);
        SimulateBlock(column - 1, row);
        SimulateBlock(column + 1, row);
        yield return null;
    }

    private IEnumerator SimulateAll()
    {
        // Called once from StartSimulation; after that, changes are rechecked cell by cell through
        // SetBlockType.
        for (int column = 0; column < parameters.columns; column++)
        {
            for (int row = 0; row < parameters.rows; row++)
            {
                SimulateBlock(column, row);
            }
        }
        yield return null;
    }

    private void SimulateBlock(int column, int row)
    {
        Block block = GetBlock(column, row);
        if (block == null)
        {
            return;
        }
        // A plant needs a non-empty cell directly below it.
        if (block.blockType == BlockType.Plant)
        {
            BlockType bottomBlockType = GetBlockType(column, row - 1);
            if (bottomBlockType == emptyBlockType)
            {
                block.Destroy();
                return;
            }
        }
        else if (block.blockType == BlockType.Gem)
        {
            GemBlock gemBlock = (GemBlock)block;
            // An unattached gem takes the first direction, in enum order, whose adjacent cell is
            // solid and turns to face it; if there is none, it is destroyed.
            if (gemBlock.direction == Direction.None)
            {
                foreach (Direction direction in System.Enum.GetValues(typeof(Direction)))
                {
                    if (direction != Direction.None)
                    {
                        GridIndex adjacentGridIndex = GetAdjacentGridIndex(column, row, direction);
                        if (GetBlockType(adjacentGridIndex.column, adjacentGridIndex.row).IsSolid())
                        {
                            gemBlock.SetRotation(direction);
                            return;
                        }
                    }
                }
                block.Destroy();
            }
            else
            {
                // An attached gem checks only the cell it faces and breaks once that cell stops
                // being solid.
                GridIndex adjacentGridIndex = GetAdjacentGridIndex(column, row, gemBlock.direction);
                if (!GetBlockType(adjacentGridIndex.column, adjacentGridIndex.row).IsSolid())
                {
                    block.Destroy();
                }
            }
        }
        else if (block.blockType == BlockType.Water)
        {
            WaterBlock water = (WaterBlock)block;
            BlockType bottomBlockType = GetBlockType(column, row - 1);
            // With Air below, the water falls by filling that cell, and this block stays as well.
            if (bottomBlockType == emptyBlockType)
            {
                SetBlockType(column, row - 1, BlockType.Water);
            }
            else if (bottomBlockType.IsSolid())
            {
                // On solid ground, water spreads sideways only while its level is above 0, and
                // each side cell gets one level less.
                if (water.CurrentLevel > 0)
                {
                    SpreadWater(column - 1, row, water.CurrentLevel);
                    SpreadWater(column + 1, row, water.CurrentLevel);
                }
            }
            else if (bottomBlockType == BlockType.Water)
            {
                // Water resting on water passes its level plus one downward, so the cell below is
                // raised to this block's level if it is lower. Example: level 2 over level 0 calls
                // SpreadWater with 3, and since 0 < 3 - 1, the lower block becomes level 2.
                SpreadWater(column, row - 1, water.CurrentLevel + 1);
            }
        }
        else
        {
            // Any other block keeps its collider only while at least one of its 8 neighbor cells
            // is empty; off-grid cells count as empty here because favorBorder is off.
            block.SetBoxCollider2DEnabled(GetBlockNeighborCount(column, row) < maxBlockNeighbors);
        }
    }

    private GridIndex GetAdjacentGridIndex(int column, int row, Direction direction)
    {
        // Steps one cell against direction.Value() on the axis of the direction; the sign comes
        // from Value.
        return new GridIndex(column - (direction.IsHorizontal() ? direction.Value() : 0), row - (direction.IsVertical() ? direction.Value() : 0));
    }

    /// <summary>
    /// Gives (column, row) the level currentWaterLevel - 1, either by filling Air or by raising
    /// lower water. Example: a level 3 block on solid ground gives its side cells level 2 unless
    /// they already hold 2 or more. Each step lowers the level by one, and spreading stops at level
    /// 0, which ends the recursion.
    /// </summary>
    private void SpreadWater(int column, int row, int currentWaterLevel)
    {
        BlockType side = GetBlockType(column, row);
        if (side == emptyBlockType)
        {
            // Simulation is held back until the level is set, so the new block spreads at its
            // own level rather than at full level.
            simulate = false;
            SetBlockType(column, row, BlockType.Water);
            simulate = true;
            WaterBlock water = (WaterBlock)GetBlock(column, row);
            water.SetLevel(currentWaterLevel - 1);
            StartCoroutine(SimulateNeighbors(column, row));
        }
        else if (side == BlockType.Water)
        {
            WaterBlock water = (WaterBlock)GetBlock(column, row);
            if (water.CurrentLevel < currentWaterLevel - 1)
            {
                // The lower water block is replaced by a fresh water block, which is then given
                // the new level.
                simulate = false;
                SetBlockType(column, row, BlockType.Water);
                simulate = true;
                water = (WaterBlock)GetBlock(column, row);
                water.SetLevel(currentWaterLevel - 1);
                StartCoroutine(SimulateNeighbors(column, row));
            }
        }
    }

    public void StartSimulation()
    {
        // The flag is set first so that changes made during the full sweep also simulate their
        // neighbors.
        simulate = true;
        StartCoroutine(SimulateAll());
    }

    private Element GetBlockElement(Element element)
    {
        // A final-boss element is replaced by EnumHelper.RandomValue, called with a list holding
        // Void and with 5; any other element passes through unchanged.
        return element.IsFinalBoss() ? EnumHelper.RandomValue<Element>(new List<Element>() { Element.Void }, 5) : element;
    }

    private GameObject GetElementEffect(ElementGameObject[] elementGameObjects, Element element)
    {
        // The first match wins; null if the array lists no effect for the element.
        foreach (ElementGameObject elementGameObject in elementGameObjects)
        {
            if (elementGameObject.element == element)
            {
                return elementGameObject.gameObject;
            }
        }
        return null;
    }
}
