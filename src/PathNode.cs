/*
 * A search node for grid pathfinding. It holds a block index, the parent it was reached from, and
 * the costs g and h, with f set once as g + h. Nodes are ordered by f, but two nodes are equal
 * when their block indices match, so two routes to the same block count as the same node.
 */
using System;

using UnityEngine;

public class PathNode
    : IComparable<PathNode>
{
    public GridIndex blockIndex;
    public PathNode parent;
    public int g;
    public int h;
    /// <summary>
    /// f is computed only in the constructor, so later writes to g or h do not change it or the
    /// ordering.
    /// </summary>
    private int f;

    public PathNode(GridIndex blockIndex, PathNode parent = null, int g = 0, int h = 0)
    {
        this.blockIndex = blockIndex;
        this.parent = parent;
        this.g = g;
        this.h = h;
        f = g + h;
    }

    public PathNode(CellIndex cellIndex, PathNode parent = null, int g = 0, int h = 0)
        : this(new GridIndex(cellIndex.column, cellIndex.row), parent, g, h)
    {
        
    }

    /// <summary>
    /// The &lt; and &gt; operators return a node rather than a bool: the one with the lower or
    /// higher f. On a tie, both return p2.
    /// </summary>
    public static PathNode operator <(PathNode p1, PathNode p2)
    {
        if (p1.f >= p2.f)
        {
            return p2;
        }

        return p1;
    }

    public static PathNode operator >(PathNode p1, PathNode p2)
    {
        if (p1.f <= p2.f)
        {
            return p2;
        }

        return p1;
    }

    public static bool operator ==(PathNode p1, PathNode p2)
    {
        if (ReferenceEquals(p1, p2))
        {
            return true;
        }
        if (((object)p1 == null) || ((object)p2 == null))
        {
            return false;
        }
        return p1.blockIndex.column == p2.blockIndex.column && p1.blockIndex.row == p2.blockIndex.row;
    }

    public static bool operator !=(PathNode p1, PathNode p2)
    {
        return !(p1 == p2);
    }

    public override bool Equals(System.Object obj)
    {
        if (obj == null)
        {
            return false;
        }

        PathNode p = obj as PathNode;
        if ((object)p == null)
        {
            return false;
        }

        return p.blockIndex.column == this.blockIndex.column && p.blockIndex.row == this.blockIndex.row;
    }

    public override int GetHashCode()
    {
        // Equal nodes get equal hashes, but XOR makes mirrored indices collide: (2,5) and (5,2)
        // both give 7.
        return this.blockIndex.column ^ this.blockIndex.row;
    }

    public override string ToString()
    {
        return blockIndex.ToString() + " f: " + f;
    }

    public int CompareTo(PathNode other)
    {
        // Nodes sort by ascending f, so the cheapest estimate comes first.
        if (other.f > f)
        {
            return -1;
        }
        else if (other.f == f)
        {
            return 0;
        }

        return 1;
    }
}
