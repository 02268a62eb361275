/*
 * Serializable settings for foreground border thickness and fog layer count.
 */
using UnityEngine;

[System.Serializable]
public class GridForegroundParameters
{
	public int borderThickness;
    public int fogLayers;
}
