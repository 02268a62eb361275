/*
 * Describes the 3x3 neighbourhood of blocks around a center cell so callers can ask about
 * surroundings without querying the scene. The nine slots are addressed through
 * BlockClusterPosition. An empty slot reads as Air, and world positions come from centerPosition
 * offset by one blockSize per step. The derived flags for water, ladders, platforms, edges,
 * corners and walls are built only from block types. Union merges another cluster's blocks into
 * slots that are empty or hold plants.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockCluster
{
    /// <summary>
    /// Step between neighbouring slots: x offsets columns and y offsets rows.
    /// </summary>
    private Vector2 blockSize;
    private Vector2 centerPosition;

    public Block topLeft;
    public Block top;
    public Block topRight;
    public Block left;
    public Block center;
    public Block right;
    public Block bottomLeft;
    public Block bottom;
    public Block bottomRight;

    public BlockCluster(Vector2 blockSize, Vector2 centerPosition)
    {
        this.blockSize = blockSize;
        this.centerPosition = centerPosition;
    }

    /// <summary>
    /// Any position outside the nine named cases is treated as Air.
    /// </summary>
    public BlockType GetBlockType(BlockClusterPosition position)
    {
        switch (position)
        {
            case BlockClusterPosition.TopLeft: return TopLeftBlockType;
            case BlockClusterPosition.Top: return TopBlockType;
            case BlockClusterPosition.TopRight: return TopRightBlockType;
            case BlockClusterPosition.Left: return LeftBlockType;
            case BlockClusterPosition.Center: return CenterBlockType;
            case BlockClusterPosition.Right: return RightBlockType;
            case BlockClusterPosition.BottomLeft: return BottomLeftBlockType;
            case BlockClusterPosition.Bottom: return BottomBlockType;
            case BlockClusterPosition.BottomRight: return BottomRightBlockType;
            default: return BlockType.Air;
        }
    }

    /// <summary>
    /// With center (10, 4) and blockSize (1, 1), TopLeft gives (9, 5) and Bottom gives (10, 3);
    /// unknown positions fall back to the center.
    /// </summary>
    public Vector2 GetBlockPosition(BlockClusterPosition position)
    {
        switch (position)
        {
            case BlockClusterPosition.TopLeft: return centerPosition + new Vector2(-blockSize.x, blockSize.y);
            case BlockClusterPosition.Top: return centerPosition + new Vector2(0, blockSize.y);
            case BlockClusterPosition.TopRight: return centerPosition + new Vector2(blockSize.x, blockSize.y);
            case BlockClusterPosition.Left: return centerPosition + new Vector2(-blockSize.x, 0);
            case BlockClusterPosition.Center: return centerPosition;
            case BlockClusterPosition.Right: return centerPosition + new Vector2(blockSize.x, 0);
            case BlockClusterPosition.BottomLeft: return centerPosition + new Vector2(-blockSize.x, -blockSize.y);
            case BlockClusterPosition.Bottom: return centerPosition + new Vector2(0, -blockSize.y);
            case BlockClusterPosition.BottomRight: return centerPosition + new Vector2(blockSize.x, -blockSize.y);
            default: return centerPosition;
        }
    }

    /// <summary>
    /// Returns null both for an empty slot and for an unknown position.
    /// </summary>
    public Block GetBlock(BlockClusterPosition position)
    {
        switch (position)
        {
            case BlockClusterPosition.TopLeft: return topLeft;
            case BlockClusterPosition.Top: return top;
            case BlockClusterPosition.TopRight: return topRight;
            case BlockClusterPosition.Left: return left;
            case BlockClusterPosition.Center: return center;
            case BlockClusterPosition.Right: return right;
            case BlockClusterPosition.BottomLeft: return bottomLeft;
            case BlockClusterPosition.Bottom: return bottom;
            case BlockClusterPosition.BottomRight: return bottomRight;
            default: return null;
        }
    }

    /// <summary>
    /// An unknown position leaves every slot unchanged.
    /// </summary>
    public void SetBlock(BlockClusterPosition position, Block block)
    {
        switch (position)
        {
            case BlockClusterPosition.TopLeft: topLeft = block; break;
            case BlockClusterPosition.Top: top = block; break;
            case BlockClusterPosition.TopRight: topRight = block; break;
            case BlockClusterPosition.Left: left = block; break;
            case BlockClusterPosition.Center: center = block; break;
            case BlockClusterPosition.Right: right = block; break;
            case BlockClusterPosition.BottomLeft: bottomLeft = block; break;
            case BlockClusterPosition.Bottom: bottom = block; break;
            case BlockClusterPosition.BottomRight: bottomRight = block; break;
        }
    }

    public BlockType TopLeftBlockType
    {
        get
        {
            return GetBlockType(topLeft);
        }
    }

    public BlockType TopBlockType
    {
        get
        {
            return GetBlockType(top);
        }
    }

    public BlockType TopRightBlockType
    {
        get
        {
            return GetBlockType(topRight);
        }
    }

    public BlockType LeftBlockType
    {
        get
        {
            return GetBlockType(left);
        }
    }

    public BlockType CenterBlockType
    {
        get
        {
            return GetBlockType(center);
        }
    }

    public BlockType RightBlockType
    {
        get
        {
            return GetBlockType(right);
        }
    }

    public BlockType BottomLeftBlockType
    {
        get
        {
            return GetBlockType(bottomLeft);
        }
    }

    public BlockType BottomBlockType
    {
        get
        {
            return GetBlockType(bottom);
        }
    }

    public BlockType BottomRightBlockType
    {
        get
        {
            return GetBlockType(bottomRight);
        }
    }

    /// <summary>
    /// Visits every BlockClusterPosition value, and empty slots add to the Air count.
    /// </summary>
    public int GetCount(BlockType blockType)
    {
        var count = 0;
        foreach (BlockClusterPosition position in Enum.GetValues(typeof(BlockClusterPosition)))
        {
            if (GetBlockType(position) == blockType)
            {
                count += 1;
            }
        }

        return count;
    }

    /// <summary>
    /// Compares one axis only, against the chosen slot's world position. A point on the same
    /// coordinate lies in no direction, and directions other than the four cardinal ones give
    /// false. With center x 10, a point at x 9.5 is Left, while a point at x 10 is neither Left nor
    /// Right.
    /// </summary>
    public bool PositionInDirection(Vector2 positon, Direction direction, BlockClusterPosition blockClusterPostion = BlockClusterPosition.Center)
    {
        switch (direction)
        {
            case Direction.Left: return positon.x < GetBlockPosition(blockClusterPostion).x;
            case Direction.Right: return positon.x > GetBlockPosition(blockClusterPostion).x;
            case Direction.Down: return positon.y < GetBlockPosition(blockClusterPostion).y;
            case Direction.Up: return positon.y > GetBlockPosition(blockClusterPostion).y;
            default: return false;
        }
    }

    /// <summary>
    /// Only the four orthogonal neighbours count; a solid diagonal alone is not enough.
    /// </summary>
    public bool CanPlaceCrust
    {
        get
        {
            return TopBlockType.IsSolid() || RightBlockType.IsSolid() || BottomBlockType.IsSolid() || LeftBlockType.IsSolid();
        }
    }

    public bool InWater
    {
        get
        {
            return CenterBlockType == BlockType.Water;
        }
    }

    /// <summary>
    /// True when the center is water and the tile above is neither solid nor water, which is the
    /// open top of a body of water.
    /// </summary>
    public bool AtWaterSurface
    {
        get
        {
            return InWater && !TopBlockType.CanSupportWater();
        }
    }

    public bool OverLadder
    {
        get
        {
            return CenterBlockType == BlockType.Ladder;
        }
    }

    /// <summary>
    /// The top and bottom checks look only one slot up or down, so a single ladder tile is both top
    /// and bottom.
    /// </summary>
    public bool AtLadderTop
    {
        get
        {
            return OverLadder && TopBlockType != BlockType.Ladder;
        }
    }

    public bool AtLadderBottom
    {
        get
        {
            return OverLadder && BottomBlockType != BlockType.Ladder;
        }
    }

    /// <summary>
    /// Platforms diagonally below also count, not just the one straight below.
    /// </summary>
    public bool AbovePlatform
    {
        get
        {
            return BottomLeftBlockType == BlockType.Platform || BottomBlockType == BlockType.Platform || BottomRightBlockType == BlockType.Platform;
        }
    }

    public bool BelowSolidBlock
    {
        get
        {
            return TopBlockType.IsSolid();
        }
    }

    /// <summary>
    /// Direction.None, or any value other than Left or Right, asks whether either side is an edge;
    /// BesideWall and BesideLadder follow the same pattern.
    /// </summary>
    public bool BesideEdge(Direction direction = Direction.None)
    {
        switch (direction)
        {
            case Direction.Left: return BesideEdgeLeft;
            case Direction.Right: return BesideEdgeRight;
            default: return BesideEdgeLeft || BesideEdgeRight;
        }
    }

    /// <summary>
    /// requireDirection makes Up, Down or None return false instead of falling back to either side.
    /// </summary>
    public bool BesideCorner(Direction direction = Direction.None, bool requireDirection = false)
    {
        switch (direction)
        {
            case Direction.Left: return BesideCornerLeft;
            case Direction.Right: return BesideCornerRight;
            default: return requireDirection ? false : BesideCornerLeft || BesideCornerRight;
        }
    }

    public bool BesideWall(Direction direction = Direction.None)
    {
        switch (direction)
        {
            case Direction.Left: return BesideWallLeft;
            case Direction.Right: return BesideWallRight;
            default: return BesideWallLeft || BesideWallRight;
        }
    }

    public bool BesideLadder(Direction direction = Direction.None)
    {
        switch (direction)
        {
            case Direction.Left: return BesideLadderLeft;
            case Direction.Right: return BesideLadderRight;
            default: return BesideLadderLeft || BesideLadderRight;
        }
    }

    /// <summary>
    /// Decides by this cluster's types and copies the other cluster's block even when that block is
    /// null. An Air or Plant slot here takes whatever the other cluster holds, and any other type
    /// is kept. If this center is empty and the other's center holds a Stone block, the result has
    /// a Stone center.
    /// </summary>
    public void Union(BlockCluster otherBlockCluster)
    {
        foreach (BlockClusterPosition position in System.Enum.GetValues(typeof(BlockClusterPosition)))
        {
            var blockType = GetBlockType(position);
            if (blockType.UnionOverwrite())
            {
                SetBlock(position, otherBlockCluster.GetBlock(position));
            }
        }
    }

    private bool BesideEdgeLeft
    {
        get
        {
            return BesideEdge(BottomLeftBlockType);
        }
    }

    private bool BesideEdgeRight
    {
        get
        {
            return BesideEdge(BottomRightBlockType);
        }
    }

    /// <summary>
    /// Needs walkable ground straight below (solid or platform) and a drop diagonally below on that
    /// side. With Stone below and Air bottom-left, the left side is an edge; with Platform
    /// bottom-left, it is not.
    /// </summary>
    private bool BesideEdge(BlockType bottomDiagonalBlockType)
    {
        if (BottomBlockType.IsSolid() || BottomBlockType == BlockType.Platform)
        {
            if (bottomDiagonalBlockType.IsNotSolid())
            {
                return bottomDiagonalBlockType != BlockType.Platform;
            }
        }
        return false;
    }

    /// <summary>
    /// A corner is a solid tile beside the center with a non-solid tile above it, seen from an
    /// empty column.
    /// </summary>
    private bool BesideCornerLeft
    {
        get
        {
            return LeftBlockType.IsSolid() && TopLeftBlockType.IsNotSolid() && InEmptyColumn;
        }
    }

    private bool BesideCornerRight
    {
        get
        {
            return RightBlockType.IsSolid() && TopRightBlockType.IsNotSolid() && InEmptyColumn;
        }
    }

    private bool BesideWallLeft
    {
        get
        {
            return LeftBlockType.IsSolid();
        }
    }

    private bool BesideWallRight
    {
        get
        {
            return RightBlockType.IsSolid();
        }
    }

    private bool BesideLadderLeft
    {
        get
        {
            return LeftBlockType == BlockType.Ladder;
        }
    }

    private bool BesideLadderRight
    {
        get
        {
            return RightBlockType == BlockType.Ladder;
        }
    }

    /// <summary>
    /// The top may be anything that isn't solid, but the center must be Air and the tile below must
    /// be Air or Water, so ground or a platform underneath rules out a corner.
    /// </summary>
    private bool InEmptyColumn
    {
        get
        {
            return TopBlockType.IsNotSolid() && CenterBlockType == BlockType.Air && (BottomBlockType == BlockType.Air || BottomBlockType == BlockType.Water);
        }
    }

    /// <summary>
    /// A null block reads as Air; this is how empty slots enter every other check.
    /// </summary>
    private BlockType GetBlockType(Block block)
    {
        return block == null ? BlockType.Air : block.blockType;
    }
}
