/*
 * Draws a minimap from grid textures, with a fog layer that clears around the player as they move,
 * plus player and door markers. SetMapImage must run first: it sizes the map from the grid's
 * aspect and builds the fog texture at one pixel per grid cell. After that, Update reveals fog
 * around the player's cell each frame and moves the player marker. SetDoorPositions places the
 * door markers with the same scaling, so it also needs SetMapImage to have run.
 */
using UnityEngine;
using UnityEngine.UI;

public class Map : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the last Map that woke.
    /// </summary>
    public static Map Instance { get; private set; }

    /// <summary>
    /// Length in UI units of the longer map edge. The shorter edge and all marker offsets are
    /// scaled from it through mapScale.
    /// </summary>
    public int mapSize;
    /// <summary>
    /// Cells revealed on each side of the player's cell. A value of 3 clears up to 7 columns, fewer
    /// where the square is clipped at the grid border.
    /// </summary>
    public int viewportHalfWidth;
    public int viewportHalfHeight;
    /// <summary>
    /// Unseen cells start as fogColor. fogRevealColor marks seen cells and is never painted over.
    /// fogEdgeColor is painted one cell around each reveal.
    /// </summary>
    public Color fogColor;
    public Color fogEdgeColor;
    public Color fogRevealColor;

    private RectTransform rectTransform;
    private Image gridImage;
    private Image traversableGridImage;
    private Image fogImage;
    private Texture2D fogTexture;

    private RectTransform playerMarker;
    private RectTransform startDoorMarker;
    private RectTransform exitDoorMarker;

    private Player player;

    /// <summary>
    /// Per-axis fraction of mapSize, each at most 1, taken from the grid's aspect ratio. It stays
    /// zero until SetMapImage runs.
    /// </summary>
    private Vector2 mapScale;
    private GridParameters mapParameters;

    private void Awake()
    {
        Instance = this;
        rectTransform = GetComponent<RectTransform>();
        fogImage = transform.Find("FogImage").GetComponent<Image>();
        gridImage = transform.Find("GridImage").GetComponent<Image>();
        traversableGridImage = transform.Find("TraversableGridImage").GetComponent<Image>();
        playerMarker = transform.transform.Find("PlayerMarker").GetComponent<RectTransform>();
        startDoorMarker = transform.transform.Find("StartDoorMarker").GetComponent<RectTransform>();
        exitDoorMarker = transform.transform.Find("ExitDoorMarker").GetComponent<RectTransform>();
        player = FindObjectOfType<Player>();
        // Keeps the grid sprites from stretching when the rect's aspect differs from the
        // texture's.
        gridImage.preserveAspect = true;
        traversableGridImage.preserveAspect = true;
    }

    private void Update()
    {
        // Runs every frame. A null grid index leaves the fog as it is, but the player marker is
        // still moved.
        var playerMapPosition = player.GetMapPosition();
        UpdateFogImage(playerMapPosition.gridIndex);
        SetMarkerPosition(playerMarker, playerMapPosition.relativePosition);
    }

    /// <summary>
    /// Until SetMapImage has set mapScale, both offsets come out zero and the markers sit at the
    /// map's origin.
    /// </summary>
    public void SetDoorPositions(Vector2 startDoorRelativeMapPosition, Vector2 exitDoorRelativeMapPosition)
    {
        SetMarkerPosition(startDoorMarker, startDoorRelativeMapPosition);
        SetMarkerPosition(exitDoorMarker, exitDoorRelativeMapPosition);
    }

    public void SetMapImage(Texture2D gridTexture, Texture2D traversableGridTexture)
    {
        // Columns and rows come from the texture size, so each grid pixel is one map cell.
        mapParameters = new GridParameters { columns = gridTexture.width, rows = gridTexture.height };
        // For a 200×100 texture, x = min(1, 2) = 1 and y = min(1, 0.5) = 0.5. With mapSize 300 the
        // rect becomes 300×150.
        mapScale = new Vector2(Mathf.Min(1, (float)gridTexture.width / gridTexture.height), Mathf.Min(1, (float)gridTexture.height / gridTexture.width));

        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, mapSize * mapScale.x);
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mapSize * mapScale.y);

        // Replaces any earlier fog, so calling this again hides everything that was revealed.
        fogTexture = GetFogTexture(mapParameters);
        // The default pivot is the zero vector, which is the sprite's bottom-left corner.
        fogImage.sprite = Sprite.Create(fogTexture, new Rect(0, 0, fogTexture.width, fogTexture.height), default);
        gridImage.sprite = Sprite.Create(gridTexture, new Rect(0, 0, gridTexture.width, gridTexture.height), default);

        // With no traversable texture the layer is hidden and its previous sprite is left in
        // place.
        traversableGridImage.gameObject.SetActive(traversableGridTexture != null);
        if (traversableGridTexture != null)
        {
            traversableGridImage.sprite = Sprite.Create(traversableGridTexture, new Rect(0, 0, traversableGridTexture.width, traversableGridTexture.height), default);
        }
    }

    private void UpdatePlayerMarkerPosition(Vector2 relativeMapPosition)
    {
        playerMarker.transform.localPosition = new Vector2(relativeMapPosition.x * mapSize * mapScale.x, relativeMapPosition.y * mapSize * mapScale.y);
    }

    /// <summary>
    /// Maps a 0..1 position onto the scaled rect. With mapSize 300 and mapScale (1, 0.5), the point
    /// (0.5, 0.5) lands at (150, 75) from the map's pivot.
    /// </summary>
    private void SetMarkerPosition(Transform marker, Vector2 relativeMapPosition)
    {
        marker.localPosition = new Vector2(relativeMapPosition.x * mapSize * mapScale.x, relativeMapPosition.y * mapSize * mapScale.y);
    }

    private void UpdateFogImage(GridIndex gridIndex)
    {
        UpdateFogImage(gridIndex, viewportHalfWidth, viewportHalfHeight, fogRevealColor);
    }

    /// <summary>
    /// Paints the square of cells around gridIndex, clipped to the grid. Column 1 with width 3 on a
    /// 50-column map gives columns 0 to 4.
    /// </summary>
    private void UpdateFogImage(GridIndex gridIndex, int width, int height, Color color)
    {
        if (gridIndex == null)
        {
            return;
        }

        var minColumn = Mathf.Max(0, gridIndex.column - width);
        var maxColumn = Mathf.Min(mapParameters.columns - 1, gridIndex.column + width);
        var minRow = Mathf.Max(0, gridIndex.row - height);
        var maxRow = Mathf.Min(mapParameters.rows - 1, gridIndex.row + height);
        for (var column = minColumn; column <= maxColumn; column++)
        {
            for (var row = minRow; row <= maxRow; row++)
            {
                // Cells that are already revealed are skipped, so reveals are permanent and edge
                // painting never darkens seen cells.
                if (fogTexture.GetPixel(column, row) != fogRevealColor)
                {
                    fogTexture.SetPixel(column, row, color);
                    // If coloring the reveal color, color the edges to give soft edges to the fog
                    if (color == fogRevealColor)
                    {
                        // Each border cell of a reveal calls this again with a radius of 1 and
                        // fogEdgeColor. That tints the fogged neighbours just outside the square.
                        // The nested call uses a colour other than fogRevealColor, so it does not
                        // go any deeper.
                        if (column == minColumn || column == maxColumn || row == minRow || row == maxRow)
                        {
                            UpdateFogImage(new GridIndex(column, row), 1, 1, fogEdgeColor);
                        }
                    }
                }
            }
        }

        // Uploads the changed pixels. Each nested edge call uploads on its own as well.
        fogTexture.Apply();
    }

    private Texture2D GetFogTexture(GridParameters mapParameters)
    {
        // Point filtering keeps every cell a hard-edged square when the texture is scaled up.
        var texture = new Texture2D(mapParameters.columns, mapParameters.rows) { filterMode = FilterMode.Point };
        for (int column = 0; column < mapParameters.columns; column++)
        {
            for (int row = 0; row < mapParameters.rows; row++)
            {
                texture.SetPixel(column, row, fogColor);
            }
        }
        texture.Apply();
        return texture;
    }
}
