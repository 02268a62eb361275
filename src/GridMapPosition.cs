/*
 * Pairs a grid cell index with a position relative to that cell.
 */
using UnityEngine;

public class GridMapPosition
{
    public GridIndex gridIndex;
    public Vector2 relativePosition;
}
