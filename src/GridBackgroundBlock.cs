using UnityEngine;

/// <summary>
/// Ânh x? vi?c thi?t l?p kťch th??c c?a 1 space trĻn lý?i
/// </summary>
public class GridBackgroundBlock : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    void Awake()
    {
        // Every setter uses this cached renderer, so call them only after Awake.
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetSize(Vector2 size)
    {
        // Size takes effect only in Sliced or Tiled draw mode.
        spriteRenderer.size = size;
    }

    public void SetSortingOrder(int sortingOrder)
    {
        spriteRenderer.sortingOrder = sortingOrder;
    }

    public void SetColor(Color color)
    {
        spriteRenderer.color = color;
    }

    public void SetDrawMode(SpriteDrawMode drawMode)
    {
        spriteRenderer.drawMode = drawMode;
    }

}
