/*
 * Keeps the tooltips beside the mouse on the side with more room. In the right half of the view
 * the pivot flips so they extend left, and the vertical pivot and child alignment follow the
 * mouse's height.
 */
using UnityEngine.UI;
using UnityEngine;

public class TooltipContainer : MonoBehaviour
{
	public float selectedItemSize;

	public float padding;

	private RectTransform rectTransform;

	private HorizontalLayoutGroup horizontalLayoutGroup;

	private void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		horizontalLayoutGroup = GetComponent<HorizontalLayoutGroup>();
	}

	public void UpdateAlignment()
	{
		Vector3 viewportPoint = CameraController.Instance.WorldToViewportPoint(Mouse.GetPosition());
		rectTransform.pivot = new Vector2((viewportPoint.x > 0.5) ? 1 : 0, viewportPoint.y);
		// On the left side the offset clears the carried item icon plus padding, and the vertical
		// shift of half the icon size lines up with the icon's centre.
		rectTransform.anchoredPosition = new Vector2((viewportPoint.x > 0.5) ? (0f - padding) : (selectedItemSize + padding), (0f - selectedItemSize) / 2f);
		horizontalLayoutGroup.childAlignment = ((viewportPoint.y > 0.5) ? TextAnchor.UpperCenter : TextAnchor.LowerCenter);
	}
}
