/*
 * Turns spawn requests into timed showers of item and coin objects. Each request resets the one
 * shared ItemSpawnerParameters to the spawn type's base odds plus matching modifiers, reads the
 * item and coin counts, and runs two coroutines that throw objects one by one over duration
 * seconds. Each throw rolls item type, rarity and subtype through the parameters' choosers,
 * instantiates the matching prefab under this spawner with its rarity effect and pushes it. Awake
 * publishes Instance and configures the static factories, so it must run before any spawn.
 */
using System;
using System.Collections;
using UnityEngine;

public class ItemSpawner : Spawner
{
	public ItemSpawnType spawnType;

	public FloatToggle torque;

	public Vector2Toggle force;

	public bool ignoreRarityMinLevel;

	public float duration;

	public RandomAudioClipCollection spawnSounds;

	public ItemObject defaultItemObject;

	public ItemTypeObject[] itemObjects;

	public RarityEffect[] rarityEffects;

	public int gemSocketMinLevel;

	public AttributeTypeLevel[] attributeTypeMinLevels;

	public RarityAbilityEffect[] foodRarityAbilityEffects;

	public ItemSpawnerParameters parameters;

	public ItemSpawnModifier[] spawnModifiers;

	public static ItemSpawner Instance { get; private set; }

	protected override void Awake()
	{
		// Instance is set before base.Awake seeds random, and factory setup plus sprite loading
		// come before any spawn can roll items.
		Instance = this;
		base.Awake();
		FoodFactory.SetAbilityEffects(foodRarityAbilityEffects);
		EquipmentFactory.SetGemSocketMinLevel(gemSocketMinLevel);
		EquipmentFactory.SetAttributeTypeMinLevel(attributeTypeMinLevels);
		LoadAllSprites();
	}

	public override void Spawn(int level, Vector2 position)
	{
		// Spawns from the base class, such as a click, use the inspector spawnType with no extra
		// modifiers.
		Spawn(level, position, spawnType, null);
	}

	public void Spawn(ItemSpawnBlock itemSpawnBlock)
	{
		// Level comes from this spawner's level field; the block gives position, spawn type and a
		// callback that edits the parameters.
		Spawn(level, itemSpawnBlock.transform.position, itemSpawnBlock.GetItemSpawnType(), itemSpawnBlock.ModifySpawnParameters);
	}

	public void Spawn(int level, Vector2 position, ItemSpawnType spawnType, Action<ItemSpawnerParameters> modifySpawnParameters = null)
	{
		// Parameters are shared and reset on every call, so each spawn starts from the base odds
		// plus only its own modifiers, and sets them again before each throw in case another
		// spawn has set them since.
		Action setSpawnParameters = delegate
		{
			UpdateSpawnParameters(spawnType);
			if (modifySpawnParameters != null)
			{
				modifySpawnParameters(parameters);
			}
		};
		setSpawnParameters();
		// Counts are read once here, after setup; the item and coin coroutines then run side by
		// side.
		StartCoroutine(SpawnMultiple(position, parameters.GetItemCount(), delegate
		{
			setSpawnParameters();
			SpawnSingle(level, position);
		}));
		StartCoroutine(SpawnMultiple(position, parameters.GetCoinCount(level), delegate
		{
			setSpawnParameters();
			SpawnSingle(level, position, ItemType.Coin);
		}));
		Debug.Log(string.Format("{0} Spawn value: {1}", spawnType, GetAverageSpawnValue(level)));
	}

	private IEnumerator SpawnMultiple(Vector2 position, int count, Action spawnSingle)
	{
		float timeBetweenSpawn = 0f;
		if (count > 0)
		{
			// Gap is duration / count, so 2 seconds and 4 items gives 0.5; the first throw is
			// immediate and count 0 skips both division and loop.
			timeBetweenSpawn = duration / count;
		}
		for (int i = 0; i < count; i++)
		{
			spawnSingle();
			yield return new WaitForSeconds(timeBetweenSpawn);
		}
	}

	protected override void SpawnSingle(int level, Vector2 position)
	{
		SpawnSingle(level, position, () => GetItem(level));
	}

	private void SpawnSingle(int level, Vector2 position, ItemType itemType)
	{
		SpawnSingle(level, position, () => GetItem(level, itemType));
	}

	private void SpawnSingle(int level, Vector2 position, Func<Item> getItem)
	{
		// The item is rolled at throw time, from the shared parameters as they are then.
		Item item = getItem();
		if (item.itemType == ItemType.Equipment && ((Equipment)item).level == 1)
		{
			Debug.Log("Level 1 item spawned");
		}
		ItemObject itemObject = InstantiateItemObject(item, position);
		// Force and torque are applied once on creation; the sound is the instantiated prefab's
		// spawnSound.
		itemObject.Rigidbody2D.AddForce(force.GetValue());
		itemObject.Rigidbody2D.AddTorque(torque.GetValue());
		AudioSourceManager.Instance.PlaySound(itemObject.spawnSound.GetAudioClip(), position, 0.2f);
	}

