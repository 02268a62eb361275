/*
 * Builds panels showing how a hovered equipment item's damage per second and attributes differ
 * from what the player has equipped. TryCompare clears the old panels. A main-hand item is then
 * compared against the equipped items summed into one panel. Any other item gets one panel for
 * each comparable slot the player reports. A panel is destroyed right after filling when none of
 * its differences reaches its threshold.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class EquipmentComparer : MonoBehaviour
{
	public EquipmentComparerPanel panel;

	private Transform panelsTransform;

	private Player player;

	private void Awake()
	{
		panelsTransform = base.transform.Find("Panels");
		player = UnityEngine.Object.FindObjectOfType<Player>();
	}

	public void Clear()
	{
		foreach (Transform child in panelsTransform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	public void TryCompare(Item item)
	{
		// Items that are not equipment leave the current panels in place.
		if (item.itemType == ItemType.Equipment)
		{
			Clear();
			Equipment equipment = (Equipment)item;
			if (equipment != null)
			{
				CompareWithEquipped(equipment);
			}
		}
	}

	private void CompareWithEquipped(Equipment hoveredItem)
	{
		List<PlayerEquipmentSlot> comparableEquipmentSlots = player.GetComparablePlayerEquipmentSlots(hoveredItem.equipmentSlot);
		if (hoveredItem.equipmentSlot == EquipmentSlot.MainHand)
		{
			CompareCombined(hoveredItem, comparableEquipmentSlots);
		}
		else
		{
			Compare(hoveredItem, comparableEquipmentSlots);
		}
	}

	private void CompareCombined(Equipment equipment, List<PlayerEquipmentSlot> comparableSlots)
	{
		float equippedDps = 0f;
		Attributes attributes = new Attributes(0, 0, 0, 0, 0);
		foreach (PlayerEquipmentSlot comparableSlot in comparableSlots)
		{
			Equipment equippedItem = player.GetEquippedItem(comparableSlot);
			if (equippedItem != null)
			{
				// Beside an off-hand item the main hand swings alone, at twice the dps that TryGetDps gives
				// a one-hander: the off hand adds the main hand's dps once more.
				equippedDps += ((equippedItem.equipmentSlot == EquipmentSlot.OffHand) ? equippedDps : EquipmentFactory.TryGetDps(equippedItem));
				attributes += equippedItem.GetAttributes();
				if (equippedItem.equipmentSlot == EquipmentSlot.MainHand)
				{
					// An equipped main-hand item ends the loop, so slots listed after it are not
					// summed; an off-hand item adds only the dps summed from slots before it.
					break;
				}
			}
		}
		float dpsDifference = EquipmentFactory.TryGetDps(equipment) - equippedDps;
		Attributes attributeDifference = equipment.GetAttributes() - attributes;
		InstantiateEquipmentComparerPanel(attributeDifference, dpsDifference);
	}

	private void Compare(Equipment equipment, List<PlayerEquipmentSlot> comparableSlots)
	{
		foreach (PlayerEquipmentSlot comparableSlot in comparableSlots)
		{
			Equipment equippedItem = player.GetEquippedItem(comparableSlot);
			// An empty slot compares against zero attributes, so the hovered item's full values
			// show.
			Attributes attributeDifference = ((equippedItem != null) ? equippedItem.GetAttributes() : new Attributes(0, 0, 0, 0, 0));
			attributeDifference = equipment.GetAttributes() - attributeDifference;
			float dpsDifference = TryGetDpsDifference(equipment, equippedItem);
			InstantiateEquipmentComparerPanel(attributeDifference, dpsDifference);
			// After a main-hand item's panel no further slots are compared.
			if (equippedItem != null && equippedItem.equipmentSlot == EquipmentSlot.MainHand)
			{
				break;
			}
		}
	}

	private void InstantiateEquipmentComparerPanel(Attributes attributeDifference, float dpsDifference)
	{
		EquipmentComparerPanel comparerPanel = UnityEngine.Object.Instantiate(panel, panelsTransform).GetComponent<EquipmentComparerPanel>();
		comparerPanel.TryAddEntry(dpsDifference, "Damage");
		foreach (AttributeType attributeType in Enum.GetValues(typeof(AttributeType)))
		{
			comparerPanel.TryAddEntry(attributeDifference.GetValue(attributeType), attributeType.ToString());
		}
		// Every entry fell below the panel's threshold, so the empty panel is removed.
		if (!comparerPanel.HasEntries)
		{
			UnityEngine.Object.Destroy(comparerPanel.gameObject);
		}
	}

	private float TryGetDpsDifference(Equipment hoveredItem, Equipment equippedItem)
	{
		float dps = EquipmentFactory.TryGetDps(hoveredItem);
		float equippedDps = EquipmentFactory.TryGetDps(equippedItem);
		// Example: hovered 12 dps against equipped 8 gives +4, while against an equipped item with
		// 0 dps it gives 0, so no damage line appears when the threshold is above zero.
		if (dps == 0f || (equippedDps == 0f && equippedItem != null))
		{
			return 0f;
		}
		return dps - equippedDps;
	}
}
