/*
 * Window that holds a row of item slots cloned from the subclass's ItemSlot template under the
 * "Items" child. Initialize destroys the old slots and builds new ones. Each slot's change is
 * passed on to subscribers. Upgrade grows the row by reading the items, enlarging the array and
 * building again.
 */
using System;
using UnityEngine;

public abstract class ItemSlotWindow : Window
{
	public int slots;

	protected ItemSlot<Item>[] itemSlots;

	private ItemSlotChangedEventHandler itemSlotChanged;

	protected abstract ItemSlot<Item> ItemSlot { get; }

	private void Clear()
	{
		if( itemSlots != null )
		{
			foreach( var itemSlot in itemSlots )
			{
				// Destroy takes effect at the end of the frame, so the old slots disappear then.
				Destroy( itemSlot.gameObject );
			}
		}

		itemSlots = new ItemSlot<Item>[0];
		// Subscribers are told after the clear, even before any new slots exist.
		ItemSlotChanged();
	}

	public void Initialize( Item[] items )
	{
		if( items != null )
		{
			// One slot per array element, so a null entry gives an empty slot.
			Initialize( items.Length );

			for( int i = 0; i < items.Length; ++i )
			{
				SetItem( i, items[ i ] );
			}
		}
		else
		{
			Initialize( slots );
		}
	}

	private void Initialize( int slots )
	{
		Clear();
		// Building the slots also opens the window, through the virtual SetOpen.
		SetOpen();

		this.slots = slots;
		itemSlots = new ItemSlot<Item>[slots];

		for( int i = 0; i < slots; ++i )
		{
			var itemSlot = Instantiate( ItemSlot, ItemSlotPanel );
			itemSlot.OnItemChanged( ItemSlotChanged );
			itemSlots[ i ] = itemSlot;
		}
	}

	public Item[] GetItems()
	{
		var items = new Item[itemSlots.Length];

		for( int i = 0; i < itemSlots.Length; ++i )
		{
			items[ i ] = itemSlots[ i ].GetItem();
		}

		return items;
	}

	private void SetItem( int slot, Item item )
	{
		// Indexes past the slot count are ignored.
		if( slot < itemSlots.Length )
		{
			itemSlots[ slot ].SetItem( item );
		}
	}

	public void Upgrade( UpgradeInfo upgradeInfo )
	{
		var items = GetItems();
		// With 10 slots and an upgrade of 5, the array grows to 15, and the 5 new null entries
		// become empty slots.
		Array.Resize( ref items, slots + upgradeInfo.slots );
		Initialize( items );
	}

	private void ItemSlotChanged()
	{
		if( itemSlotChanged != null )
		{
			itemSlotChanged();
		}
	}

    public void OnItemSlotChanged(ItemSlotChangedEventHandler itemSlotChanged)
	{
		this.itemSlotChanged += itemSlotChanged;
	}

	public void UnhookOnItemSlotChanged(ItemSlotChangedEventHandler itemSlotChanged)
	{
		this.itemSlotChanged -= itemSlotChanged;
	}

	private Transform ItemSlotPanel
	{ get { return windowPanel.Find( "Items" ); } }
}
