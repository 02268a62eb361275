/*
 * Bank storage window built from cloned BankSlot items, with two tiered upgrades. A bank upgrade
 * adds storage slots by rebuilding the window, and an inventory upgrade is passed on to the
 * player. Both upgrade widgets are refreshed on player coin and level changes, but only while the
 * window is open. Items and upgrade levels load from and save to the loaded character, and nothing
 * happens when no character is loaded.
 */
using UnityEngine;

public class Bank : ItemSlotWindow
{
	public BankSlot bankSlot;

	private Upgrade bankUpgrade;
	private Upgrade inventoryUpgrade;
	private Player player;

	protected override void Awake()
	{
		base.Awake();

		bankUpgrade = windowPanel.Find( "UpgradePanel" ).Find( "BankUpgrade" ).GetComponent<Upgrade>();
		inventoryUpgrade = windowPanel.Find( "UpgradePanel" ).Find( "InventoryUpgrade" ).GetComponent<Upgrade>();
		player = FindObjectOfType<Player>();

		bankUpgrade.tryUpgrade += TryUpgradeBank;
		inventoryUpgrade.tryUpgrade += TryUpgradeInventory;
		// UpdateUi ignores the int it receives and reads level and coins straight from the player.
		player.OnCoinsChanged( UpdateUi );
		player.OnLevelChanged( UpdateUi );
	}

	protected override ItemSlot<Item> ItemSlot
	{
		get { return bankSlot; }
	}

	public override void SetOpen( bool visible = true )
	{
		base.SetOpen( visible );
		// Opening or closing the bank opens or closes the player's inventory with it.
		player.SetInventoryOpen( visible );
		UpdateUi();
	}

	private void UpdateUi( int value = 0 )
	{
		if( IsOpen() )
		{
			bankUpgrade.UpdateUI( player.level, player.coins );
			inventoryUpgrade.UpdateUI( player.level, player.coins );
		}
	}

	private void TryUpgradeBank( UpgradeInfo upgradeInfo )
	{
		if( player.CanUpgrade( upgradeInfo ) )
		{
			// The level is raised before the coins are spent, so the coin-changed refresh already
			// shows the next tier's requirements.
			bankUpgrade.ExecuteUpgrade();
			player.SpendCoin( upgradeInfo.requiredCoins );
			// Rebuilds the slots with the existing items plus upgradeInfo.slots empty ones.
			Upgrade( upgradeInfo );
		}
	}

	private void TryUpgradeInventory( UpgradeInfo upgradeInfo )
	{
		if( player.CanUpgrade( upgradeInfo ) )
		{
			inventoryUpgrade.ExecuteUpgrade();
			player.SpendCoin( upgradeInfo.requiredCoins );
			player.UpgradeInventory( upgradeInfo );
		}
	}

	public void LoadFromMemoryCard()
	{
		if( MemoryCard.LoadedCharacter != null )
		{
			// When the saved item array is null, Initialize falls back to the slots count.
			Initialize( MemoryCard.LoadedCharacter.bankItems );
			bankUpgrade.SetUpgradeLevel( MemoryCard.LoadedCharacter.bankUpgradeLevel );
			inventoryUpgrade.SetUpgradeLevel( MemoryCard.LoadedCharacter.inventoryUpgradeLevel );
		}
	}

	public void SaveToMemoryCard()
	{
		if( MemoryCard.LoadedCharacter != null )
		{
			MemoryCard.LoadedCharacter.bankItems = GetItems();
			MemoryCard.LoadedCharacter.bankUpgradeLevel = bankUpgrade.Level;
			MemoryCard.LoadedCharacter.inventoryUpgradeLevel = inventoryUpgrade.Level;
		}
	}
}
