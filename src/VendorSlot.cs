using UnityEngine;

/// <summary>
/// Vendor stock slot that shows the price of its item, coloured by whether the player can afford
/// it, and hides the price when empty.
/// </summary>
public class VendorSlot : ItemSlot<Item>
{
	private PriceCoinDisplay requiredCoins;
	private Player player;

	protected override void Awake()
	{
		base.Awake();
		requiredCoins = transform.Find( "RequiredCoins" ).GetComponent<PriceCoinDisplay>();
		player = FindObjectOfType<Player>();
	}

	protected override void OnItemChanged()
	{
		requiredCoins.gameObject.SetActive( !IsEmpty() );

		if( !IsEmpty() )
		{
			// The price is the worth of the whole stack.
			requiredCoins.SetValue( GetItem().StackValue );
			requiredCoins.SetCanAfford( player.CanAfford( GetItem().StackValue ) );
		}
	}
}
