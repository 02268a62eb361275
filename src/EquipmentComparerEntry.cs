using UnityEngine;

/// <summary>
/// One comparison row: a shadowed text whose front copy takes the gain or loss colour.
/// </summary>
public class EquipmentComparerEntry : MonoBehaviour
{
	private ShadowText text;

	private void Awake()
	{
		text = GetComponentInChildren<ShadowText>();
	}

	public void SetText(string text)
	{
		this.text.SetText(text);
	}

	public void SetColor(Color color)
	{
		text.SetColor(color);
	}
}
