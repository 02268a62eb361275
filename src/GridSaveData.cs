using System.Collections.Generic;
using System.Text;

/// <summary>
/// Saved grid: its size and the block type of every cell, indexed [column, row]. Only block types
/// are kept; mineral rarity, plant element, gem direction and water level are not. As text it is
/// "columns rows" on the first line, then one line per row from the top row down, with each cell's
/// BlockType number separated by spaces, so the file reads like the map.
/// </summary>
public class GridSaveData
{
    public GridParameters parameters;
    public BlockType[,] blockTypes;

    public GridSaveData(Grid grid)
    {
        // A copy, since Grid.Load writes the saved size into the grid's own parameters.
        parameters = new GridParameters()
        {
            columns = grid.parameters.columns,
            rows = grid.parameters.rows,
        };
        blockTypes = new BlockType[parameters.columns, parameters.rows];
        for (int column = 0; column < parameters.columns; column++)
        {
            for (int row = 0; row < parameters.rows; row++)
            {
                blockTypes[column, row] = grid.GetBlockType(column, row);
            }
        }
    }

    public GridSaveData(string text)
    {
        string[] lines = text.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] size = Split(lines[0]);
        parameters = new GridParameters()
        {
            columns = int.Parse(size[0]),
            rows = int.Parse(size[1]),
        };
        blockTypes = new BlockType[parameters.columns, parameters.rows];
        for (int row = 0; row < parameters.rows; row++)
        {
            // The first line after the size is the top row.
            string[] cells = Split(lines[parameters.rows - row]);
            for (int column = 0; column < parameters.columns; column++)
            {
                blockTypes[column, row] = (BlockType)int.Parse(cells[column]);
            }
        }
    }

    public string ToText()
    {
        StringBuilder text = new StringBuilder();
        text.Append(parameters.columns).Append(' ').Append(parameters.rows).Append('\n');
        for (int row = parameters.rows - 1; row >= 0; row--)
        {
            List<string> cells = new List<string>();
            for (int column = 0; column < parameters.columns; column++)
            {
                cells.Add(((int)blockTypes[column, row]).ToString());
            }
            text.Append(string.Join(" ", cells.ToArray())).Append('\n');
        }
        return text.ToString();
    }

    private static string[] Split(string line)
    {
        return line.Split(new char[] { ' ', '\t', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
    }
}
