/*
 * Bank slot with a rarity highlight that is shown only while the slot holds an item, tinted from
 * that item's rarity color.
 */
using UnityEngine;
using UnityEngine.UI;

public class BankSlot : ItemSlot<Item>
{
	private Image rarityHighlight;

	protected override void Awake()
	{
		base.Awake();
		rarityHighlight = transform.Find( "RarityHighlight" ).GetComponent<Image>();
	}

	protected override void OnItemChanged()
	{
		rarityHighlight.gameObject.SetActive( !IsEmpty() );

		if( !IsEmpty() )
		{
			rarityHighlight.color = GetItem().rarity.ToColor( 0.5f );
		}
	}
}
