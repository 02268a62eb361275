/*
 * Builds, on first use, a catalog of costumes for each equipment slot from the sprites under the
 * Costume resources folder, searching one subfolder per slot and rarity, and keeps their unlock
 * state in step with the loaded character's save. GetSprite and GetCostumes load the catalog when
 * it is missing. LoadFromMemoryCard rebuilds it and attaches matching save entries.
 * SaveToMemoryCard writes back the entries of unlocked costumes. GetCostumes hands out the stored
 * lists themselves, so lock changes made through them are what SaveToMemoryCard later reads.
 */
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;

public static class CostumeFactory
{
	private const string ResourceFolderName = "Costume";

	/// <summary>
	/// Null until the first load; holds one entry for each defined EquipmentSlot once loaded.
	/// </summary>
	private static Dictionary<EquipmentSlot, List<Costume>> costumes;

	public static Sprite GetSprite(string spriteName)
	{
		if (costumes == null)
		{
			LoadCostumes();
		}
		// Searches every slot, and the first sprite with the given name is returned even if
		// another slot has one of the same name.
		foreach (List<Costume> slotCostumes in costumes.Values)
		{
			foreach (Costume costume in slotCostumes)
			{
				if (costume.sprite.name == spriteName)
				{
					return costume.sprite;
				}
			}
		}
		// Also reached when the catalog loaded no sprites at all.
		return null;
	}

	public static List<Costume> GetCostumes(EquipmentSlot equipmentSlot)
	{
		if (costumes == null)
		{
			LoadCostumes();
		}
		if (costumes.ContainsKey(equipmentSlot))
		{
			return costumes[equipmentSlot];
		}
		// LoadCostumes adds every defined slot, so this only covers values outside the enum; the
		// new list is not stored, so adding to it changes nothing.
		return new List<Costume>();
	}

	private static void LoadCostumes()
	{
		// Replaces the whole catalog, so Costume objects handed out earlier are no longer the ones
		// saved.
		costumes = new Dictionary<EquipmentSlot, List<Costume>>();
		foreach (EquipmentSlot slot in Enum.GetValues(typeof(EquipmentSlot)))
		{
			List<Costume> slotCostumes = new List<Costume>();
			foreach (Rarity rarity in Enum.GetValues(typeof(Rarity)))
			{
				// Loads everything in Costume/<slot>/<rarity>; a missing folder yields no sprites
				// for that pair.
				Sprite[] sprites = Resources.LoadAll<Sprite>(GetSpritePath(slot, rarity));
				// Each slot's list is ordered by rarity in enum order, then by load order within
				// one rarity.
				slotCostumes.AddRange(InitializeCostumes(sprites, rarity));
			}
			costumes.Add(slot, slotCostumes);
		}
	}

	private static List<Costume> InitializeCostumes(Sprite[] sprites, Rarity rarity)
	{
		List<Costume> rarityCostumes = new List<Costume>();
		foreach (Sprite spr in sprites)
		{
			rarityCostumes.Add(new Costume(spr, rarity, true));
		}
		return rarityCostumes;
	}

	private static string GetSpritePath(EquipmentSlot equipmentSlot, Rarity rarity)
	{
		return Path.Combine(Path.Combine(ResourceFolderName, equipmentSlot.ToString()), rarity.ToString());
	}

	public static void LoadFromMemoryCard()
	{
		if (MemoryCard.LoadedCharacter != null)
		{
			// Rebuilt for every loaded character, so the unlocks of one played before are not kept.
			LoadCostumes();
			foreach (KeyValuePair<EquipmentSlot, CostumeSaveData[]> costumeUnlock in MemoryCard.LoadedCharacter.costumeUnlocks)
			{
				// Save entries for slots the catalog lacks are ignored.
				if (!costumes.ContainsKey(costumeUnlock.Key))
				{
					continue;
				}
				foreach (CostumeSaveData data in costumeUnlock.Value)
				{
					foreach (Costume costume in costumes[costumeUnlock.Key])
					{
						// Every costume that matches the entry gets it, while costumes without a
						// saved entry keep the state they were built with.
						if (costume.IsMatch(data))
						{
							costume.saveData = data;
						}
					}
				}
			}
		}
	}

	public static void SaveToMemoryCard()
	{
		// The catalog must already be loaded, because the loop below reads it without loading.
		if (!(MemoryCard.LoadedCharacter != null))
		{
			return;
		}
		Dictionary<EquipmentSlot, CostumeSaveData[]> costumeUnlocks = new Dictionary<EquipmentSlot, CostumeSaveData[]>();
		foreach (KeyValuePair<EquipmentSlot, List<Costume>> slotCostumes in costumes)
		{
			List<CostumeSaveData> unlockedCostumes = new List<CostumeSaveData>();
			foreach (Costume costume in slotCostumes.Value)
			{
				// Locked costumes are left out, so after a reload they get no save entry and keep
				// their built state.
				if (!costume.Locked)
				{
					unlockedCostumes.Add(costume.saveData);
				}
			}
			// Every slot gets a key, with an empty array when nothing there is unlocked.
			costumeUnlocks.Add(slotCostumes.Key, unlockedCostumes.ToArray());
		}
		MemoryCard.LoadedCharacter.costumeUnlocks = costumeUnlocks;
	}
}
