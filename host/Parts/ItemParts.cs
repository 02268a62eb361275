/*
 * Builds the item side of the scene: the ItemSpawner with its base spawn parameters and one
 * modifier per spawn type it handles, the inventory and equipment windows with their toggle
 * buttons, the coin display, the collect notice and the cursor with its tooltips. Odds turns
 * (value, chance) tuples into a chooser, and Kinds, Slots, Materials, Only and AtLeast each wrap
 * it for one chooser type. Modifier builds every modifier from empty choosers and fixed counts,
 * and its callback changes only what that spawn type needs. The prefabs are built through
 * Make.Prefab and Make.UiPrefab and stored in component fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Parts of the game scene: the item spawner with its item prefabs, the inventory, the equipment window, the cursor with its tooltips, the collect notices and the empty canvas space.
/// </summary>
public static class ItemParts
{
    public static void Build(GameObject ui)
    {
        // Spawner is passed as the Add callback, so it fills the ItemSpawner right after it is
        // added to the new root.
        Make.Root("ItemSpawner").Add<ItemSpawner>(Spawner);

        // The EventTrigger is added first, and CanvasEmptySpace then goes on the same object.
        ui.At<EventTrigger>("CanvasEmptySpace").gameObject.Add<CanvasEmptySpace>();

        GameObject inventory = ui.Child("Inventory");
        inventory.WindowFrame().Child("Items");
        // Items is made under the window frame before Inventory is added. slots asks for 20, and
        // inventorySlot gets the slot prefab built by InventorySlotPrefab.
        inventory.Add<Inventory>(i =>
        {
            i.slots = 20;
            i.inventorySlot = InventorySlotPrefab();
            i.openSounds = Ui.Sounds("InventoryOpen");
            i.closeSounds = Ui.Sounds("InventoryClose");
        });
        // Inventory and PlayerEquipment are both passed as Window, so both derive from it. The
        // button itself is built on a separate ui child.
        ToggleButton(ui.Child("InventoryButton"), inventory.GetComponent<Inventory>(), TutorialCollectableType.Inventory);

        GameObject equipment = ui.Child("PlayerEquipment");
        EquipmentPanel(equipment.WindowFrame().Child("BottomPanel"));
        equipment.Add<PlayerEquipment>(e =>
        {
            e.positiveColor = Color.green;
            e.negativeColor = Color.red;
            e.openSounds = Ui.Sounds("EquipmentOpen");
            e.closeSounds = Ui.Sounds("EquipmentClose");
        });
        ToggleButton(ui.Child("EquipmentButton"), equipment.GetComponent<PlayerEquipment>(), TutorialCollectableType.Equipment);

        GameObject coins = ui.Child("PlayerCoins");
        coins.ShadowText("ValueText");
        coins.Add<Animator>();
        coins.Add<PlayerCoinDisplay>(c => c.percentChange = 0.1f);

        ui.At<ItemCollection>("ItemCollection", c => c.itemCollectionNotification = NoticePrefab());

        Cursor(ui.Child("Cursor"));
    }

    // ---- The item spawner: odds, counts and the thrown item objects ----

    static void Spawner(ItemSpawner s)
    {
        s.level = 1;
        s.seed = "items";
        s.useRandomSeed = false;
        s.spawnType = ItemSpawnType.Default;
        // Each spawned item gets a random spin between -30 and 30. Its push is -100 to 100
        // sideways and 150 to 250 upward, so the y part is never negative.
        s.torque = new FloatToggle { random = true, randomValueRange = new RandomFloatRange { minValue = -30, maxValue = 30 } };
        s.force = new Vector2Toggle { random = true, randomValueRange = new RandomVector2Range { minValue = new Vector2(-100, 150), maxValue = new Vector2(100, 250) } };
        s.duration = 0.5f;
        s.spawnSounds = Ui.Sounds("ItemSpawn");
        // Coins get their own smaller object with radius 0.15. Every other item type falls back to
        // the default object with radius 0.25.
        s.defaultItemObject = ItemObjectPrefab("ItemObject", 0.25f);
        s.itemObjects = new[] { new ItemTypeObject { itemType = ItemType.Coin, itemObject = ItemObjectPrefab("CoinObject", 0.15f) } };
        // Each Rarity value gets one particle effect prefab, named RarityEffect followed by the
        // rarity.
        s.rarityEffects = Array.ConvertAll(Rarities(), r => new RarityEffect(r, Make.Prefab("RarityEffect" + r, go => go.Add<ParticleSystem>())));
        s.gemSocketMinLevel = 5;
        // Health, Armor and Power are available from level 1, Crit from level 5 and Dodge from
        // level 10.
        s.attributeTypeMinLevels = new[]
        {
            new AttributeTypeLevel(AttributeType.Health, 1), new AttributeTypeLevel(AttributeType.Armor, 1),
            new AttributeTypeLevel(AttributeType.Power, 1), new AttributeTypeLevel(AttributeType.Crit, 5),
            new AttributeTypeLevel(AttributeType.Dodge, 10)
        };
        // Food heals over time, more for rarer food.
        s.foodRarityAbilityEffects = Array.ConvertAll(Rarities(), r => new RarityAbilityEffect(r,
            PlayerParts.Effect<AbilityEffectPeriodic>("Well Fed " + r, AbilityEffectType.Periodic, 10 * ((int)r + 1), 5, e =>
            {
                // For a rarity whose int value is n, the effect is worth 10 * (n + 1) over 5
                // seconds in 5 ticks, so n = 2 gives 30. Beneficial and Healing replace the
                // Detrimental and Damage-free defaults that Effect sets.
                e.abilityBehavior = AbilityBehavior.Beneficial;
                e.valueType = AbilityValueType.Healing;
                e.ticks = 5;
            })));
        // The base parameters give 1 to 3 items, 2 to 10 coins, stacks of exactly 1 and scalars of
        // 1. The rarity weights roughly halve at each step, from Common at 50 down to Artifact at
        // 1, and every standard element weighs 1.
        s.parameters = new ItemSpawnerParameters
        {
            itemCount = Count(1, 3),
            coinCount = Count(2, 10),
            itemStackCount = Count(1),
            itemCountScalar = 1,
            coinCountScalar = 1,
            rarityChooser = Odds<RarityProbabilityChooser, RarityProbability, Rarity>(
                (Rarity.Common, 50), (Rarity.Good, 25), (Rarity.Rare, 12), (Rarity.Epic, 6), (Rarity.Legendary, 3), (Rarity.Artifact, 1)),
            itemTypeChooser = Kinds((ItemType.Equipment, 5), (ItemType.Gem, 2), (ItemType.Material, 3),
                (ItemType.Coin, 0), (ItemType.Food, 0), (ItemType.Recipe, 0)),
            equipmentTypeChooser = Odds<EquipmentTypeProbabilityChooser, EquipmentTypeProbability, EquipmentType>(
                (EquipmentType.Armor, 1), (EquipmentType.Weapon, 1)),
            armorEquipmentSlotChooser = Slots((EquipmentSlot.Head, 1), (EquipmentSlot.Chest, 1), (EquipmentSlot.Hands, 1),
                (EquipmentSlot.Waist, 1), (EquipmentSlot.Legs, 1), (EquipmentSlot.Feet, 1)),
            weaponEquipmentSlotChooser = Slots((EquipmentSlot.MainHand, 1), (EquipmentSlot.OneHand, 2), (EquipmentSlot.OffHand, 1)),
            materialTypeChooser = Materials((MaterialType.Mineral, 3), (MaterialType.Aether, 1)),
            recipeTypeChooser = Odds<RecipeTypeProbabilityChooser, RecipeTypeProbability, RecipeType>((RecipeType.Alchemy, 1)),
            elementChooser = Odds<ElementProbabilityChooser, ElementProbability, Element>(
                Array.ConvertAll(ElementExtensionMethods.standardElements, e => (e, 1f)))
        };
        // Each modifier fixes the item and coin counts for one spawn type, and its callback
        // overrides only the choosers that type changes. For example, EnemyBoss gets exactly 4
        // items and 20 coins from Rare upward, and SlotMachineCoin gets coins only, in stacks of
        // 25.
        List<ItemSpawnModifier> modifiers = new List<ItemSpawnModifier>
        {
            Modifier(ItemSpawnType.DestructibleBlock, 1, 1, p => p.itemTypeChooser = Kinds((ItemType.Equipment, 0))),
            Modifier(ItemSpawnType.Breakable, 1, 3),
            Modifier(ItemSpawnType.AlchemyRecipe, 1, 0, p => p.itemTypeChooser = Only(ItemType.Recipe)),
            Modifier(ItemSpawnType.Enemy, 1, 2),
            Modifier(ItemSpawnType.EnemyElite, 2, 5, p => p.rarityChooser = AtLeast(Rarity.Good)),
            Modifier(ItemSpawnType.EnemyBoss, 4, 20, p => p.rarityChooser = AtLeast(Rarity.Rare)),
            Modifier(ItemSpawnType.EnemyCoin, 0, 2),
            Modifier(ItemSpawnType.EnemyBossFood, 3, 0, p => p.itemTypeChooser = Only(ItemType.Food)),
            Modifier(ItemSpawnType.Vendor, 0, 0, p => p.itemTypeChooser = Kinds((ItemType.Coin, 0), (ItemType.Food, 0), (ItemType.Recipe, 0))),
            Modifier(ItemSpawnType.SlotMachineCoin, 0, 0, p => { p.itemTypeChooser = Only(ItemType.Coin); p.itemStackCount = Count(25); }),
            Modifier(ItemSpawnType.SlotMachineGem, 0, 0, p => p.itemTypeChooser = Only(ItemType.Gem)),
            Modifier(ItemSpawnType.SlotMachineMineral, 0, 0, p =>
            {
                p.itemTypeChooser = Only(ItemType.Material);
                p.materialTypeChooser = Materials((MaterialType.Mineral, 1), (MaterialType.Aether, 0));
            }),
            Modifier(ItemSpawnType.SlotMachineItem, 0, 0, p => p.itemTypeChooser = Only(ItemType.Equipment)),
            // The gem block forces its element itself (ItemSpawnBlock.ModifySpawnParameters).
            Modifier(ItemSpawnType.GemBlock, 1, 0, p => p.itemTypeChooser = Only(ItemType.Gem)),
        };
        // Chests of a rarity drop at least that rarity (then clamped by level), more items and coins the rarer.
        foreach (Rarity r in Rarities())
        {
            // ChestCommon + n, MineralBlockCommon + n and PlantBlockCommon + n assume those spawn
            // types follow in Rarity order, one per value. For n = 2 a chest drops 4 items and 30
            // coins. r is a fresh variable on each pass, so each lambda keeps its own rarity.
            int n = (int)r;
            modifiers.Add(Modifier(ItemSpawnType.ChestCommon + n, 2 + n, 10 * (n + 1), p => p.rarityChooser = AtLeast(r)));
            // Mineral blocks drop a mineral of their rarity; plant blocks aether of their element (forced by the block).
            modifiers.Add(Modifier(ItemSpawnType.MineralBlockCommon + n, 1, 0, p =>
            {
                p.itemTypeChooser = Only(ItemType.Material);
                p.materialTypeChooser = Materials((MaterialType.Mineral, 1), (MaterialType.Aether, 0));
                // Together these three leave only material, only mineral, and only the block's own
                // rarity r.
                p.rarityChooser = AtLeast(r, r);
            }));
            modifiers.Add(Modifier(ItemSpawnType.PlantBlockCommon + n, 1, 0, p =>
            {
                p.itemTypeChooser = Only(ItemType.Material);
                p.materialTypeChooser = Materials((MaterialType.Mineral, 0), (MaterialType.Aether, 1));
                // Plant blocks stack n + 1 aether, so n = 0 gives 1 and n = 2 gives 3.
                p.itemStackCount = Count(n + 1);
            }));
        }
        s.spawnModifiers = modifiers.ToArray();
    }

    /// <summary>
    /// A spawn modifier: its item and coin counts replace the base ones; odds sets the chance multipliers (choosers
    /// left empty change nothing) and any stack count.
    /// </summary>
    static ItemSpawnModifier Modifier(ItemSpawnType type, int items, int coins, Action<ItemSpawnerParameters> odds = null)
    {
        // Every chooser starts empty, and itemStackCount is a fresh IntToggle that never goes
        // through Count, so a modifier changes only what odds sets. The item and coin counts are
        // always fixed, because Count gets no max here.
        ItemSpawnerParameters p = new ItemSpawnerParameters
        {
            itemCount = Count(items),
            coinCount = Count(coins),
            itemStackCount = new IntToggle(),
            itemCountScalar = 1,
            coinCountScalar = 1,
            rarityChooser = Odds<RarityProbabilityChooser, RarityProbability, Rarity>(),
            itemTypeChooser = Kinds(),
            equipmentTypeChooser = Odds<EquipmentTypeProbabilityChooser, EquipmentTypeProbability, EquipmentType>(),
            armorEquipmentSlotChooser = Slots(),
            weaponEquipmentSlotChooser = Slots(),
            materialTypeChooser = Materials(),
            recipeTypeChooser = Odds<RecipeTypeProbabilityChooser, RecipeTypeProbability, RecipeType>(),
            elementChooser = Odds<ElementProbabilityChooser, ElementProbability, Element>()
        };
        // odds runs after the defaults are in place, so anything it assigns replaces them.
        odds?.Invoke(p);
        return new ItemSpawnModifier { spawnType = type, parameters = p };
    }

    static IntToggle Count(int min, int max = -1)
    {
        // A negative max, which is the -1 default, means a fixed count. Count(25) always gives 25,
        // while Count(1, 3) gives a random count from 1 to 3. A range that ends below 0 can't be
        // expressed.
        return max < 0
            ? new IntToggle { enabled = true, value = min }
            : new IntToggle { enabled = true, random = true, randomValueRange = new RandomIntRange { minValue = min, maxValue = max } };
    }

    /// <summary>
    /// The new() constraints let the helper create the chooser and each probability. Entries keep
    /// their given order, and a call with no entries yields an empty list, which Modifier relies
    /// on.
    /// </summary>
    static C Odds<C, P, T>(params (T type, float chance)[] entries) where C : ProbabilityChooser<P, T>, new() where P : Probability<T>, new()
    {
        C chooser = new C { probabilities = new List<P>() };
        foreach ((T type, float chance) in entries)
            chooser.probabilities.Add(new P { type = type, chance = chance });
        return chooser;
    }

    static ItemTypeProbabilityChooser Kinds(params (ItemType, float)[] entries)
    {
        return Odds<ItemTypeProbabilityChooser, ItemTypeProbability, ItemType>(entries);
    }

    /// <summary>
    /// Multipliers that leave only this item type.
    /// </summary>
    static ItemTypeProbabilityChooser Only(ItemType type)
    {
        // Every ItemType value gets an entry: 1 for type and 0 for the rest. Only(ItemType.Gem),
        // for example, gives Gem 1 and every other type 0.
        return Kinds(Array.ConvertAll((ItemType[])Enum.GetValues(typeof(ItemType)), t => (t, t == type ? 1f : 0f)));
    }

    /// <summary>
    /// Multipliers that leave only the rarities from min to max.
    /// </summary>
    static RarityProbabilityChooser AtLeast(Rarity min, Rarity max = Rarity.Artifact)
    {
        // Rarities are compared by enum value. AtLeast(Rarity.Rare) gives 1 to Rare and to every
        // rarity up to Artifact, and 0 to those below.
        return Odds<RarityProbabilityChooser, RarityProbability, Rarity>(
            Array.ConvertAll(Rarities(), r => (r, r >= min && r <= max ? 1f : 0f)));
    }

    static EquipmentSlotProbabilityChooser Slots(params (EquipmentSlot, float)[] entries)
    {
        return Odds<EquipmentSlotProbabilityChooser, EquipmentSlotProbability, EquipmentSlot>(entries);
    }

    static MaterialTypeProbabilityChooser Materials(params (MaterialType, float)[] entries)
    {
        return Odds<MaterialTypeProbabilityChooser, MaterialTypeProbability, MaterialType>(entries);
    }

    static Rarity[] Rarities()
    {
        return (Rarity[])Enum.GetValues(typeof(Rarity));
    }

    static RarityColor[] RarityColors()
    {
        // This per-rarity color table is built fresh for each user: the costume icon, the collect
        // notice and the item tooltip.
        return Array.ConvertAll(Rarities(), r => new RarityColor { rarity = r, color = r.ToColor(1) });
    }

    /// <summary>
    /// A thrown item: sprite (and two more for stacks), body, trigger, a short dormant time and its effects.
    /// </summary>
    static ItemObject ItemObjectPrefab(string name, float radius)
    {
        return Make.Prefab<ItemObject>(name, go =>
        {
            // Items sit on the Item layer, while the player's collector trigger uses ItemOnly.
            go.layer = (int)GameLayer.Item;
            go.Add<SpriteRenderer>();
            // The two extra sprites sit 0.1 up and 0.1 to either side. At keeps their existing z.
            go.At<SpriteRenderer>("SubSprite1").gameObject.At(0.1f, 0.1f);
            go.At<SpriteRenderer>("SubSprite2").gameObject.At(-0.1f, 0.1f);
            go.Add<Rigidbody2D>(r => r.drag = 0.5f);
            // The radius comes from the caller: 0.25 for ItemObject and 0.15 for CoinObject.
            go.Add<CircleCollider2D>(c => c.radius = radius);
            go.Add<ItemObject>(o =>
            {
                o.collectDrag = 5;
                o.collectSpeed = 40;
                o.collectDistance = 0.3f;
                o.collectStartDistance = 2;
                o.collectMaxScale = 1;
                o.collectPop = new RandomFloatRange { minValue = 100, maxValue = 200 };
                o.collectTorque = new RandomFloatRange { minValue = -50, maxValue = 50 };
                o.dormantCooldown = new Cooldown(0.5f);
                // Effect and sound names are built from name, such as CoinObjectPickup and
                // CoinObjectSpawn for the coin.
                o.pickupEffect = Make.Prefab(name + "Pickup", e => e.Add<ParticleSystem>());
                o.collectEffect = Make.Prefab(name + "Collect", e => e.Add<ParticleSystem>());
                o.spawnSound = Ui.Sounds(name + "Spawn");
                o.collectStartSound = Ui.Sounds(name + "CollectStart");
                o.collectEndSound = Ui.Sounds(name + "CollectEnd");
            });
        });
    }

    // ---- Slots, windows and buttons ----

    /// <summary>
    /// The icon an item slot finds: an Image with its StackCount, and with costume the costume badge.
    /// </summary>
    static void ItemIcon(GameObject slot, string path = "ItemIcon", bool costume = false)
    {
        // Without costume, the icon gets ItemIcon and returns early. With costume, the CostumeIcon
        // children are built first, then CostumeIcon and ItemIconCostume are added.
        GameObject icon = slot.Child(path);
        icon.Add<Image>();
        icon.ShadowText("StackCount");
        if (!costume)
        {
            icon.Add<ItemIcon>();
            return;
        }
        icon.Image("CostumeIcon/GlowImage");
        icon.Image("CostumeIcon/IconImage");
        icon.At<CostumeIcon>("CostumeIcon", c => { c.glowAlpha = 0.5f; c.iconAlpha = 1; c.rarityColors = RarityColors(); });
        icon.Add<ItemIconCostume>();
    }

    static InventorySlot InventorySlotPrefab()
    {
        // UiPrefab gives the root a RectTransform, so every child that Child makes under it gets
        // one too.
        return Make.UiPrefab("InventorySlot", slot =>
        {
            slot.Add<EventTrigger>();
            slot.Child("BorderHighlight");
            slot.Image("RarityHighlight");
            ItemIcon(slot, costume: true);
            // The chained assignment turns canPick, canPlace and canStack all on.
            slot.Add<InventorySlot>(s => s.canPick = s.canPlace = s.canStack = true);
        }).GetComponent<InventorySlot>();
    }

    /// <summary>
    /// The equipment window's panel: a slot per PlayerEquipmentSlot, the level and rarity averages, the weapon's
    /// damage and element chances, and the attribute columns.
    /// </summary>
    static void EquipmentPanel(GameObject bottom)
    {
        // Each PlayerEquipmentSlot value gets one slot, named after it with Slot appended.
        // playerSlot is a fresh variable on each pass, so each callback stores its own slot.
        foreach (PlayerEquipmentSlot playerSlot in Enum.GetValues(typeof(PlayerEquipmentSlot)))
        {
            GameObject slot = bottom.Child("Slots/" + playerSlot + "Slot");
            slot.Add<EventTrigger>();
            slot.Image("SlotIcon");
            slot.Child("Highlight");
            slot.Image("RarityHighlight");
            ItemIcon(slot, costume: true);
            slot.Add<UIPlayerEquipmentSlot>(s => { s.canPick = s.canPlace = true; s.playerEquipmentSlot = playerSlot; });
        }
        // Child makes each shared parent, such as MiscInfo or LeftValuePanel, once and reuses it
        // for the later paths.
        foreach (string panel in new[] { "EquipmentLevelPanel", "EquipmentRarityPanel" })
            bottom.At<Text>("MiscInfo/" + panel + "/ValueText");
        foreach (string text in new[] { "LeftValuePanel/FireText", "LeftValuePanel/WaterText", "LeftValuePanel/DamageText",
            "RightValuePanel/NatureText", "RightValuePanel/ShadowText", "RightValuePanel/SpiritText" })
            bottom.At<Text>("WeaponInfo/" + text);
        // Three panels times every AttributeType value means each attribute gets a player text, an
        // equipment text and an effects text.
        foreach (string panel in new[] { "PlayerValuePanel", "EquipmentValuePanel", "EffectsValuePanel" })
            foreach (AttributeType type in Enum.GetValues(typeof(AttributeType)))
                bottom.At<Text>("AttributesInfo/" + panel + "/" + type + "Text");
    }

    static void ToggleButton(GameObject go, Window window, TutorialCollectableType type)
    {
        go.Button("Button");
        go.Add<Animator>();
        // inputName is the tutorial type's name, so the inventory button gets Inventory and the
        // equipment button gets Equipment.
        go.Add<WindowToggleButton>(b => { b.window = window; b.tutorialCollectableType = type; b.inputName = type.ToString(); });
    }

    // ---- Notices ----

    static ItemCollectionNotification NoticePrefab()
    {
        return Make.UiPrefab("ItemCollectionNotification", notice =>
        {
            notice.Image("ItemIcon/Glow");
            notice.Image("ItemIcon/Image");
            // TextBack is made here on the way to TextFront, and the next line finds that object
            // and adds its own Text.
            notice.At<Text>("TextBack/TextFront");
            notice.At<Text>("TextBack");
            notice.Add<Animator>(a => a.AddEvent("FadeAway", "Destroy", 0.5f));
            notice.Add<ItemCollectionNotification>(n =>
            {
                // The sub-notice prefab is built inside this callback and stored on the notice, so
                // the notice prefab carries its own sub-notice prefab.
                n.itemCollectionSubNotification = Make.UiPrefab("ItemCollectionSubNotification", sub =>
                {
                    sub.At<Text>("TextBack/TextFront");
                    sub.At<Text>("TextBack");
                    sub.Add<Animator>();
                    sub.Add<ItemCollectionSubNotification>();
                }).GetComponent<ItemCollectionSubNotification>();
                n.displayTime = new Cooldown(2);
                n.spawnDelay = 0.5f;
                n.spawnSizeScalar = 0.5f;
                n.spawnSpeedScalar = 2;
                n.spawnOffsetScalar = new RandomFloatRange { minValue = -20, maxValue = 20 };
                n.rarityColors = RarityColors();
            });
        }).GetComponent<ItemCollectionNotification>();
    }

    // ---- The cursor and its tooltips ----

    static void Cursor(GameObject cursor)
    {
        // The carried item uses a plain icon at SelectedItem, without the costume badge.
        ItemIcon(cursor, "SelectedItem");
        GameObject tooltips = cursor.Child("Tooltips");
        tooltips.Add<HorizontalLayoutGroup>();
        tooltips.Add<TooltipContainer>(t => { t.selectedItemSize = 32; t.padding = 8; });

        GameObject ability = tooltips.Child("AbilityTooltip");
        foreach (string text in new[] { "NameText", "InfoPanel/TypeText", "InfoPanel/CooldownText", "DescriptionText" })
            ability.At<Text>(text);
        ability.Add<AbilityTooltip>();

        GameObject item = tooltips.Child("ItemTooltip");
        item.At<Text>("Name");
        item.At<Text>("Level");
        item.Child("Details");
        item.Child("Attributes");
        item.Child("GemSockets");
        item.At<Text>("Value/Text");
        item.Add<ItemTooltip>(t =>
        {
            t.detail = Make.UiPrefab("Detail", d => { d.At<Text>("Left"); d.At<Text>("Right"); });
            t.attribute = Make.UiPrefab("Attribute", a => a.Add<Text>());
            // A fresh socket has its gem image disabled and its text reading Empty Socket.
            t.gemSocket = Make.UiPrefab("GemSocket", g => { g.Image("Socket/Gem").enabled = false; g.At<Text>("Text", x => x.text = "Empty Socket"); });
            t.rarityColors = RarityColors();
        });

        GameObject comparer = tooltips.Child("EquipmentComparer");
        comparer.Child("Panels");
        // The comparer holds a panel prefab, and that panel's EquipmentComparerPanel in turn holds
        // an entry prefab. Both are built here, nested in the callbacks.
        comparer.Add<EquipmentComparer>(c => c.panel = Make.UiPrefab("EquipmentComparerPanel", panel =>
            panel.Add<EquipmentComparerPanel>(p =>
            {
                p.entry = Make.UiPrefab("EquipmentComparerEntry", entry =>
                {
                    entry.ShadowText("Text");
                    entry.Add<EquipmentComparerEntry>();
                }).GetComponent<EquipmentComparerEntry>();
                p.positiveColor = Color.green;
                p.negativeColor = Color.red;
                p.minEntryValue = 0.05f;
            })).GetComponent<EquipmentComparerPanel>());

        // Cursor is added last, after its icon and every tooltip under it exist.
        cursor.Add<Cursor>(c =>
        {
            c.itemObjectTooltipDelay = 0.5f;
            c.pickSound = Ui.Sounds("ItemPick");
            c.placeSound = Ui.Sounds("ItemPlace");
        });
    }
}
