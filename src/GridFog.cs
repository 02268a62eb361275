/*
 * Covers a rectangle with a grid of fog tiles. SetSize destroys any earlier tiles and lays out
 * enough tiles of 10.24 times (simplification + 1) units to cover the size widened by expand on
 * each side. It then centres the grid on the requested size. SetColor and SetSortingOrder loop
 * over those tiles, so they need a prior SetSize.
 */
using UnityEngine;

public class GridFog : MonoBehaviour
{
    public int expand;
    public int simplification;
    public RandomFloatRange speed;
    public GridBackgroundBlock fogBlock;
    private Transform fogBlocksTransform;
    private GridBackgroundBlock[] fogBlocks;
    private const float fogBlockSize = 10.24f;

    void Awake()
    {
        fogBlocksTransform = transform.Find("Blocks");
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetFloat("Speed", speed.Next());
        }
    }
    private void ClearFogBlocks()
    {
        if (fogBlocks != null)
        {
            foreach (GridBackgroundBlock fogBlock in fogBlocks)
            {
                Destroy(fogBlock.gameObject);
            }
        }
        fogBlocks = new GridBackgroundBlock[0];
    }
    public void SetSize(int width, int height)
    {
        ClearFogBlocks();
        int expandedWidth = width + expand * 2;
        int expandedHeight = height + expand * 2;
        float simplifiedfogBlockSize = fogBlockSize * (simplification + 1);
        int numberOfFogBlocksX = Mathf.CeilToInt(expandedWidth / simplifiedfogBlockSize);
        int numberOfFogBlocksY = Mathf.CeilToInt(expandedHeight / simplifiedfogBlockSize);
        fogBlocks = new GridBackgroundBlock[numberOfFogBlocksX * numberOfFogBlocksY];
        // The parent is reset to the origin so the world positions passed to Instantiate equal the
        // tile offsets before the grid is shifted.
        fogBlocksTransform.position = Vector3.zero;
        for (int y = 0; y < numberOfFogBlocksY; y++)
        {
            for (int x = 0; x < numberOfFogBlocksX; x++)
            {
                Vector3 position = new Vector3(x * simplifiedfogBlockSize, y * simplifiedfogBlockSize);
                fogBlocks[x + y * numberOfFogBlocksX] = Instantiate<GridBackgroundBlock>(fogBlock, position, Quaternion.identity, fogBlocksTransform);
            }
        }
        // Shifts the grid back by half its overshoot. Width 30, height 20, expand 5 and
        // simplification 0 give 4 x 3 tiles covering 40.96 x 30.72, so the offset is (-5.48,
        // -5.36).
        fogBlocksTransform.position = new Vector2(numberOfFogBlocksX * simplifiedfogBlockSize - width, numberOfFogBlocksY * simplifiedfogBlockSize - height) / -2f;
        SetSimplfication();
    }
    private void SetSimplfication()
    {
        // With no simplification the tiles keep their prefab size and draw mode. Otherwise each
        // tile becomes a tiled sprite stretched to the larger spacing.
        if (simplification > 0)
        {
            float size = GetSimplifiedFogBlockSize();
            foreach (GridBackgroundBlock fogBlock in fogBlocks)
            {
                fogBlock.SetDrawMode(SpriteDrawMode.Tiled);
                fogBlock.SetSize(new Vector2(size, size));
            }
        }
    }
    /// <summary>
    /// This has to match the spacing formula in SetSize so tile size equals tile spacing.
    /// </summary>
    private float GetSimplifiedFogBlockSize()
    {
        return fogBlockSize * (simplification + 1);
    }
    public void SetColor(Color color)
    {
        foreach (GridBackgroundBlock fogBlock in fogBlocks)
        {
            fogBlock.SetColor(color);
        }
    }

    public void SetSortingOrder(int sortingOrder)
    {
        foreach (GridBackgroundBlock fogBlock in fogBlocks)
        {
            fogBlock.SetSortingOrder(sortingOrder);
        }
    }

}
