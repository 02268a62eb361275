/*
 * A renderer that builds a Maze from its inspector parameters when Generate runs and exposes it as
 * its cell grid.
 */
using UnityEngine;

public class MazeRenderer : CellGridRenderer
{
    protected override CellGrid CellGrid
    {
        get { return maze; }
    }

    public MazeParameters parameters;

    private Maze maze;

    protected override void Generate()
    {
        maze = new Maze(parameters);
    }
}