	public ItemObject InstantiateItemObject(Item item)
	{
		// Parented under the spawner, so Spawner.Clear removes it; the prefab comes from
		// GetItemObject, with defaultItemObject when no entry matches.
		ItemObject itemObject = UnityEngine.Object.Instantiate(GetItemObject(item.itemType), transform);
		itemObject.SetVisualEffect(GetRarityEffect(item));
		itemObject.dormantCooldown.Trigger();
		itemObject.SetItem(item);
		return itemObject;
	}

	public ItemObject InstantiateItemObject(Item item, Vector2 position)
	{
		ItemObject result = InstantiateItemObject(item);
		result.transform.position = position;
		return result;
	}

	public override float GetAverageSpawnValue(int level)
	{
		return parameters.GetAverageSpawnValue(level);
	}

	public Item GetVendorItem(int level)
	{
		// Rewrites the shared parameters; a drop still running sets its own again before its next
		// throw.
		UpdateSpawnParameters(ItemSpawnType.Vendor);
		return GetItem(level);
	}

	public Item GetSlotMachineItem(int level, SlotIconType slotIconType)
	{
		UpdateSpawnParameters(slotIconType.ToItemSpawnType());
		return GetItem(level);
	}

	private Item GetItem(int level)
	{
		return GetItem(level, parameters.itemTypeChooser.Roll());
	}

	private Item GetItem(int level, ItemType itemType)
	{
		Item item = null;
		switch (itemType)
		{
		case ItemType.Equipment:
			// Only the equipment factory is passed the seeded random from Spawner.
			item = EquipmentFactory.GetEquipment(level, GetRarity(level), parameters.equipmentTypeChooser, parameters.armorEquipmentSlotChooser, parameters.weaponEquipmentSlotChooser, random);
			break;
		case ItemType.Gem:
			item = GemFactory.GetGem(GetRarity(level), parameters.elementChooser);
			break;
		case ItemType.Material:
			item = MaterialFactory.GetMaterial(GetRarity(level), parameters.materialTypeChooser, parameters.elementChooser);
			break;
		case ItemType.Coin:
			item = CoinFactory.GetCoin();
			break;
		case ItemType.Food:
			item = FoodFactory.GetFood(GetRarity(level));
			break;
		case ItemType.Recipe:
			item = RecipeFactory.GetRecipe(parameters.recipeTypeChooser.Roll());
			break;
		}
		// Stack size is rolled only for stackable items.
		if (item.stackable)
		{
			item.stackCount = parameters.GetItemStackCount();
		}
		return item;
	}

	private void UpdateSpawnParameters(ItemSpawnType spawnType)
	{
		// Reset drops earlier modifiers, then every matching modifier is applied in array order,
		// so later matches overwrite scalars and enabled counts.
		parameters.Reset();
		parameters.ItemSpawnType = spawnType;
		foreach (ItemSpawnModifier itemSpawnModifier in spawnModifiers)
		{
			if (itemSpawnModifier.spawnType == spawnType)
			{
				parameters.Modify(itemSpawnModifier.parameters);
			}
		}
	}

	private ItemObject GetItemObject(ItemType itemType)
	{
		foreach (ItemTypeObject itemTypeObject in itemObjects)
		{
			if (itemTypeObject.itemType == itemType)
			{
				return itemTypeObject.itemObject;
			}
		}
		return defaultItemObject;
	}

	public void SetLuckChance(float luckChance)
	{
		if (parameters != null)
		{
			// Reset never touches upgradeChance, so this value stays in effect across later spawns
			// until set again.
			parameters.rarityChooser.upgradeChance = luckChance;
		}
	}

	private GameObject GetRarityEffect(Item item)
	{
		// Coins never get an effect; others get the first rarity match, or null.
		if (item.itemType != ItemType.Coin)
		{
			foreach (RarityEffect rarityEffect in rarityEffects)
			{
				if (item.rarity == rarityEffect.rarity)
				{
					return rarityEffect.effect;
				}
			}
		}
		return null;
	}

	private Rarity GetRarity(int level)
	{
		// The clamp is skipped by the inspector flag or when the spawn type last written by
		// UpdateSpawnParameters is a material-block spawn.
		if (ignoreRarityMinLevel || parameters.ItemSpawnType.IgnoresRarityMinLevel())
		{
			return parameters.rarityChooser.Roll();
		}
		return parameters.rarityChooser.Roll().Clamp(level);
	}

	private void LoadAllSprites()
	{
		EquipmentFactory.LoadSprites();
		GemFactory.LoadSprites();
		MaterialFactory.LoadSprites();
		CoinFactory.LoadSprite();
		FoodFactory.LoadSprites();
		RecipeFactory.LoadSprites();
	}
}
