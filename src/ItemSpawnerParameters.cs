/*
 * Spawn odds and counts in two layers: inspector base values, and a modified layer that Reset
 * clears and Modify fills from a modifier's parameters. Count toggles fall back to base when no
 * enabled modifier set them, scalars reset to base and are replaced by each Modify, and each
 * chooser gets per-type weight modifiers. Get methods roll actual counts; Average methods estimate
 * a drop's total value from average counts and per-factory average values.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemSpawnerParameters
{
	public IntToggle itemCount;

	public IntToggle coinCount;

	public IntToggle itemStackCount;

	public float itemCountScalar;

	public float coinCountScalar;

	public RarityProbabilityChooser rarityChooser;

	public ItemTypeProbabilityChooser itemTypeChooser;

	public EquipmentTypeProbabilityChooser equipmentTypeChooser;

	public EquipmentSlotProbabilityChooser armorEquipmentSlotChooser;

	public EquipmentSlotProbabilityChooser weaponEquipmentSlotChooser;

	public MaterialTypeProbabilityChooser materialTypeChooser;

	public RecipeTypeProbabilityChooser recipeTypeChooser;

	public ElementProbabilityChooser elementChooser;

	public ItemSpawnType ItemSpawnType { get; set; }

	private IntToggle ItemCount
	{
		get
		{
			// Null until a modifier with an enabled itemCount sets it, so the base toggle applies
			// otherwise.
			return modifiedItemCount ?? itemCount;
		}
	}

	private IntToggle CoinCount
	{
		get
		{
			return modifiedCoinCount ?? coinCount;
		}
	}

	private IntToggle ItemStackCount
	{
		get
		{
			return modifiedItemStackCount ?? itemStackCount;
		}
	}

	private IntToggle modifiedItemCount { get; set; }

	private IntToggle modifiedCoinCount { get; set; }

	private IntToggle modifiedItemStackCount { get; set; }

	private const float defaultCountScalar = 1f;

	private float modifiedItemCountScalar { get; set; }

	private float modifiedCoinCountScalar { get; set; }

	public void Modify(ItemSpawnerParameters modifiedParameters)
	{
		// Count toggles apply only when enabled, but both scalars are always taken from the
		// modifier; a modifier left at scalar 0 makes GetItemCount return 0.
		if (modifiedParameters.itemCount.enabled)
		{
			modifiedItemCount = modifiedParameters.itemCount;
		}
		if (modifiedParameters.coinCount.enabled)
		{
			modifiedCoinCount = modifiedParameters.coinCount;
		}
		if (modifiedParameters.itemStackCount.enabled)
		{
			modifiedItemStackCount = modifiedParameters.itemStackCount;
		}
		modifiedItemCountScalar = modifiedParameters.itemCountScalar;
		modifiedCoinCountScalar = modifiedParameters.coinCountScalar;
		rarityChooser.SetChanceModifiers(modifiedParameters.rarityChooser);
		itemTypeChooser.SetChanceModifiers(modifiedParameters.itemTypeChooser);
		equipmentTypeChooser.SetChanceModifiers(modifiedParameters.equipmentTypeChooser);
		materialTypeChooser.SetChanceModifiers(modifiedParameters.materialTypeChooser);
		armorEquipmentSlotChooser.SetChanceModifiers(modifiedParameters.armorEquipmentSlotChooser);
		weaponEquipmentSlotChooser.SetChanceModifiers(modifiedParameters.weaponEquipmentSlotChooser);
		recipeTypeChooser.SetChanceModifiers(modifiedParameters.recipeTypeChooser);
		elementChooser.SetChanceModifiers(modifiedParameters.elementChooser);
	}

	public void Reset()
	{
		modifiedItemCount = null;
		modifiedCoinCount = null;
		modifiedItemStackCount = null;
		modifiedItemCountScalar = itemCountScalar;
		modifiedCoinCountScalar = coinCountScalar;
		rarityChooser.ResetChanceModifiers();
		itemTypeChooser.ResetChanceModifiers();
		equipmentTypeChooser.ResetChanceModifiers();
		materialTypeChooser.ResetChanceModifiers();
		armorEquipmentSlotChooser.ResetChanceModifiers();
		weaponEquipmentSlotChooser.ResetChanceModifiers();
		recipeTypeChooser.ResetChanceModifiers();
		elementChooser.ResetChanceModifiers();
	}

	public int GetItemCount()
	{
		// Truncates: a roll of 3 with scalar 1.5 gives (int)4.5 = 4.
		return (int)((float)ItemCount.GetValue() * modifiedItemCountScalar);
	}

	public int GetCoinCount(int level)
	{
		// Level-scaled roll, floored at the toggle's minimum, then scaled and truncated: min 2,
		// roll 10, percent 0.5, scalar 1 gives max(2, 5) = 5.
		return (int)(Mathf.Max(CoinCount.MinValue(), (float)CoinCount.GetValue() * Character.LevelPercent(level)) * modifiedCoinCountScalar);
	}

	public int GetItemStackCount()
	{
		return ItemStackCount.GetValue();
	}

	public int GetAverageItemCount()
	{
		// Counts pieces, not throws: average stack 1.5 times average count 3 times scalar 1 is
		// 4.5, truncated to 4.
		return (int)(ItemStackCount.AverageValueFloat() * ItemCount.AverageValueFloat() * modifiedItemCountScalar);
	}

	public int GetAverageCoinCount(int level)
	{
		return (int)(Mathf.Max(CoinCount.MinValue(), CoinCount.AverageValueFloat() * Character.LevelPercent(level)) * modifiedCoinCountScalar);
	}

	public float GetAverageSpawnValue(int level)
	{
		// Average pieces times average value per item, plus average coins times one coin's value.
		return (float)GetAverageItemCount() * GetAverageItemSpawnValue(level) + (float)GetAverageCoinCount(level) * CoinFactory.GetAverageSpawnValue();
	}

	private float GetAverageItemSpawnValue(int level)
	{
		// Sums each factory's average value at this level weighted by that item type's normalized
		// chance from GetChance.
		return itemTypeChooser.GetChance(ItemType.Equipment) * EquipmentFactory.GetAverageSpawnValue(level, rarityChooser, equipmentTypeChooser, armorEquipmentSlotChooser, weaponEquipmentSlotChooser) + itemTypeChooser.GetChance(ItemType.Material) * MaterialFactory.GetAverageSpawnValue(level, materialTypeChooser, rarityChooser) + itemTypeChooser.GetChance(ItemType.Gem) * GemFactory.GetAverageSpawnValue(level, rarityChooser) + itemTypeChooser.GetChance(ItemType.Coin) * CoinFactory.GetAverageSpawnValue() + itemTypeChooser.GetChance(ItemType.Recipe) * RecipeFactory.GetAverageSpawnValue();
	}
}
