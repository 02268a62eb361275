/*
 * Serializable settings for the background layers, including fog colours keyed by element.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GridBackgroundParameters
{
    public int layers;
    public float startZ;
    public float distanceBetweenLayers;
	public float fillPercentIncrement;
    public bool useRandomSeed;
    public int occlusionLayerSkip;
    // index to copy cellular automaton layer from
    public int layerToCopyParameters;
    public int occlusionOrder = 3;
    public ElementColors[] fogColors;
	public List<BlockType> nonOccludingBlockTypes; // blocktypes that do not occlude
	[Range(0f, 1f)]
    // density of filling the occluded blocks 
    public float occludedBlockFillDensity;
    /// <summary>
    /// Returns a random colour from the first entry for the element that has any colours, skipping
    /// empty entries. It returns white when nothing matches. Random.Range's int upper bound is
    /// exclusive, so every index can be chosen.
    /// </summary>
    public Color GetFogColor(Element element)
    {
        foreach (ElementColors elementColors in fogColors)
        {
            if (elementColors.element == element)
            {
                if (elementColors.colors.Length > 0)
                {
                    return elementColors.colors[Random.Range(0, elementColors.colors.Length)];
                }
            }
        }
        return Color.white;
    }
}
