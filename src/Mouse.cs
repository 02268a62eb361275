/*
 * Returns the mouse position in screen pixels, or in world space using the negated z of
 * Camera.main as depth.
 */
using UnityEngine;

[System.Serializable]
public static class Mouse
{
	public static Vector3 GetPosition()
	{
		return Camera.main.ScreenToWorldPoint( new Vector3( Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z ) );
	}

	public static Vector3 GetScreenPosition()
	{
		return Input.mousePosition;
	}
}
