/*
 * Dresses the player's debris pieces in the player's equipment. SetEquipment first maps each
 * PlayerEquipmentSlot to its child objects. Then, for each slot, it takes the first item that
 * fits, gives that slot's pieces the item's sprite and a PolygonCollider2D, and removes the item
 * from the caller's list so it cannot fill another slot.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PlayerDebrisSpawner : PreloadedDebrisSpawner
{
	private Dictionary<PlayerEquipmentSlot, List<GameObject>> playerEquipment;

	public void SetEquipment(List<Equipment> equipment)
	{

		FindPlayerEquipment();

		foreach(var slot in (PlayerEquipmentSlot[])Enum.GetValues(typeof(PlayerEquipmentSlot)))
		{
			bool worn = false;
			foreach(var eq in equipment)
			{
				if (eq != null)
				{
					if(slot.IsValidEquipmentSlot(eq.equipmentSlot))
					{
						foreach(var go in playerEquipment[slot])
						{
							go.GetComponent<SpriteRenderer>().sprite = eq.ActiveSprite;
							go.gameObject.AddComponent(typeof(PolygonCollider2D));
						}

						// The break straight after this ends the loop, so the list is not
						// enumerated again after this change.
						equipment.Remove(eq);
						worn = true;
						break;
					}
				}
			}
			// A slot that no item fills loses its pieces.
			if (!worn)
			{
				foreach (var go in playerEquipment[slot])
				{
					Destroy(go.gameObject);
				}
			}
		}
	}

	private void FindPlayerEquipment()
	{
		playerEquipment = new Dictionary<PlayerEquipmentSlot, List<GameObject>>();

		foreach (var slot in (PlayerEquipmentSlot[])Enum.GetValues(typeof(PlayerEquipmentSlot)))
		{
			List<GameObject> equipment = new List<GameObject>();

			// A mirrored slot has two pieces: for slot X, these are EquipmentXLeft and
			// EquipmentXRight.
			if (!slot.IsMirroredSlot())
			{
				equipment.Add(transform.Find(GetTransformName(slot)).gameObject);
			}
			else
			{
				equipment.Add(transform.Find(GetTransformName(slot) + "Left").gameObject);
				equipment.Add(transform.Find(GetTransformName(slot) + "Right").gameObject);
			}

			playerEquipment.Add(slot, equipment);
		}
	}

	private string GetTransformName(PlayerEquipmentSlot playerEquipmentSlot)
	{
		return $"Equipment{playerEquipmentSlot}";
	}
}
