/*
 * Frames a grid with fog and borders. SetFogLayers replaces every child of the Fog transform with
 * fresh fog layers at random speeds. Generate then sizes each layer to the grid plus the thickness
 * on every side, tints it, and rebuilds four border strips. Generate loops over fogLayers, so
 * SetFogLayers must run first.
 */
using UnityEngine;

public class GridForeground : MonoBehaviour
{
	[Range(1, 16)]
    public int borderSubdivisions;
	public GridForegroundBorder border;
    public GridForegroundFog fog;
    public RandomFloatRange fogSpeed;
    public ElementColors[] fogColors;
    private Transform fogTransform;
    private GridForegroundFog[] fogLayers;
	private Transform borderTransform;
	private GridForegroundBorder[] borders;

    void Awake()
    {
        fogTransform = transform.Find("Fog");
        borderTransform = transform.Find("Border");
    }
    public void SetFogLayers(int layers)
    {
        ClearFogLayers();
        fogLayers = new GridForegroundFog[layers];
        for (int layer = 0; layer < layers; layer++)
        {
            GridForegroundFog newFog = Instantiate<GridForegroundFog>(fog, fogTransform);
            newFog.SetSpeed(fogSpeed.Next());
            fogLayers[layer] = newFog;
        }
    }
    public void Generate(GridParameters gridParameters, Vector2 halfBlockSize, int thickness, Element element)
    {
        Vector2 expandedSize = new Vector2(gridParameters.columns + thickness * 2, gridParameters.rows + thickness * 2);
        // With 10 columns, 8 rows, thickness 2 and half block (0.5, 0.5), the fog spans 14 x 12
        // and its transform sits at (-2.5, -2.5).
        fogTransform.position = new Vector3(-(thickness + halfBlockSize.x), -(thickness + halfBlockSize.y));
		GenerateBorders(gridParameters.columns, gridParameters.rows, halfBlockSize, thickness);
        foreach (GridForegroundFog layer in fogLayers)
        {
            layer.SetSize(expandedSize);
            // The colour is drawn separately for each layer, so layers of one element can differ.
            layer.SetColor(GetFogColor(element));
        }
    }
	private void ClearBorders()
	{
		if (borders != null)
		{
			for (int index = 0; index < borders.Length; index++)
			{
				Destroy(borders[index].gameObject);
			}
		}
		borders = new GridForegroundBorder[0];
	}
	private void GenerateBorders(int gridWidth, int gridHeight, Vector3 halfBlockSize, int thickness)
	{
		ClearBorders();
		float thicknessHalf = thickness / 2f;
		float borderLength = thickness * 2;
		Vector2 borderHorizontalSize = new Vector2(thickness, gridHeight);
		Vector2 borderVerticalSize = new Vector2(gridWidth + borderLength, thickness);
		borders = new GridForegroundBorder[4];
		for (int index = 0; index < borders.Length; index++)
		{
			Axis axis = index < 2 ? Axis.Horizontal : Axis.Vertical;
			borders[index] = Instantiate<GridForegroundBorder>(border, borderTransform);
			// Borders 0 and 1 are the left and right strips, thickness wide and gridHeight tall.
			// Borders 2 and 3 are the bottom and top strips, which span gridWidth plus both
			// thicknesses and so cover the corners.
			borders[index].SetAxisAndSize(axis, axis == Axis.Horizontal ? borderHorizontalSize : borderVerticalSize);
			// The blocks get world positions here, and moving the border afterwards carries them
			// along with it.
			borders[index].SetSubdivisions(borderSubdivisions);
		}
		// Thickness 2 on a 10 x 8 grid puts the strips at x -1 and 11 and at y -1 and 9, before
		// halfBlockSize is subtracted.
		borders[0].transform.position = new Vector3(-thicknessHalf, 0f) - halfBlockSize;
		borders[1].transform.position = new Vector3(gridWidth + thicknessHalf, 0f) - halfBlockSize;
		borders[2].transform.position = new Vector3(-thickness, -thicknessHalf) - halfBlockSize;
		borders[3].transform.position = new Vector3(-thickness, gridHeight + thicknessHalf) - halfBlockSize;
	}
	private void ClearFogLayers()
	{
		// Removes every child of Fog, including any that were not created here; Unity's Destroy
		// takes effect at the end of the frame.
		foreach (Transform child in fogTransform)
		{
			Destroy(child.gameObject);
		}
	}
    private Color GetFogColor(Element element)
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
