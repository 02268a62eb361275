/*
 * Equipment slot that shows the held item's costume as a preview icon, with a clear button.
 * SetCostume writes the costume into the held item if there is one, updates the preview, and can
 * raise the costume-changed event. When the item changes, the preview follows that item's costume.
 */
using UnityEngine;
using UnityEngine.UI;

public class CostumeEquipmentSlot : ItemSlot<Equipment>
{
	private Button clearButton;

	private Transform costumePreviewSlot;
	private Image costumePreviewIcon;
	private Image rarityGlow;

	private CostumeChangedEventHandler costumeChanged;

	protected override void Awake()
	{
		base.Awake();

		clearButton = transform.Find( "ClearButton" ).GetComponent<Button>();
		costumePreviewSlot = transform.Find("CostumePreviewSlot");

		costumePreviewIcon = costumePreviewSlot.Find("CostumePreviewIcon").GetComponent<Image>();
		rarityGlow = costumePreviewSlot.Find("RarityGlow").GetComponent<Image>();

		clearButton.onClick.AddListener( ClearButtonClicked );

		// Starts with the preview hidden, and passes false so no handler fires during Awake.
		SetCostume( null, false );
	}

	public void SetCostume( Costume costume, bool invokeChangedEvent = true )
	{
		Sprite costumeSprite = ( costume != null ) ? costume.sprite : null;

		// With an empty slot the costume is not stored anywhere, but the preview still shows its
		// sprite.
		if( !IsEmpty() )
		{
			item.costume = costume;
		}

		SetCostumePreviewIcon(costumeSprite);

		// The event fires only when handlers are registered and invokeChangedEvent is true.
		if( ( costumeChanged != null ) & invokeChangedEvent )
		{
			costumeChanged.Invoke();
		}
	}

	public Sprite GetCostumeSprite()
	{
		if( !IsEmpty() && item.HasCostume )
		{
			return item.costume.sprite;
		}

		return null;
	}

	public void OnCostumeChanged( CostumeChangedEventHandler eventHandler )
	{
		costumeChanged += eventHandler;
	}

	private void SetCostumePreviewIcon(Sprite costumeSprite)
	{
		costumePreviewIcon.sprite = costumeSprite;
		// The preview and the clear button are shown only while there is a sprite.
		costumePreviewSlot.gameObject.SetActive(costumeSprite != null);
		clearButton.gameObject.SetActive( costumeSprite != null );
	}

	private void ClearButtonClicked()
	{
		SetCostume(null, true);
	}

	protected override void OnItemChanged()
	{
		SetCostumePreviewIcon( GetCostumeSprite() );
	}

	public void SetRarityGlowColor( Color color )
	{
		rarityGlow.color = color;
	}
}
