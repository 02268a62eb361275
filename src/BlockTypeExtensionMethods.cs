/*
 * Classifies block types for movement, water and merging rules, and maps them to minimap colours.
 * Solidity is the base rule: Dirt, Stone, Mineral and Bedrock are solid. Supporting water and
 * being walkable extend that set with Water or Platform.
 */
using UnityEngine;

public static class BlockTypeExtensionMethods
{
    public static bool IsSolid(this BlockType blockType)
    {
        return blockType == BlockType.Dirt || blockType == BlockType.Stone || blockType == BlockType.Mineral || blockType == BlockType.Bedrock;
    }

    public static bool IsNotSolid(this BlockType blockType)
    {
        return !blockType.IsSolid();
    }

    public static bool CanSupportWater(this BlockType blockType)
    {
        return blockType.IsSolid() || blockType == BlockType.Water;
    }

    public static bool IsWalkableBlock(this BlockType blockType)
    {
        return blockType.IsSolid() || blockType == BlockType.Platform;
    }

    /// <summary>
    /// Decides which slots BlockCluster.Union may replace. Plant counts as replaceable here, unlike
    /// the Union extension below, where only Air takes the other type.
    /// </summary>
    public static bool UnionOverwrite(this BlockType blockType)
    {
        return blockType == BlockType.Air || blockType == BlockType.Plant;
    }

    public static BlockType Union(this BlockType blockType, BlockType otherBlockType)
    {
        return blockType == BlockType.Air ? otherBlockType : blockType;
	}

    /// <summary>
    /// Bedrock is opaque black, set apart from the grey of the other solids. Any type not listed,
    /// Air included, comes out fully transparent.
    /// </summary>
    public static Color ToMapColor(this BlockType blockType)
    {
        if (blockType == BlockType.Dirt || blockType == BlockType.Stone || blockType == BlockType.Mineral)
        {
            return new Color(0.33f, 0.33f, 0.33f, 1f);
        }
        else if (blockType == BlockType.Platform || blockType == BlockType.Ladder)
        {
            return new Color(0.66f, 0.66f, 0.66f, 1f);
        }
        else if (blockType == BlockType.Water)
        {
            return new Color(0.5f, 0.5f, 0.5f, 1f);
        }
        else if (blockType == BlockType.Bedrock)
        {
            return new Color(0f, 0f, 0f, 1);
        }
        else
        {
            return new Color(0f, 0f, 0f, 0f);
        }
    }
}
