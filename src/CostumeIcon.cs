/*
 * Tints a glow image and an icon image with a colour looked up by rarity, giving each image its
 * own fixed alpha. Awake finds both children by name, so it must run before SetVisible or
 * SetRarity.
 */
using UnityEngine.UI;
using UnityEngine;

public class CostumeIcon : MonoBehaviour
{
	[Range(0f, 1f)]
	public float glowAlpha;

	[Range(0f, 1f)]
	public float iconAlpha;

	public RarityColor[] rarityColors;

	private Image glowImage;

	private Image iconImage;

	private void Awake()
	{
		glowImage = base.transform.Find("GlowImage").GetComponent<Image>();
		iconImage = base.transform.Find("IconImage").GetComponent<Image>();
	}

	public void SetVisible(bool visible = true)
	{
		glowImage.gameObject.SetActive(visible);
		iconImage.gameObject.SetActive(visible);
	}

	public void SetRarity(Rarity rarity)
	{
		SetColor(GetRarityColor(rarity));
	}

	private void SetColor(Color color)
	{
		glowImage.color = new Color(color.r, color.g, color.b, glowAlpha);
		iconImage.color = new Color(color.r, color.g, color.b, iconAlpha);
	}

	private Color GetRarityColor(Rarity rarity)
	{
		// The first entry for the rarity wins; with none, the colour is white and only the two
		// alphas apply.
		foreach (RarityColor rarityColor in rarityColors)
		{
			if (rarityColor.rarity == rarity)
			{
				return rarityColor.color;
			}
		}
		return Color.white;
	}
}
