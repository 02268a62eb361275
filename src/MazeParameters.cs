/*
 * Maze settings on top of the base grid parameters: the maze size in logical cells, the cell size
 * and wall thickness in grid blocks, the generation mode, and corridor settings per axis.
 */
using System;

using UnityEngine;

[Serializable]
public class MazeParameters : CellGridParameters
{
    [Range(1, 256)]
    public int mazeColumns;
    [Range(1, 256)]
    public int mazeRows;
    [Range(1, 256)]
    public int cellSize;
    [Range(1, 256)]
    public int wallThickness;

    public MazeGenerationMode generationMode;

    public MazeCorridorParameters verticalMazeCorridorParameters;
    public MazeCorridorParameters horizontalMazeCorridorParameters;

    /// <summary>
    /// True when either axis has at least one traversable block option enabled.
    /// </summary>
    public bool GenerateTraversableMazeCorridor
    {
        get 
        { 
            return verticalMazeCorridorParameters.GenerateTraversableBlocks || horizontalMazeCorridorParameters.GenerateTraversableBlocks; 
        }
    }
}
