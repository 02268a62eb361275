/*
 * Builds a masked backdrop from a cellular automaton. SetBlocks turns the automaton's cells and a
 * solid border into a black-and-transparent texture, uses it as the sprite of a SpriteMask, sizes
 * the fog to the texture and tiles the area with block copies. SetSortingOrder then gives fog,
 * blocks and mask a band of three sorting orders. It reads the blocks and fog arrays, so it needs
 * SetBlocks to have run first.
 */
using UnityEngine;

public class GridBackground : MonoBehaviour
{
    public int borderSize;
    public int subdivisions;
    public int fogExpand;
    public int fogSimplification;
    public RandomFloatRange fogSpeed;
    public GridBackgroundBlock block;
    private SpriteMask blockMask;
    private Transform blocksTransform;
    private GridBackgroundBlock[] blocks;
    private GridFog fog;
    private const int numberOfSubLayers = 3;

    void Awake()
    {
        blocksTransform = transform.Find("Blocks");
        blockMask = transform.Find("BlockMask").GetComponent<SpriteMask>();
        fog = transform.Find("Fog").GetComponent<GridFog>();
    }
    public void SetBlocks(CellularAutomataParameters cellularAutomataParameters)
    {
        CellularAutomata cellularAutomata = new CellularAutomata(cellularAutomataParameters);
        // The texture is the grid plus borderSize pixels on every side, so 10 x 8 cells with
        // borderSize 2 give a 14 x 12 texture.
        Texture2D texture = new Texture2D(cellularAutomata.Columns + borderSize * 2, cellularAutomata.Rows + borderSize * 2);
        texture.filterMode = FilterMode.Point;
        for (int col = 0; col < texture.width; col++)
        {
            for (int row = 0; row < texture.height; row++)
            {
                // The border test must come first because its short-circuit keeps col - borderSize
                // from indexing outside the cell array; with borderSize 2, pixel column 2 reads
                // cell column 0.
                if (IndexInBorder(col, row, texture) || cellularAutomata.Cells[col - borderSize, row - borderSize] == 1)
                {
                    texture.SetPixel(col, row, Color.black);
                }
                else
                {
                    texture.SetPixel(col, row, new Color(0f, 0f, 0f, 0f));
                }
            }
        }
        texture.Apply();
        // A zero pivot puts the sprite's origin at its bottom-left corner.
        blockMask.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2());
        fog.SetSize(texture.width, texture.height);
        SetBlocks(texture.width, texture.height);
    }
    public void SetSortingOrder(int sortingOrder)
    {
        // Each layer takes three consecutive orders counting down. For sortingOrder 2 the fog is
        // at -7, the blocks at -8 and the mask range runs from -9 to -7, enclosing the blocks;
        // sortingOrder 0 uses -1 to -3.
        int fogOcclusionOrder = -sortingOrder * numberOfSubLayers - 1;
        fog.SetSortingOrder(fogOcclusionOrder);
        SetBlockSortingOrder(fogOcclusionOrder - 1);
        blockMask.frontSortingOrder = fogOcclusionOrder;
        blockMask.backSortingOrder = fogOcclusionOrder - 2;
    }
    private bool IndexInBorder(int column, int row, Texture2D texture)
    {
        return column < borderSize || column >= texture.width - borderSize || row < borderSize || row >= texture.height - borderSize;
    }
    private void SetBlocks(int width, int height)
    {
        // Integer division: width 14 with 3 subdivisions gives blocks 4 wide at x 0, 4 and 8.
        int blockWidth = width / subdivisions;
        int blockHeight = height / subdivisions;
        Vector2 blockSize = new Vector2(blockWidth, blockHeight);
        blocks = new GridBackgroundBlock[subdivisions * subdivisions];
        for (int column = 0; column < subdivisions; column++)
        {
            for (int row = 0; row < subdivisions; row++)
            {
                // Blocks are stored column-major.
                int index = row + column * subdivisions;
                GridBackgroundBlock tempBlock = Instantiate<GridBackgroundBlock>(block, blocksTransform);
                tempBlock.SetSize(blockSize);
                tempBlock.transform.position = new Vector3(blockWidth * column, blockHeight * row);
                blocks[index] = tempBlock;
            }
        }
    }
    private void SetBlockSortingOrder(int sortingOrder)
    {
        foreach (GridBackgroundBlock block in blocks)
        {
            block.SetSortingOrder(sortingOrder);
        }
    }
    public void SetFogColor(Color color)
    {
        fog.SetColor(color);
    }
}
