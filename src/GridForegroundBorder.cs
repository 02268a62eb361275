/*
 * Fills a border strip with evenly spaced block copies along its axis, using the size from
 * SetAxisAndSize, which must be called first.
 */
using UnityEngine;

public class GridForegroundBorder : MonoBehaviour
{
	public GridBackgroundBlock block;

	private Axis axis;
	private Vector2 size;

	public void SetAxisAndSize(Axis axis, Vector2 size)
	{
		this.axis = axis;
		this.size = size;		
	}
	public void SetSubdivisions(int subdivisions = 1)
	{
		Vector2 subdivisionSize = GetSubdivisionSize(subdivisions);
		Vector3 positionIncrement = GetPositionIncrement(subdivisions);
		for (int index = 0; index < subdivisions; index++)
		{
			GridBackgroundBlock newBlock = Instantiate<GridBackgroundBlock>(block, transform);
			newBlock.SetSize(subdivisionSize);
			// Each block sits at the centre of its slice. On the horizontal axis, size.x 2 with 4
			// subdivisions gives 0.5-wide blocks at x 0.25, 0.75, 1.25 and 1.75.
			newBlock.transform.position = positionIncrement + positionIncrement * index * 2;
		}
	}
	private Vector2 GetSubdivisionSize(int subdivisions)
	{
		return axis == Axis.Horizontal 
			? new Vector2(size.x / subdivisions, size.y)
			: new Vector2(size.x, size.y / subdivisions);
	}
	private Vector3 GetPositionIncrement(int subdivisions)
	{
		return axis == Axis.Horizontal 
			? new Vector3(size.x / (subdivisions * 2), 0f)
			: new Vector3(0f, size.y / (subdivisions * 2));
	}
}
