/*
 * Holds a grid of Block objects cloned from prefabs and finds walkable routes through it with A*.
 * Generate fills every cell with a copy of the blockType prefab. GetBlockType reads a cell back
 * and treats an empty cell as Air. IsPathableCellIndex accepts only Air or Water cells inside the
 * grid. GetPath searches over those cells using step costs scaled by pathScalar and the
 * GetManhattanDistance heuristic, and ConstructPath turns the final node's parent chain into world
 * positions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BlockGrid : Grid2<Block>
{
    /// <summary>
    /// Cost of one straight step. A diagonal step costs 14, and the heuristic is scaled by the same
    /// factor.
    /// </summary>
    private const int pathScalar = 10;

    public BlockType blockType;
    /// <summary>
    /// Prefabs searched by InstantiateBlock; the first one whose blockType matches is cloned.
    /// </summary>
    public Block[] blocks;

    /// <summary>
    /// Once this many nodes are closed, GetPath stops and returns the route to the node it would
    /// expand next, giving a partial path.
    /// </summary>
    public int maxPathSearchSize;

    private void Start()
    {
        Initialize();
    }

    protected override void Destroy(Block block)
    {
        // Destroys the block's whole GameObject rather than only the Block component.
        Destroy(block.gameObject);
    }

    protected override void Generate()
    {
        for (int column = 0; column < Columns; column++)
        {
            for (int row = 0; row < Rows; row++)
            {
                SetCell(column, row, InstantiateBlock(column, row, blockType));
            }
        }
    }

    protected override Block GetInvalidCell()
    {
        return null;
    }

    protected override bool IsEmptyCell(Block block)
    {
        return block == null;
    }

    protected override bool IsInvalidCell(Block block)
    {
        // GetBlockType calls this only after IsEmptyCell has ruled out null.
        return block.blockType == BlockType.Invalid;
    }

    protected override bool IsPathableCellIndex(int column, int row)
    {
        return IsValidCellIndex(column, row) && (GetBlockType(column, row) == BlockType.Air || GetBlockType(column, row) == BlockType.Water);
    }

    public BlockType GetBlockType(int column, int row)
    {
        Block block = GetCell(column, row);
        // A null cell, for example one where InstantiateBlock found no prefab, reads as Air and is
        // therefore pathable.
        if (IsEmptyCell(block))
        {
            return BlockType.Air;
        }
        else if (IsInvalidCell(block))
        {
            return BlockType.Invalid;
        }
        return GetCell(column, row).blockType;
    }

    public Block InstantiateBlock(int column, int row, BlockType blockType)
    {
        foreach (Block block in blocks)
        {
            if (block.blockType == blockType)
            {
                // Places the copy at the cell's column and row scaled by CellSize and parents it
                // to this grid, then stretches it to fill the cell.
                Block spawned = Instantiate(block, new Vector3(column * CellSize.x, row * CellSize.y), Quaternion.identity, transform);
                spawned.transform.localScale = new Vector3(CellSize.x, CellSize.y, 1);
                return spawned;
            }
        }
        // No prefab has this type, and the null stored in the cell is later treated as empty Air.
        return null;
    }

    public List<Vector2> GetPath(Vector2 start, Vector2 end)
    {
        CellIndex startIndex = GetCellIndex(start);
        CellIndex endIndex = GetCellIndex(end);

        // If either end sits on a cell that is not pathable or is outside the grid, no search is
        // made and an empty list is returned.
        if (!IsPathableCellIndex(startIndex.column, startIndex.row) || !IsPathableCellIndex(endIndex.column, endIndex.row))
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
            // Takes the open node that Min ranks lowest, which depends on PathNode's own
            // comparison. The == checks here and Contains, Find and Remove below likewise rely on
            // PathNode's equality.
            PathNode currentNode = openList.Min();
            // Reaching the end cell or the search cap both return the chain built so far. With a
            // cap of 0 the start node is returned at once and the path is empty.
            if (currentNode == endNode || closedList.Count >= maxPathSearchSize)
            {
                return ConstructPath(currentNode);
            }
            openList.Remove(currentNode);
            closedList.Add(currentNode);
            for (int column = currentNode.blockIndex.column - 1; column <= currentNode.blockIndex.column + 1; column++)
            {
                for (int row = currentNode.blockIndex.row - 1; row <= currentNode.blockIndex.row + 1; row++)
                {
                    // Visits the eight neighbours of the current cell, skipping the cell itself.
                    if (column != currentNode.blockIndex.column || row != currentNode.blockIndex.row)
                    {
                        if (IsPathableCellIndex(column, row))
                        {
                            CellIndex nextIndex = new CellIndex(column, row);
                            // Straight steps add 10 and diagonal steps add 14, so going from g 20
                            // to a diagonal neighbour gives 34.
                            int nextG = column == currentNode.blockIndex.column || row == currentNode.blockIndex.row ? currentNode.g + pathScalar : currentNode.g + 14;
                            // From (3,1) to (5,4) this gives (2 + 3) × 10 = 50.
                            int nextH = GetManhattanDistance(nextIndex, endIndex);
                            PathNode neighbor = new PathNode(nextIndex, currentNode, nextG, nextH);
                            if (!closedList.Contains(neighbor))
                            {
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
                }
            }
        }

        // The open list ran out without reaching the end or the cap, so no route exists.
        return new List<Vector2>();
    }

    private int GetManhattanDistance(CellIndex start, CellIndex end)
    {
        return (Mathf.Abs(start.column - end.column) + Mathf.Abs(start.row - end.row)) * pathScalar;
    }

    private List<Vector2> ConstructPath(PathNode endNode)
    {
        List<Vector2> path = new List<Vector2>();
        // Walks parents back toward the start. The start node has no parent and is left out, so
        // the path begins at the first step.
        for (PathNode currentNode = endNode; currentNode.parent != null; currentNode = currentNode.parent)
        {
            path.Add(GetCellPosition(currentNode.blockIndex.column, currentNode.blockIndex.row));
        }
        // Nodes were collected end-first, so reversing puts the list in travel order.
        path.Reverse();
        return path;
    }
}
