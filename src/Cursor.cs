/*
 * Acts as the single mouse-following UI object that carries the picked item as an icon and hosts
 * the ability, item and equipment-comparison tooltips. Picking up, placing and dropping go through
 * SetSelectedItem, ClearSelectedItem and DropSelectedItem, and each of them tells the player,
 * plays a sound and raises OnItemChanged. Every frame it moves to the mouse, realigns the tooltips
 * and steps the timer that decides whether a world item object's tooltip shows. Instance is set in
 * Awake, so it is null before then.
 */
using UnityEngine;

public class Cursor : MonoBehaviour
{
	public ItemObject itemObject;

	public float itemObjectTooltipDelay;

	public RandomAudioClipCollection pickSound;

	public RandomAudioClipCollection placeSound;

	private Item selectedItem;

	private ItemIcon selectedItemIcon;

	private TooltipContainer tooltipContainer;

	private AbilityTooltip abilityTooltip;

	private ItemTooltip itemTooltip;

	private EquipmentComparer equipmentComparer;

	private Player player;

	private const float soundVolume = 0.4f;

	public CursorItemChangedEventHandler OnItemChanged { get; set; }

	public static Cursor Instance { get; private set; }

	public bool OverItemObject { get; set; }

	public bool ShowItemObjectTooltip { get; private set; }

	/// <summary>
	/// Runs down toward zero while the mouse is over an item object and back up to
	/// itemObjectTooltipDelay while it is not.
	/// </summary>
	public float CurrentItemObjectTooltipDelay { get; private set; }

	private void Awake()
	{
		Instance = this;
		selectedItemIcon = base.transform.Find("SelectedItem").GetComponent<ItemIcon>();
		tooltipContainer = base.transform.Find("Tooltips").GetComponent<TooltipContainer>();
		abilityTooltip = tooltipContainer.transform.Find("AbilityTooltip").GetComponent<AbilityTooltip>();
		itemTooltip = tooltipContainer.transform.Find("ItemTooltip").GetComponent<ItemTooltip>();
		equipmentComparer = tooltipContainer.transform.Find("EquipmentComparer").GetComponent<EquipmentComparer>();
		player = Object.FindObjectOfType<Player>();
	}

	private void Start()
	{
		ShowAbilityTooltip(false);
		ShowItemTooltip(false);
		ClearEquipmentComparer();
	}

	private void Update()
	{
		tooltipContainer.UpdateAlignment();
		// Input.mousePosition is in screen pixels.
		base.transform.position = Input.mousePosition;
		UpdateCurrentItemObjectTooltipDelay();
	}

	public Item GetSelectedItem()
	{
		return selectedItem;
	}

	public void SetSelectedItem(Item item)
	{
		selectedItem = item;
		selectedItemIcon.SetItem(item);
		// Reads item.ActiveSprite, so a null item cannot be passed here; ClearSelectedItem is the
		// way to empty the cursor.
		player.InteractWithInventory(item.ActiveSprite, false);
		AudioSourceManager.Instance.PlayOneShot(pickSound.GetAudioClip(), soundVolume);
		ItemChanged();
	}

	public bool HasSelectedItem()
	{
		return selectedItem != null;
	}

	public void IncrementSelectedItemStackCount(int amount)
	{
		// Needs an item to be carried, and the icon is reset to show the new count.
		selectedItem.stackCount += amount;
		selectedItemIcon.SetItem(selectedItem);
	}

	public void ClearSelectedItem(bool droppedItem = false)
	{
		selectedItem = null;
		selectedItemIcon.ClearItem();
		player.InteractWithInventory(null, droppedItem);
		AudioSourceManager.Instance.PlayOneShot(placeSound.GetAudioClip(), soundVolume);
		ItemChanged();
	}

	private void DropItem(Item item)
	{
		if (item != null)
		{
			ItemObject droppedObject = ItemSpawner.Instance.InstantiateItemObject(item);
			player.DropItemObject(droppedObject);
		}
	}

	public void DropSelectedItem()
	{
		if (HasSelectedItem())
		{
			Debug.Log("Drop " + GetSelectedItem());
			DropItem(GetSelectedItem());
			// Passing true tells the player the item was dropped rather than placed.
			ClearSelectedItem(true);
		}
	}

	public void TryGiveItemToPlayer(Item item)
	{
		// A null item is ignored, and an item is dropped only when the player cannot take it.
		if (item != null && !player.TryPickUpItem(item))
		{
			DropItem(item);
		}
	}

	public void SetHoveredAbility(Ability ability)
	{
		abilityTooltip.SetAbility(ability);
	}

	public void SetHoveredItem(Item item)
	{
		itemTooltip.SetItem(item);
		equipmentComparer.TryCompare(item);
	}

	public void ShowAbilityTooltip(bool visible = true)
	{
		abilityTooltip.SetVisible(visible);
	}

	public void ShowItemTooltip(bool visible = true)
	{
		itemTooltip.SetVisible(visible);
	}

	public void ClearEquipmentComparer()
	{
		equipmentComparer.Clear();
	}

	private void ItemChanged()
	{
		if (OnItemChanged != null)
		{
			OnItemChanged(selectedItem);
		}
	}

	/// <summary>
	/// Example with a 0.5 delay: after half a second over an object the timer falls below zero and
	/// the tooltip shows. After half a second away it climbs past 0.5 and hides, so the tooltip
	/// neither flickers on brief hovers nor vanishes on brief exits.
	/// </summary>
	private void UpdateCurrentItemObjectTooltipDelay()
	{
		if (OverItemObject)
		{
			// Once the timer has reached zero there is nothing left to count.
			if (!(CurrentItemObjectTooltipDelay > 0f))
			{
				return;
			}
			CurrentItemObjectTooltipDelay -= Time.deltaTime;
			if (CurrentItemObjectTooltipDelay < 0f)
			{
				ShowItemObjectTooltip = true;
				CurrentItemObjectTooltipDelay = 0f;
			}
		}
		else if (CurrentItemObjectTooltipDelay < itemObjectTooltipDelay)
		{
			CurrentItemObjectTooltipDelay += Time.deltaTime;
			if (CurrentItemObjectTooltipDelay > itemObjectTooltipDelay)
			{
				ShowItemObjectTooltip = false;
				CurrentItemObjectTooltipDelay = itemObjectTooltipDelay;
			}
		}
	}
}
