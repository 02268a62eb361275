/*
 * Exercises items through the same calls the game makes: factories build items from fixed
 * System.Random seeds, the spawner throws loot, the player picks items up, and inventory slots,
 * tooltips and station windows are driven by clicks and pointer events. Helpers fall into three
 * groups: building items, acting on the UI, and reading the UI back as strings that tests compare
 * with values recomputed from the items themselves. The Cursor holds the picked item between
 * clicks, so each click's effect depends on what the previous click left in it. Each test ends by
 * requiring no recorded errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs of items: loot, pickup, inventory and cursor, tooltips, equipping, gem sockets and costumes.
/// </summary>
public class ItemsTests : GameTest
{
    // ---- Items as the factories make them ----

    static EquipmentSlotProbabilityChooser Only(EquipmentSlot slot)
    {
        // A chooser whose only entry has chance 1, so the factory always rolls that slot.
        return new EquipmentSlotProbabilityChooser
        {
            probabilities = new List<EquipmentSlotProbability> { new EquipmentSlotProbability { type = slot, chance = 1 } }
        };
    }

    static Weapon NewWeapon(EquipmentSlot slot, Rarity rarity = Rarity.Rare, int level = 10, int seed = 1)
    {
        // A fixed seed makes the roll repeatable; tests pass different seeds where they need
        // distinct items.
        return WeaponFactory.GetWeapon(level, rarity, Only(slot), new System.Random(seed));
    }

    static Armor NewArmor(EquipmentSlot slot, Rarity rarity = Rarity.Rare, int level = 10, int seed = 1)
    {
        return ArmorFactory.GetArmor(level, rarity, Only(slot), new System.Random(seed));
    }

    static Gem NewGems(int count, Rarity rarity = Rarity.Good, Element element = Element.Water)
    {
        // The count is set after the factory call, so any amount can be built, including more than
        // one stack holds.
        Gem gem = GemFactory.GetGem(rarity, element);
        gem.stackCount = count;
        return gem;
    }

    static Coin Coins(int count)
    {
        Coin coins = CoinFactory.GetCoin();
        coins.stackCount = count;
        return coins;
    }

    /// <summary>
    /// A character of level 20, for whom the town's stations are open, with coins to spend.
    /// </summary>
    static CharacterSaveDataV3 WithCoins(int coins)
    {
        return new CharacterSaveDataV3("Tester") { newGame = false, level = 20, coins = coins };
    }

    /// <summary>
    /// Picks each item up as from the ground (the factories roll attributes only once the item spawner has woken).
    /// </summary>
    static void Carry(Player player, params Item[] items)
    {
        // Each pickup must succeed; a refused item fails the test here rather than later.
        foreach (Item item in items)
            Assert.True(player.TryPickUpItem(item));
    }

    // ---- The player's hands on the UI ----

    static void Enter(Component target)
    {
        // Sends the pointer event straight to the object's handlers, as a hover would, with no
        // event system needed.
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(null), ExecuteEvents.pointerEnterHandler);
    }

    static void Exit(Component target)
    {
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(null), ExecuteEvents.pointerExitHandler);
    }

    /// <summary>
    /// Opens a window with its HUD button.
    /// </summary>
    static void Open(Window window)
    {
        // Finds the single HUD toggle bound to this window and clicks its Button child; none or
        // several such toggles fail Single.
        UnityEngine.Object.FindObjectsOfType<WindowToggleButton>().Single(b => b.window == window).transform.Find("Button").GetComponent<Button>().Click();
        Assert.True(window.IsOpen());
    }

    /// <summary>
    /// The player stands at a town station and, once the town gives it the controls, holds up in the station's
    /// trigger until its window opens.
    /// </summary>
    static void Interact(Player player, TownInteractable station, Window window)
    {
        // Collector stops the body, so the player stays at the station's offset position while
        // waiting.
        Collector(player);
        player.transform.position = station.transform.position + (Vector3)station.playerPositionOffset;
        // Up is held as both button and axis, because the controls are read only once the town
        // hands them over.
        Input.SetButton("Vertical", true);
        Input.SetAxis("Vertical", 1);
        Assert.True(StandIn.RunUntil(() => player.CanStartInteract, 10f), "no controls");
        // The trigger message is sent once, with the player's circle collider as the other
        // collider.
        Touch(station, "OnTriggerStay2D", player.GetComponent<CircleCollider2D>());
        bool open = StandIn.RunUntil(window.IsOpen, 90f, 0.1f);
        // Input is released before the assert, so it is cleared whether or not the window opened.
        Input.SetButton("Vertical", false);
        Input.SetAxis("Vertical", 0);
        Assert.True(open, station + " did not open");
        StandIn.Run(0.1f);
    }

    static InventorySlot[] Slots(Inventory inventory)
    {
        // Inactive slots are included and returned in hierarchy order, so index 0 is the first bag
        // slot.
        return inventory.transform.Find("Window/Panel/Items").GetComponentsInChildren<InventorySlot>(true);
    }

    static UIPlayerEquipmentSlot Slot(PlayerEquipment equipment, PlayerEquipmentSlot slot)
    {
        // The slot's path comes from the enum name, so Head reads ".../Slots/HeadSlot".
        return equipment.transform.Find("Window/Panel/BottomPanel/Slots/" + slot + "Slot").GetComponent<UIPlayerEquipmentSlot>();
    }

    static string[] Details(ItemTooltip tooltip)
    {
        // Each Details row becomes "Left|Right"; a row with no right text reads like "Head|".
        return tooltip.transform.Find("Details").Cast<Transform>().Select(row => Text(row, "Left") + "|" + Text(row, "Right")).ToArray();
    }

    /// <summary>
    /// The "+v Type" rows of the positive attributes.
    /// </summary>
    static string[] Gains(Attributes attributes)
    {
        // Only positive attributes appear, in enum declaration order, each as, for example, "+5 "
        // followed by the type name.
        return Enum.GetValues(typeof(AttributeType)).Cast<AttributeType>().Where(t => attributes.GetValue(t) > 0)
            .Select(t => "+" + attributes.GetValue(t) + " " + t).ToArray();
    }

    /// <summary>
    /// The comparison entries for a difference in damage and attributes: signed, one decimal, zeros left out.
    /// </summary>
    static string[] Entries(Attributes difference, float damage)
    {
        // Damage comes first, then attributes in enum order; zeros are dropped, positives get a
        // "+", and negatives keep their own minus: 1.5 damage gives "+1.5 Damage" and -3 gives "-3
        // " followed by the type name.
        return new[] { (damage, "Damage") }.Concat(Enum.GetValues(typeof(AttributeType)).Cast<AttributeType>()
                .Select(t => ((float)difference.GetValue(t), t.ToString())))
            .Where(e => e.Item1 != 0).Select(e => (e.Item1 > 0 ? "+" : "") + e.Item1.ToString("0.#") + " " + e.Item2).ToArray();
    }

    static string Text(Component root, string path)
    {
        // Reads only the Text on the object at the path itself, not its children.
        return root.transform.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// The texts of the rows (Text components, front copies last) under a tooltip part.
    /// </summary>
    static string[] Rows(Component root, string path)
    {
        // An empty path means the root itself, which is how the comparison panels' rows are read.
        Transform parent = path == "" ? root.transform : root.transform.Find(path);
        return parent.Cast<Transform>().Select(row => row.GetComponentsInChildren<Text>().Last().text).ToArray();
    }

    /// <summary>
    /// The player standing still where items are thrown, and its item collector.
    /// </summary>
    static Collider2D Collector(Player player)
    {
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.velocity = Vector2.zero;
        return player.transform.Find("ItemCollector").GetComponent<Collider2D>();
    }

    static List<ItemObject> Thrown()
    {
        // Only item objects currently under the spawner count as thrown.
        return ItemSpawner.Instance.GetComponentsInChildren<ItemObject>().ToList();
    }

    // ---- 1 Loot ----

    /// <summary>
    /// Spawns as the game's callers do (a chest spawns a recipe and its loot) and returns what was thrown out.
    /// </summary>
    static List<Item> Drop(int level, params ItemSpawnType[] types)
    {
        // Clearing and then waiting a frame lets the destroyed objects go before new drops are
        // counted.
        ItemSpawner.Instance.Clear();
        StandIn.Frame();
        foreach (ItemSpawnType type in types)
            ItemSpawner.Instance.Spawn(level, Vector2.zero, type);
        // 1.5 s lets every throw finish, after which each thrown object must render its item's
        // active sprite.
        StandIn.Run(1.5f);
        List<ItemObject> thrown = Thrown();
        foreach (ItemObject o in thrown)
            Assert.Same(o.item.ActiveSprite, o.GetComponent<SpriteRenderer>().sprite);
        return thrown.Select(o => o.item).ToList();
    }

    /// <summary>
    /// The item is what its factory makes for its level and rarity: name, value, sprite, attributes and sockets.
    /// </summary>
    static void AssertFromFactory(Item item, int level)
    {
        Assert.NotNull(item.sprite);
        Assert.False(string.IsNullOrEmpty(item.itemName));
        switch (item)
        {
            case Weapon weapon:
                Assert.Equal(level, weapon.level);
                // The value depends on level, rarity and slot, so it is recomputed with the
                // factory's own function.
                Assert.Equal(EquipmentFactory.GetValue(level, weapon.rarity, weapon.equipmentSlot), weapon.value);
                // Weapons get sockets only from level 5 upward, and then as many as the rarity's
                // value.
                Assert.Equal(level >= 5 ? (int)weapon.rarity.GetValue() : 0, weapon.gemSockets.Length);
                // The attribute total is the rarity's number times the truncated product of the
                // level's attribute value and the slot's scalar; truncation happens before the
                // multiplication.
                Assert.Equal((int)weapon.rarity * (int)(EquipmentFactory.GetAttributeValue(level) * weapon.equipmentSlot.GetScalar()),
                    Sum(weapon.attributes));
                break;
            case Armor armor:
                Assert.Equal(EquipmentFactory.GetValue(level, armor.rarity, armor.equipmentSlot), armor.value);
                // For armor, each socket takes the place of one step of rarity in the attribute
                // total.
                Assert.Equal(((int)armor.rarity - armor.gemSockets.Length) * EquipmentFactory.GetAttributeValue(level), Sum(armor.attributes));
                break;
            case Gem gem:
                Assert.Equal(GemFactory.GetGem(gem.rarity, gem.element).itemName, gem.itemName);
                // A gem is worth 4 raised to its rarity's number; a rarity numbered 2 gives 16.
                Assert.Equal((int)Mathf.Pow(4, (int)gem.rarity), gem.value);
                break;
            case Mineral mineral:
                Assert.Equal(MineralFactory.GetMineral(mineral.rarity).itemName, mineral.itemName);
                break;
            case Aether aether:
                Assert.Equal(AetherFactory.GetAether(aether.element).itemName, aether.itemName);
                break;
            case Food food:
                Assert.Equal(FoodFactory.GetFood(food.rarity).itemName, food.itemName);
                Assert.NotNull(food.abilityEffect);
                break;
            case Recipe recipe:
                Assert.Equal("Alchemy Recipe Fragment", recipe.itemName);
                break;
        }
    }

    static int Sum(Attributes a)
    {
        // The five attributes summed here are the ones the factory totals are checked against.
        return a.health + a.armor + a.crit + a.dodge + a.power;
    }

    [Fact]
    public void SpawnsDropTheKindsRaritiesAndCountsOfTheirParametersAndCoins()
    {
        Play();
        ItemType[] loot = { ItemType.Equipment, ItemType.Gem, ItemType.Material };
        ItemType[] chest = { ItemType.Equipment, ItemType.Gem, ItemType.Material, ItemType.Recipe };
        // Rarities from min to max: a spawn's own least rarity and the level's cap (mineral blocks are not capped).
        var spawns = new (ItemSpawnType[] types, int level, int items, int coins, ItemType[] kinds, Rarity min, Rarity max)[]
        {
            (new[] { ItemSpawnType.DestructibleBlock }, 1, 1, 1, new[] { ItemType.Gem, ItemType.Material }, Rarity.Common, Rarity.Good),
            (new[] { ItemSpawnType.MineralBlockEpic }, 1, 1, 0, new[] { ItemType.Material }, Rarity.Epic, Rarity.Epic),
            (new[] { ItemSpawnType.Breakable }, 3, 1, 3, loot, Rarity.Common, Rarity.Good),
            (new[] { ItemSpawnType.AlchemyRecipe, ItemSpawnType.ChestEpic }, 1, 6, 40, chest, Rarity.Good, Rarity.Good),
            (new[] { ItemSpawnType.AlchemyRecipe, ItemSpawnType.ChestArtifact }, 20, 8, 60, chest, Rarity.Artifact, Rarity.Artifact),
            (new[] { ItemSpawnType.Enemy }, 5, 1, 2, loot, Rarity.Common, Rarity.Rare),
            (new[] { ItemSpawnType.EnemyBoss }, 12, 4, 20, loot, Rarity.Rare, Rarity.Epic),
            (new[] { ItemSpawnType.EnemyCoin }, 5, 0, 2, loot, Rarity.Common, Rarity.Rare),
            (new[] { ItemSpawnType.EnemyBossFood }, 12, 3, 0, new[] { ItemType.Food }, Rarity.Common, Rarity.Epic),
        };
        foreach (var spawn in spawns)
        {
            // Each table row is dropped in isolation and split into coins, each worth 1, and the
            // other items, which are checked against the row's count, kinds and rarity range.
            List<Item> drops = Drop(spawn.level, spawn.types);
            List<Coin> coins = drops.OfType<Coin>().ToList();
            List<Item> items = drops.Where(i => !(i is Coin)).ToList();
            Assert.Equal(spawn.coins, coins.Count);
            Assert.All(coins, c => Assert.Equal(1, c.StackValue));
            Assert.Equal(spawn.items, items.Count);
            foreach (Item item in items)
            {
                Assert.Contains(item.itemType, spawn.kinds);
                AssertFromFactory(item, spawn.level);
                // Aether and recipes have rarities of their own.
                if (!(item is Aether || item is Recipe))
                    Assert.InRange(item.rarity, spawn.min, spawn.max);
            }
        }
        // A block's drop thrown while the boss's food is still being thrown leaves the food its own kinds.
        Assert.Equal(3, Drop(12, ItemSpawnType.EnemyBossFood, ItemSpawnType.DestructibleBlock).OfType<Food>().Count());
        Assert.Empty(StandIn.Errors);
    }

    // ---- 2 Pickup ----

    [Fact]
    public void WalkingOverAnItemAfterItsDormantTimeCollectsItWithARunningNotice()
    {
        Player player = Play();
        Collider2D collector = Collector(player);
        Inventory inventory = Find<Inventory>();
        ItemSpawner spawner = ItemSpawner.Instance;

        // Touching the item straight after it spawns collects nothing; after 0.6 s the same touch
        // collects all 3 gems.
        ItemObject gems = spawner.InstantiateItemObject(NewGems(3), player.transform.position);
        Touch(gems, "OnTriggerStay2D", collector);
        Assert.Equal(0, inventory.GetStackCount(gems.item));
        StandIn.Run(0.6f);
        Touch(gems, "OnTriggerStay2D", collector);
        Assert.Equal(3, inventory.GetStackCount(gems.item));
        // Once collected, the object flies to the player and is destroyed within 5 s.
        Assert.True(StandIn.RunUntil(() => gems == null, 5f), "the item does not reach the player");

        ItemObject more = spawner.InstantiateItemObject(NewGems(2), player.transform.position);
        ItemObject coins = spawner.InstantiateItemObject(Coins(7), player.transform.position);
        ItemObject food = spawner.InstantiateItemObject(FoodFactory.GetFood(Rarity.Rare), player.transform.position);
        // All three items are touched only after their dormant time has passed.
        StandIn.Run(0.6f);
        foreach (ItemObject item in new[] { more, coins, food })
            Touch(item, "OnTriggerStay2D", collector);
        StandIn.Run(1f);

        // The 2 new gems join the earlier 3 in one stack of 5.
        Assert.Equal(5, inventory.GetStackCount(more.item));
        Assert.Equal(7, player.coins);
        Assert.Equal("7", Find<PlayerCoinDisplay>().transform.Find("ValueText").GetComponentsInChildren<Text>().Last().text);
        // Eating rare food adds its effect under the player's Effects.
        Assert.Contains(player.transform.Find("Effects").GetComponentsInChildren<AbilityEffect>(), e => e.effectName == "Well Fed Rare");
        // One notice a kind; the gems' shows the running total.
        ItemCollectionNotification[] notices = Find<ItemCollection>().GetComponentsInChildren<ItemCollectionNotification>();
        Assert.Equal(3, notices.Length);
        // The gem notice from the first pickup is still up, so it adds 2 to its 3 and shows "+5";
        // the coins show "+7".
        Assert.Equal("+5", Text(notices[0], "TextBack"));
        Assert.Equal("+7", Text(notices[1], "TextBack"));

        // A notice fades away after its display time; the next pickup of the kind starts a fresh one.
        StandIn.Run(2.5f);
        Assert.Empty(Find<ItemCollection>().GetComponentsInChildren<ItemCollectionNotification>());
        ItemObject last = spawner.InstantiateItemObject(NewGems(2), player.transform.position);
        StandIn.Run(0.6f);
        Touch(last, "OnTriggerStay2D", collector);
        StandIn.Frame();
        Assert.Equal("+2", Text(Find<ItemCollection>().GetComponentInChildren<ItemCollectionNotification>(), "TextBack"));
        Assert.Empty(StandIn.Errors);
    }

    // ---- 3 Inventory and cursor ----

    [Fact]
    public void TheCursorPicksPlacesStacksSwapsAndDropsItemsAndAFullInventoryRefuses()
    {
        Player player = Play();
        Weapon sword = NewWeapon(EquipmentSlot.OneHand);
        Inventory inventory = Find<Inventory>();
        Open(inventory);
        InventorySlot[] slots = Slots(inventory);
        Cursor cursor = Cursor.Instance;

        // More of a kind fills its stack to 999 and the rest goes to the first empty slot.
        Carry(player, NewGems(500), sword, NewGems(600));
        Assert.Equal(999, slots[0].GetItem().stackCount);
        Assert.Same(sword, slots[1].GetItem());
        Assert.Equal(101, slots[2].GetItem().stackCount);

        // Clicking a filled slot with an empty cursor picks up the whole stack; clicking an empty
        // slot puts it down.
        slots[0].Click();
        Assert.Equal(999, cursor.GetSelectedItem().stackCount);
        Assert.True(slots[0].IsEmpty());
        slots[3].Click();
        Assert.False(cursor.HasSelectedItem());
        Assert.Equal(999, slots[3].GetItem().stackCount);

        // Onto a smaller stack of the kind: the stack fills to 999, the rest stays held.
        slots[3].Click();
        slots[2].Click();
        Assert.Equal(999, slots[2].GetItem().stackCount);
        Assert.Equal(101, cursor.GetSelectedItem().stackCount);

        // Onto another item: they swap.
        slots[1].Click();
        Assert.Same(sword, cursor.GetSelectedItem());
        Assert.Equal(101, slots[1].GetItem().stackCount);

        // Onto the empty canvas: the player throws it into the world.
        Find<CanvasEmptySpace>().Click();
        Assert.False(cursor.HasSelectedItem());
        ItemObject thrown = Assert.Single(Thrown());
        Assert.Same(sword, thrown.item);

        // A full inventory refuses more, and its button shows the alert.
        Animator button = UnityEngine.Object.FindObjectsOfType<WindowToggleButton>().Single(b => b.window == inventory).GetComponent<Animator>();
        Assert.False(button.GetBool("Alert"));
        // The two gem stacks plus these 18 armors fill the bag, and the inventory's HUD button
        // raises its alert.
        for (int i = 0; i < 18; i++)
            Assert.True(player.TryPickUpItem(NewArmor(EquipmentSlot.Head, seed: i)));
        Assert.True(button.GetBool("Alert"));
        // After its dormant time the sword is touched again, but with the bag full it stays in the
        // world with its collider still on.
        StandIn.Run(0.6f);
        Touch(thrown, "OnTriggerStay2D", Collector(player));
        Assert.True(thrown.GetComponent<Collider2D>().enabled);
        Assert.DoesNotContain(sword, inventory.GetItems());
        Assert.Empty(StandIn.Errors);
    }

    // ---- 4 Tooltips ----

    [Fact]
    public void HoveringAnItemShowsItsTooltipAndComparesEquipmentWithWhatIsWorn()
    {
        Player player = Play();
        Armor worn = NewArmor(EquipmentSlot.Head, Rarity.Good, 10, seed: 2);
        Armor helm = NewArmor(EquipmentSlot.Head, Rarity.Epic, 12, seed: 3);
        Weapon wand = NewWeapon(EquipmentSlot.OneHand, Rarity.Rare, 12, seed: 4);
        Weapon axe = NewWeapon(EquipmentSlot.OneHand, Rarity.Good, 8, seed: 5);
        Gem ruby = GemFactory.GetGem(Rarity.Epic, Element.Fire);
        wand.gemSockets[0] = ruby;
        Carry(player, helm, wand, NewGems(4));
        // Worn as a saved character's equipment is put on when it loads.
        Find<PlayerEquipment>().SetItems(new Equipment[] { worn, null, null, null, null, null, axe, null });
        Inventory inventory = Find<Inventory>();
        Open(inventory);
        InventorySlot[] slots = Slots(inventory);
        // The tooltip is looked up including inactive objects, because it stays hidden until a
        // hover.
        ItemTooltip tooltip = Cursor.Instance.GetComponentInChildren<ItemTooltip>(true);
        Transform panels = Cursor.Instance.transform.Find("Tooltips/EquipmentComparer/Panels");

        // Slot 0 holds the helm, slot 1 the wand and slot 2 the gems, in pickup order.
        Enter(slots[1]);
        StandIn.Frame();
        Assert.True(tooltip.gameObject.activeInHierarchy);
        Assert.Equal(wand.itemName, Text(tooltip, "Name"));
        Assert.Equal(Rarity.Rare.ToColor(1), tooltip.transform.Find("Name").GetComponent<Text>().color);
        Assert.Equal("Level 12", Text(tooltip, "Level"));
        Assert.Equal(wand.value.ToString(), Text(tooltip, "Value/Text"));
        Assert.Equal(new[] { "OneHand|" + wand.weaponType, wand.damage + " Damage|" + wand.speed }, Details(tooltip));
        Assert.Equal(Gains(wand.attributes), Rows(tooltip, "Attributes"));
        // The wand's first socket shows the ruby's description for that wand; its second socket is
        // empty.
        Assert.Equal(new[] { ruby.GetEquipmentDescription(wand), "Empty Socket" }, Rows(tooltip, "GemSockets"));
        // A one-hander is compared with each hand: the axe worn in the main hand, and the empty off hand.
        Assert.Equal(2, panels.childCount);
        Assert.Equal(Entries(wand.GetAttributes() - axe.GetAttributes(), EquipmentFactory.TryGetDps(wand) - EquipmentFactory.TryGetDps(axe)),
            Rows(panels.GetChild(0), ""));
        // The off-hand panel compares against nothing, so it lists the wand's own damage and
        // attributes.
        Assert.Equal(Entries(wand.GetAttributes(), EquipmentFactory.TryGetDps(wand)), Rows(panels.GetChild(1), ""));

        Exit(slots[1]);
        StandIn.Frame();
        // Leaving the slot hides the tooltip and removes every comparison panel.
        Assert.False(tooltip.gameObject.activeInHierarchy);
        Assert.Equal(0, panels.childCount);

        Enter(slots[0]);
        StandIn.Frame();
        Assert.Equal(helm.itemName, Text(tooltip, "Name"));
        Assert.Equal(new[] { "Head|" }, Details(tooltip));
        // Armor has no damage, so the damage entry is zero and dropped, and only attribute
        // differences against the worn helm remain.
        Assert.Equal(Entries(helm.GetAttributes() - worn.GetAttributes(), 0), Rows(Assert.Single(panels.Cast<Transform>()), ""));

        Exit(slots[0]);
        Enter(slots[2]);
        StandIn.Frame();
        // A stack's name carries its count, and gems get no comparison panel.
        Assert.Equal(NewGems(4).itemName + " (4)", Text(tooltip, "Name"));
        Assert.Equal(new[] { "Gem|", NewGems(1).GetTooltipDetails() + "|" }, Details(tooltip));
        Assert.Equal(0, panels.childCount);

        // A two-hander is set against both hands in one panel: beside an off-hand item the main hand counts twice.
        Weapon shield = NewWeapon(EquipmentSlot.OffHand, Rarity.Rare, 12, seed: 6);
        Weapon staff = NewWeapon(EquipmentSlot.MainHand, Rarity.Rare, 12, seed: 7);
        Carry(player, staff);
        Find<PlayerEquipment>().SetItems(new Equipment[] { worn, null, null, null, null, null, axe, shield });
        Exit(slots[2]);
        Enter(slots[3]);
        StandIn.Frame();
        Assert.Equal(Entries(staff.GetAttributes() - axe.GetAttributes() - shield.GetAttributes(),
            EquipmentFactory.TryGetDps(staff) - 2 * EquipmentFactory.TryGetDps(axe)), Rows(Assert.Single(panels.Cast<Transform>()), ""));
        Assert.Empty(StandIn.Errors);
    }

    // ---- 5 Equipping ----

    static Sprite Worn(Player player, string renderer)
    {
        return player.transform.Find("Body/" + renderer).GetComponent<SpriteRenderer>().sprite;
    }

    [Fact]
    public void EquippingTakesOnlyValidSlotsKeepsTwoHandersAloneAndChangesStatsAttacksAndLooks()
    {
        Player player = Play();
        Armor helm = NewArmor(EquipmentSlot.Head, Rarity.Epic, 12);
        Weapon staff = NewWeapon(EquipmentSlot.MainHand, Rarity.Rare, 12);
        Weapon shield = NewWeapon(EquipmentSlot.OffHand, Rarity.Rare, 12);
        Weapon sword = NewWeapon(EquipmentSlot.OneHand, Rarity.Rare, 12);
        staff.gemSockets[0] = GemFactory.GetGem(Rarity.Epic, Element.Fire);
        Carry(player, helm, staff, shield, sword);
        Inventory inventory = Find<Inventory>();
        PlayerEquipment equipment = Find<PlayerEquipment>();
        Open(inventory);
        Open(equipment);
        InventorySlot[] slots = Slots(inventory);
        Cursor cursor = Cursor.Instance;

        slots[0].Click();
        // The chest slot refuses the helm; it stays held and the chest stays empty.
        Slot(equipment, PlayerEquipmentSlot.Chest).Click();
        Assert.Same(helm, cursor.GetSelectedItem());
        Assert.Null(equipment.GetEquippedItem(PlayerEquipmentSlot.Chest));
        Slot(equipment, PlayerEquipmentSlot.Head).Click();
        Assert.Same(helm, equipment.GetEquippedItem(PlayerEquipmentSlot.Head));
        Assert.False(cursor.HasSelectedItem());
        StandIn.Frame();
        // One frame after equipping, the player's health includes the helm's.
        Assert.Equal(helm.GetAttributes().health, player.attributes.health);
        // Each attribute row on the equipment panel shows "+v" for a positive value and is empty
        // otherwise.
        foreach (AttributeType type in Enum.GetValues(typeof(AttributeType)))
            Assert.Equal(helm.attributes.GetValue(type) > 0 ? "+" + helm.attributes.GetValue(type) : "",
                Text(equipment, "Window/Panel/BottomPanel/AttributesInfo/EquipmentValuePanel/" + type + "Text"));
        Assert.Same(helm.sprite, Worn(player, "Head/Head"));

        // The two-hander sends the off-hand item back to the inventory, and the basic attack swings it.
        slots[2].Click();
        Slot(equipment, PlayerEquipmentSlot.OffHand).Click();
        slots[1].Click();
        Slot(equipment, PlayerEquipmentSlot.MainHand).Click();
        StandIn.Frame();
        Assert.Same(staff, equipment.GetEquippedItem(PlayerEquipmentSlot.MainHand));
        Assert.Null(equipment.GetEquippedItem(PlayerEquipmentSlot.OffHand));
        // The displaced shield lands in slot 0, the first empty slot since the helm was worn.
        Assert.Same(shield, slots[0].GetItem());
        Assert.Equal(WeaponSpeed.Slow.GetValue(), player.combat.basicAbilityCooldown.duration);
        // The basic attack ability is found by its value, 2 plus the staff's damage.
        Ability swing = Assert.Single(player.transform.Find("Abilities").GetComponentsInChildren<Ability>(), a => a.value == 2 + staff.damage);
        Assert.Single(swing.effects);   // its gem's effect, once
        Assert.Same(staff.sprite, Worn(player, "Hands/RightHand/MainHand"));
        Assert.Null(Worn(player, "Hands/LeftHand/OffHand"));

        // And the off-hand item sends the two-hander back.
        slots[0].Click();
        Slot(equipment, PlayerEquipmentSlot.OffHand).Click();
        StandIn.Frame();
        Assert.Same(shield, equipment.GetEquippedItem(PlayerEquipmentSlot.OffHand));
        Assert.Null(equipment.GetEquippedItem(PlayerEquipmentSlot.MainHand));
        Assert.Same(staff, slots[0].GetItem());
        Assert.Equal(WeaponSpeed.Fast.GetValue(), player.combat.basicAbilityCooldown.duration);
        Assert.Same(shield.sprite, Worn(player, "Hands/LeftHand/OffHand"));
        Assert.Null(Worn(player, "Hands/RightHand/MainHand"));

        // A one-hander beside the off-hand item swings alone: the damage shown counts the weapon twice.
        slots[3].Click();
        Slot(equipment, PlayerEquipmentSlot.MainHand).Click();
        StandIn.Frame();
        ScaledAttributes stats = player.GetModifiedAttributes();
        // The displayed damage is base damage plus twice the sword's damage per second plus Power,
        // all scaled by 1 + Crit, formatted with at most one decimal.
        float damage = (player.BaseDamagePerSecond + 2 * EquipmentFactory.TryGetDps(sword) + stats.GetValue(AttributeType.Power)) * (1 + stats.GetValue(AttributeType.Crit));
        Assert.Equal(damage.ToString("0.#"), Text(equipment, "Window/Panel/BottomPanel/WeaponInfo/LeftValuePanel/DamageText"));
        Assert.Empty(StandIn.Errors);
    }

    // ---- 6 Gem sockets ----

    [Fact]
    public void GemsSetInSocketsCostCoinsAndStayWhilePendingGemsReturn()
    {
        // 1000 coins at level 20; the wand takes bag slot 0 and the three fire gems slot 1.
        Player player = Play(WithCoins(1000));
        Weapon wand = NewWeapon(EquipmentSlot.OneHand, Rarity.Rare, 20);
        Carry(player, wand, NewGems(3, Rarity.Epic, Element.Fire));
        Inventory inventory = Find<Inventory>();
        Open(inventory);
        InventorySlot[] slots = Slots(inventory);
        GemCrafter crafter = Find<GemCrafter>();
        Interact(player, Find<GemCrafterAnvil>(), crafter);
        Transform middle = crafter.transform.Find("Window/Panel/MiddlePanel");
        Cursor cursor = Cursor.Instance;

        slots[0].Click();
        middle.Find("ItemSlot").GetComponent<GemCrafterItemSlot>().Click();
        GemSocket[] sockets = middle.Find("GemSocketer/GemSockets").GetComponentsInChildren<GemSocket>();
        // A rare level-20 wand shows two sockets.
        Assert.Equal(2, sockets.Length);

        // A socket takes one gem of the held stack.
        slots[1].Click();
        sockets[0].transform.Find("GemSlot").GetComponent<GemCrafterGemSocketSlot>().Click();
        // Placing the held stack of 3 in a socket takes one gem and leaves 2 held, which the next
        // click returns to the bag.
        Assert.Equal(2, cursor.GetSelectedItem().stackCount);
        slots[1].Click();
        // The price scales a range from 10 to 500 coins by the level's percent and both rarities'
        // percents, and is truncated to whole coins.
        int cost = (int)(Character.LevelPercent(20) * Rarity.Rare.GetPercent() * Rarity.Epic.GetPercent() * (500 - 10) + 10);
        Assert.Equal(cost, middle.Find("GemSocketer/RequiredCoins").GetComponent<PriceCoinDisplay>().GetValue());
        middle.Find("GemSocketer/SocketButton").GetComponent<Button>().Click();
        Assert.Equal(1000 - cost, player.coins);
        // Socketing charges the price and fills only the first socket.
        Assert.Equal(Element.Fire, wand.gemSockets[0].element);
        Assert.Null(wand.gemSockets[1]);
        StandIn.Frame();
        sockets = middle.Find("GemSocketer/GemSockets").GetComponentsInChildren<GemSocket>();
        // The slots are read again after a frame; the first socket now shows the set gem as its
        // background item.
        Assert.Same(wand.gemSockets[0], sockets[0].transform.Find("GemSlot").GetComponent<GemCrafterGemSocketSlot>().GetBackgroundItem());

        // A gem left pending goes back to the inventory, unpaid, when the equipment leaves the anvil.
        slots[1].Click();
        sockets[1].transform.Find("GemSlot").GetComponent<GemCrafterGemSocketSlot>().Click();
        slots[1].Click();
        Assert.Equal(1, inventory.GetStackCount(wand.gemSockets[0]));
        // Taking the wand off the anvil returns the pending gem to the bag, making 2, charges
        // nothing and leaves socket 1 empty.
        middle.Find("ItemSlot").GetComponent<GemCrafterItemSlot>().Click();
        Assert.Same(wand, cursor.GetSelectedItem());
        Assert.Equal(2, inventory.GetStackCount(wand.gemSockets[0]));
        Assert.Equal(1000 - cost, player.coins);
        Assert.NotNull(wand.gemSockets[0]);
        Assert.Null(wand.gemSockets[1]);
        Assert.Empty(StandIn.Errors);
    }

    // ---- 7 Costumes ----

    [Fact]
    public void CostumesOfTheSlotUnlockForCoinsChangeTheLookAndStaySavedForTheirCharacter()
    {
        CharacterSaveDataV3 character = WithCoins(1000);
        Player player = Play(character);
        Armor helm = NewArmor(EquipmentSlot.Head, Rarity.Rare, 10);
        Carry(player, helm);
        Costumes costumes = Find<Costumes>();
        Interact(player, Find<CostumeWardrobe>(), costumes);
        Transform panel = costumes.transform.Find("Window/Panel");
        Slots(Find<Inventory>())[0].Click();
        // The helm goes from bag slot 0 into the wardrobe's equipment slot, which lists the head
        // costumes.
        panel.Find("MiddlePanel/EquipmentPanel/EquipmentSlot").GetComponent<CostumeEquipmentSlot>().Click();

        CostumeSlot[] listed = panel.Find("ScrollView/Viewport/Content").GetComponentsInChildren<CostumeSlot>();
        // The listed costumes match the factory's head costumes in order, all locked for a new
        // character.
        Assert.Equal(CostumeFactory.GetCostumes(EquipmentSlot.Head), listed.Select(s => s.Costume));
        Assert.All(listed, s => Assert.True(s.IsLocked));
        CostumeSlot rare = listed.Single(s => s.Costume.rarity == Rarity.Rare);
        rare.Click();
        Transform buttons = panel.Find("MiddlePanel/EquipmentPanel/UnlockApplyPanel");
        Assert.Equal(270, buttons.Find("RequiredCoins").GetComponent<PriceCoinDisplay>().GetValue());
        buttons.Find("UnlockButton").GetComponent<Button>().Click();
        // Unlocking the rare costume for 270 leaves 1000 - 270 = 730 coins.
        Assert.Equal(730, player.coins);
        Assert.False(rare.Costume.Locked);
        // Applying the costume sets it on the helm and makes its sprite the helm's active sprite.
        buttons.Find("ApplyButton").GetComponent<Button>().Click();
        Assert.Same(rare.Costume, helm.costume);
        Assert.Same(rare.Costume.sprite, helm.ActiveSprite);
        StandIn.Run(3f);

        // A bag slot shows the costume's badge, and hides it for a gem swapped into the helm's place.
        panel.Find("MiddlePanel/EquipmentPanel/EquipmentSlot").GetComponent<CostumeEquipmentSlot>().Click();
        InventorySlot[] bag = Slots(Find<Inventory>());
        bag[0].Click();
        GameObject badge = bag[0].transform.Find("ItemIcon/CostumeIcon/IconImage").gameObject;
        Assert.True(badge.activeSelf);
        Carry(player, NewGems(2));
        // Picking up the gems and clicking the helm's slot swaps them, so the helm is held, the
        // gems sit in slot 0 and the badge is hidden.
        bag[1].Click();
        bag[0].Click();
        Assert.Same(helm, Cursor.Instance.GetSelectedItem());
        Assert.False(badge.activeSelf);
        GameManager.Instance.SaveToMemoryCard();
        // Saving writes the unlock into this character's data as the costume's sprite name.
        Assert.Equal(new[] { rare.Costume.saveData.spriteName }, character.costumeUnlocks[EquipmentSlot.Head].Select(c => c.spriteName));

        // Another character has its own unlocks; this one finds its unlock again.
        Play(WithCoins(0));
        Assert.All(CostumeFactory.GetCostumes(EquipmentSlot.Head), c => Assert.True(c.Locked));
        Play(character);
        Assert.False(CostumeFactory.GetCostumes(EquipmentSlot.Head).Single(c => c.rarity == Rarity.Rare).Locked);
        Assert.Empty(StandIn.Errors);
    }
}
