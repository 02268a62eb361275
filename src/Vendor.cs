using UnityEngine;

/// <summary>
/// Vendor window: a stock of items rolled at the player's level each time it opens, bought for
/// their value, and a sell slot that pays the value of whatever the player places in it.
/// </summary>
public class Vendor : InteractableWindow<VendorStand>
{
	public int itemCount;
	public VendorSlot vendorSlot;

	private VendorSlot[] vendorSlots;
	private ItemSlot<Item> sellSlot;
	private Player player;

	protected override void Awake()
	{
		base.Awake();

		Transform itemsTransform = windowPanel.Find( "Items" );
		sellSlot = windowPanel.Find( "SellSlot" ).GetComponent<ItemSlot<Item>>();
		player = FindObjectOfType<Player>();

		vendorSlots = new VendorSlot[itemCount];
		for( int i = 0; i < itemCount; ++i )
		{
			vendorSlots[ i ] = Instantiate( vendorSlot, itemsTransform );
			vendorSlots[ i ].OnClicked( VendorSlotClicked );
		}

		sellSlot.OnItemChanged( SellSlotItemChanged );
	}

	/// <summary>
	/// Opening the vendor also opens the player's inventory and rolls new stock.
	/// </summary>
	public override void SetOpen( bool visible = true )
	{
		base.SetOpen( visible );
		player.SetInventoryOpen( visible );

		if( visible )
		{
			foreach( VendorSlot slot in vendorSlots )
			{
				slot.SetItem( ItemSpawner.Instance.GetVendorItem( player.level ) );
			}
		}
	}

	/// <summary>
	/// Buys the whole stack for its value; nothing is spent when the player is short of coins or
	/// the inventory refuses the item.
	/// </summary>
	private void VendorSlotClicked( Slot clickedSlot )
	{
		// Clicks only come from the slots built in Awake, so the cast holds.
		VendorSlot slot = (VendorSlot)clickedSlot;

		if( !slot.IsEmpty() )
		{
			Item item = slot.GetItem();
			int price = item.StackValue;

			if( player.CanAfford( price ) && player.TryPickUpItem( item ) )
			{
				slot.ClearItem();
				player.SpendCoin( price );
				TownInteractable.PlayerBuyItem();
			}
		}
	}

	/// <summary>
	/// An item placed in the sell slot is sold at once for the value of its stack.
	/// </summary>
	private void SellSlotItemChanged()
	{
		if( !sellSlot.IsEmpty() )
		{
			Item item = sellSlot.GetItem();
			sellSlot.ClearItem();
			player.CollectCoin( item.StackValue );
			TownInteractable.PlayerSellItem();
		}
	}
}
