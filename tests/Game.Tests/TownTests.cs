/*
 * Drives each town station the way a player would and checks the outcome. A test seeds a character
 * through PlayAs or PlayWith, walks into a station with Enter, then clicks buttons and slots found
 * by their hierarchy paths. It then checks the bag, the coins, the window text and the saved
 * character, and ends by asserting that StandIn.Errors is empty. The player field set by PlayWith
 * is shared state: Enter reads it, so a character must be played first. The two quest-progress
 * tests at the end build Quest objects directly and open no station.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs of the town stations (issue 15): each station is entered as the player does (standing in its trigger,
/// holding Up) and its window is driven with clicks on its buttons and slots.
/// </summary>
public class TownTests : GameTest
{
    /// <summary>
    /// Set by PlayWith and read by Enter and by the assertions. It is replaced each time a
    /// character is played, so a test that plays again holds the new player.
    /// </summary>
    Player player;

    /// <summary>
    /// Pads the given items into a ten-slot bag, leaving the rest null. For example, PlayAs(1, 150,
    /// minerals) gives minerals in slot 0 and null in slots 1 to 9. More than ten items make CopyTo
    /// throw.
    /// </summary>
    Player PlayAs(int level, int coins, params Item[] items)
    {
        Item[] bag = new Item[10];
        items.CopyTo(bag, 0);
        // Most tests start from this fixed ten-slot bag. PlayWith is the route for a bag of
        // another size.
        return PlayWith(level, coins, bag);
    }

    /// <summary>
    /// Uses the bag array exactly as given. The vendor test passes two items so that its bag is
    /// already full.
    /// </summary>
    Player PlayWith(int level, int coins, Item[] bag)
    {
        // The save data is built with newGame false, so the character starts from the given level,
        // coins and bag. Play may return null, which the next line turns into a test failure.
        player = Play(new CharacterSaveDataV3("Tester") { newGame = false, level = level, coins = coins, inventoryItems = bag });
        Assert.NotNull(player);
        return player;
    }

    /// <summary>
    /// The player stands at the station, in its trigger, and holds Up until the station's window opens.
    /// </summary>
    W Enter<S, W>() where S : TownInteractable where W : Window
    {
        // Both lookups happen before the player moves. The window is found now so that its IsOpen
        // can be polled inside the loop.
        S station = Find<S>();
        W window = Find<W>();
        Assert.NotNull(station);
        // No contact solving in the stand-in: without gravity the player stands where placed.
        Physics2D.gravity = Vector2.zero;
        // Clears any speed left from spawning, so the player stays at the position set next.
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        // The offset is a Vector2, so the cast gives it a z of 0 and the player keeps the
        // station's depth.
        player.transform.position = station.transform.position + (Vector3)station.playerPositionOffset;
        Collider2D collider = player.GetComponent<Collider2D>();
        // A vertical axis of 1 is the held Up key. It stays set for the whole loop so the station
        // sees Up on every step.
        Input.SetAxis("Vertical", 1);
        // The condition runs on each step until the window opens or the 90f limit is spent.
        // RunUntil returns whether the condition was met, which is asserted below.
        bool open = StandIn.RunUntil(() =>
        {
            // OnTriggerStay2D is sent by hand on every step, because no contacts are solved.
            // Without this the station never learns the player is inside.
            Touch(station, "OnTriggerStay2D", collider);
            return window.IsOpen();
        }, 90f);
        // Up is released before the assertion, so a failure does not leave the axis held for later
        // steps.
        Input.SetAxis("Vertical", 0);
        Assert.True(open, typeof(S).Name + " did not open " + typeof(W).Name);
        // A short run after opening, so the window can settle before the test clicks it.
        StandIn.Run(0.1f);
        return window;
    }

    static T At<T>(Component root, string path) where T : Component
    {
        // Transform.Find follows a slash-separated path of child names, starting at root.
        Transform t = root.transform.Find(path);
        Assert.True(t != null, "missing " + path);
        // The assert only covers a missing transform. A transform without a T gives null, and that
        // shows up later as a failing call.
        return t.GetComponent<T>();
    }

    /// <summary>
    /// Paths passed here start below the window's panel. For example, "ButtonPanel/SpinButton"
    /// becomes "Window/Panel/ButtonPanel/SpinButton".
    /// </summary>
    static Button Button(Component window, string path) => At<Button>(window, "Window/Panel/" + path);

    /// <summary>
    /// The front text of the ShadowText at path.
    /// </summary>
    static string Text(Component root, string path) => At<Transform>(root, path).GetComponentsInChildren<Text>(true)[1].text;

    /// <summary>
    /// activeInHierarchy is false when any parent is inactive, so this checks whether the element
    /// is really visible.
    /// </summary>
    static bool Shown(Component root, string path) => At<Transform>(root, path).gameObject.activeInHierarchy;

    /// <summary>
    /// Inactive slots are included, so the index counts every slot in hierarchy order, whether it
    /// is shown or not.
    /// </summary>
    static InventorySlot Bag(int slot) => Find<Inventory>().GetComponentsInChildren<InventorySlot>(true)[slot];

    /// <summary>
    /// Builds a common chest armor that uses the named sprite. The transmuter test later watches
    /// this object's sprite name change.
    /// </summary>
    static Armor Chest(string sprite)
    {
        // The factory's sprites are the ones this test's resources load (the same the spawner loads).
        ArmorFactory.LoadSprites();
        return new Armor(ArmorFactory.GetSprite(Rarity.Common, EquipmentSlot.Chest, sprite), "Chest", Rarity.Common, 10, 1,
            EquipmentSlot.Chest, new Attributes(), new Gem[0]);
    }

    /// <summary>
    /// Sets the count on the same object and returns it. Tests keep that reference and later pass
    /// it to GetInventoryStackCount.
    /// </summary>
    static T Stack<T>(T item, int count) where T : Item
    {
        item.stackCount = count;
        return item;
    }

    [Fact]
    public void BankStoresItemsAndItsUpgradesAddSlotsForCoinsAndLevel()
    {
        // 150 coins and three common minerals in bag slot 0, at level 1.
        PlayAs(1, 150, Stack(MineralFactory.GetMineral(Rarity.Common), 3));
        Bank bank = Enter<BankChest, Bank>();
        Assert.True(Find<Inventory>().IsOpen());

        // Inventory to bank and back, through the cursor.
        Bag(0).Click();
        bank.GetComponentsInChildren<BankSlot>()[0].Click();
        Assert.Equal(3, bank.GetItems()[0].stackCount);
        Assert.Null(Find<Inventory>().GetItems()[0]);
        // The stack goes back to the bag, but to slot 1, so its return is checked by where it
        // lands.
        bank.GetComponentsInChildren<BankSlot>()[0].Click();
        Bag(1).Click();
        Assert.Null(bank.GetItems()[0]);
        Assert.Equal(3, Find<Inventory>().GetItems()[1].stackCount);
        // The stack is parked in bank slot 2 before the upgrade, so the test can check it survives
        // the resize.
        Bag(1).Click();
        bank.GetComponentsInChildren<BankSlot>()[2].Click();
        // Selects every slot whose rarity tint is active. Only slot 2 holds an item, so it must be
        // the only one.
        BankSlot[] tinted = bank.GetComponentsInChildren<BankSlot>().Where(s => s.transform.Find("RarityHighlight").gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { bank.GetComponentsInChildren<BankSlot>()[2] }, tinted);   // empty slots show no rarity tint

        // The first bank tier: 100 coins at level 1, five more slots, the items kept.
        Button bankUpgrade = Button(bank, "UpgradePanel/BankUpgrade/UpgradeButton");
        // 150 coins minus the 100-coin tier leaves 50. The bank grows from ten slots to fifteen.
        bankUpgrade.Click();
        // One frame lets the bank rebuild its slots before the length is read.
        StandIn.Frame();
        Assert.Equal(15, bank.GetItems().Length);
        Assert.Equal(3, bank.GetItems()[2].stackCount);
        Assert.Equal(50, player.coins);
        // The next tier needs level 5: the button is off and a click buys nothing.
        Assert.False(bankUpgrade.interactable);
        // 1050 coins rule out coins as the reason the next click is refused.
        player.CollectCoin(1000);
        bankUpgrade.Click();
        Assert.Equal(15, bank.GetItems().Length);

        Button inventoryUpgrade = Button(bank, "UpgradePanel/InventoryUpgrade/UpgradeButton");
        // The inventory tier also costs 100 (1050 to 950) and takes the bag from ten slots to
        // fifteen.
        inventoryUpgrade.Click();
        StandIn.Frame();
        Assert.Equal(15, Find<Inventory>().GetItems().Length);
        Assert.Equal(950, player.coins);
        // Any error logged during the run fails the test, even when every other check passed.
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AlchemyLearnsRanksInOrderAndCraftsPotionsThePlayerDrinks()
    {
        Mineral minerals = Stack(MineralFactory.GetMineral(Rarity.Good), 4);
        Aether aether = Stack(AetherFactory.GetAether(Element.Nature), 4);
        // Level 10, no coins, three alchemy recipes, four good minerals and four nature aether.
        PlayAs(10, 0, Stack(RecipeFactory.GetRecipe(RecipeType.Alchemy), 3), minerals, aether);
        Alchemy alchemy = Enter<AlchemyTable, Alchemy>();
        // Rank buttons in hierarchy order. Index 1 is rank II of the first potion.
        AlchemyPotionRankButton[] ranks = alchemy.GetComponentsInChildren<AlchemyPotionRankButton>();
        AlchemyRecipePanel learn = At<AlchemyRecipePanel>(alchemy, "Window/Panel/BottomPanel/LearnPanel");

        // Rank II of the first potion (Nature) needs rank I and skill.
        ranks[1].GetComponent<Button>().Click();
        Assert.True(Shown(learn, "MessagePanel"));
        Assert.Contains("Requires Rank I", Text(learn, "MessagePanel/MessageText"));

        ranks[0].GetComponent<Button>().Click();
        // Learning a rank uses up one recipe, so three become two.
        At<Button>(learn, "RecipeButton").Click();
        // The learned rank is checked on the loaded character's save data, not only on the window.
        Assert.True(MemoryCard.LoadedCharacter.potionStatuses.Single(s => s.potionName == "Nature Potion").HasLearnedRank(AlchemyPotionRank.Rank1));
        Assert.Equal(2, player.GetInventoryStackCount(RecipeFactory.GetRecipe(RecipeType.Alchemy)));

        // Rank I is crafted from 2 good minerals and 2 nature aether, and drunk at once.
        Component craft = At<AlchemyRecipeConfirmationPanel>(alchemy, "Window/Panel/BottomPanel/CraftPanel");
        Assert.True(craft.gameObject.activeInHierarchy);
        // One craft takes two of each ingredient (4 to 2) and adds one skill point.
        At<Button>(craft, "RecipeButton").Click();
        StandIn.Frame();
        Assert.Equal("Nature Potion", player.effects.GetActivePotionName(Element.Nature));
        Assert.Equal(2, player.GetInventoryStackCount(minerals));
        Assert.Equal(2, player.GetInventoryStackCount(aether));
        Assert.Equal("Skill 1/75", Text(alchemy, "Window/Panel/MiddlePanel/SkillProgressBar/ValueText"));

        // Another nature potion asks first: cancelled it costs nothing, confirmed it is made.
        At<Button>(craft, "RecipeButton").Click();
        StandIn.Frame();
        Assert.True(Shown(craft, "MessagePanel"));
        At<Button>(craft, "MessagePanel/ButtonPanel/CancelButton").Click();
        // The run lets the cancel close the panel. The minerals stay at 2 because nothing was
        // made.
        StandIn.Run(0.1f);
        Assert.Equal(2, player.GetInventoryStackCount(minerals));
        At<Button>(craft, "RecipeButton").Click();
        StandIn.Frame();
        // Confirming makes the second potion: the minerals go from 2 to 0 and the skill rises to
        // 2.
        At<Button>(craft, "MessagePanel/ButtonPanel/ConfirmButton").Click();
        StandIn.Run(0.1f);
        Assert.Equal(0, player.GetInventoryStackCount(minerals));
        Assert.Equal("Skill 2/75", Text(alchemy, "Window/Panel/MiddlePanel/SkillProgressBar/ValueText"));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AnvilCombinesFourGemsOrTenMineralsIntoOneOfTheNextRarityForCoins()
    {
        Gem gems = Stack(GemFactory.GetGem(Rarity.Common, Element.Fire), 5);
        Mineral minerals = Stack(MineralFactory.GetMineral(Rarity.Common), 12);
        // Five fire gems and twelve minerals, so one of each stays behind after a combine.
        PlayAs(10, 1000, gems, minerals);
        GemCrafter crafter = Enter<GemCrafterAnvil, GemCrafter>();
        Press("Inventory");
        GemCrafterItemSlot input = crafter.GetComponentInChildren<GemCrafterItemSlot>();

        // Moves the whole gem stack from bag slot 0 into the crafter's input slot.
        Bag(0).Click();
        input.Click();
        GemCombiner gemCombiner = crafter.GetComponentInChildren<GemCombiner>();
        Button combine = At<Button>(gemCombiner, "CombineButton");
        // Combines four common gems into one good fire gem and charges half of gems.value, cut to
        // an int. Five minus four leaves one gem in the input.
        combine.Click();
        Gem made = gemCombiner.GetComponentInChildren<GemCrafterGemSlot>().GetItem();
        Assert.Equal(Rarity.Good, made.rarity);
        Assert.Equal(Element.Fire, made.element);
        Assert.Equal(1, input.GetItem().stackCount);
        Assert.Equal(1000 - (int)(gems.value * 0.5f), player.coins);
        // One gem is left, fewer than four, so the button turns off.
        Assert.False(combine.interactable);

        // Taking the last gem out hands the combined gem back to the inventory.
        input.Click();
        Bag(2).Click();
        Assert.Equal(1, player.GetInventoryStackCount(GemFactory.GetGem(Rarity.Good, Element.Fire)));

        // The gem cost is already taken, so the mineral charge is measured from here.
        int coins = player.coins;
        Bag(1).Click();
        input.Click();
        MineralCombiner mineralCombiner = crafter.GetComponentInChildren<MineralCombiner>();
        // Ten of the twelve minerals become one good mineral, which leaves two. The cost is half
        // of minerals.value, cut to an int.
        At<Button>(mineralCombiner, "CombineButton").Click();
        Assert.Equal(Rarity.Good, mineralCombiner.GetComponentInChildren<GemCrafterMineralSlot>().GetItem().rarity);
        Assert.Equal(2, input.GetItem().stackCount);
        Assert.Equal(coins - (int)(minerals.value * 0.5f), player.coins);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void TransmuterChangesTheElementForAetherAndRefusesWithoutASiblingOrTheIngredients()
    {
        Armor chest = Chest("Chest_Common_rx");
        // A common chest using the _rx sprite, plus five water aether. No other aether is in the
        // bag.
        PlayAs(10, 0, chest, Stack(AetherFactory.GetAether(Element.Water), 5));
        Transmuter transmuter = Enter<TransmuterCauldron, Transmuter>();
        // Moves the chest from bag slot 0 into the transmuter's equipment slot.
        Bag(0).Click();
        transmuter.GetComponentInChildren<TransmuterEquipmentSlot>().Click();
        AlchemyRecipePanel recipe = At<AlchemyRecipePanel>(transmuter, "Window/Panel/MiddlePanel/TransmutePanel");
        Button transmute = At<Button>(recipe, "RecipeButton");
        // In standard element order: Nature, Water, Shadow, Spirit, Fire.
        Button[] elements = transmuter.GetComponentsInChildren<TransmuterElementButton>().Select(b => b.GetComponent<Button>()).ToArray();

        // Picking Fire shows the refusal message.
        elements[4].Click();
        Assert.True(Shown(recipe, "MessagePanel"));
        // Nature clears the message but leaves the button off, since the bag holds no nature
        // aether.
        elements[0].Click();
        Assert.False(Shown(recipe, "MessagePanel"));
        Assert.False(transmute.interactable);

        // Water can be paid for with the bag's water aether, so the transmute goes ahead.
        elements[1].Click();
        transmute.Click();
        // The transmute takes time. The test waits up to 10 for the chest's sprite to change to
        // its _bx sibling.
        Assert.True(StandIn.RunUntil(() => chest.sprite.name == "Chest_Common_bx", 10f));
        Assert.Equal(Element.Water, chest.Element);
        // The transmute used all five water aether.
        Assert.Equal(0, player.GetInventoryStackCount(AetherFactory.GetAether(Element.Water)));
        // After the effect, the middle panel is shown again, ready for another transmute.
        StandIn.Run(0.5f);
        Assert.True(Shown(transmuter, "Window/Panel/MiddlePanel"));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void VendorSellsItsStockForCoinsAndBuysWhatThePlayerSells()
    {
        Armor sold = Chest("Chest_Common_bx");
        // A two-slot bag holding two chests and no coins, so the bag is full from the start.
        PlayWith(10, 0, new Item[] { Chest("Chest_Common_rx"), sold });
        Vendor vendor = Enter<VendorStand, Vendor>();
        VendorSlot stock = vendor.GetComponentsInChildren<VendorSlot>()[0];
        Item item = stock.GetItem();
        Assert.NotNull(item);

        // With 0 coins the click buys nothing, and the stock item stays in its slot.
        stock.Click();
        Assert.Same(item, stock.GetItem());
        // Gives exactly the item's stack value in coins.
        player.CollectCoin(item.StackValue);
        // Coins enough, but the two-slot bag is full.
        stock.Click();
        Assert.Same(item, stock.GetItem());
        Assert.Equal(item.StackValue, player.coins);

        // The chest in bag slot 1 is dropped into the sell slot. Its stack value is added to the
        // coins and the slot is freed.
        Bag(1).Click();
        At<BankSlot>(vendor, "Window/Panel/SellSlot").Click();
        Assert.Null(Find<Inventory>().GetItems()[1]);
        Assert.Equal(item.StackValue + sold.StackValue, player.coins);

        // The purchase lands in the freed slot 1 and costs item.StackValue, which leaves just
        // sold.StackValue.
        stock.Click();
        Assert.True(stock.IsEmpty());
        Assert.Same(item, Find<Inventory>().GetItems()[1]);
        Assert.Equal(sold.StackValue, player.coins);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void SlotMachineSpinsOnFloorCreditsAndPaysThreeOfAKind()
    {
        PlayAs(10, 0);
        // Three completed floors give three credits, which shows as "3/1".
        for (int i = 0; i < 3; i++)
            GameManager.Instance.CompleteDungeonFloor();
        Slots slots = Enter<SlotMachine, Slots>();
        Button add = Button(slots, "TextPanel/WagerPanel/ValuePanel/AddButton");
        Button subtract = Button(slots, "TextPanel/WagerPanel/ValuePanel/SubtractButton");
        Button spin = Button(slots, "ButtonPanel/SpinButton");
        Assert.Equal("3/1", Text(slots, "Window/Panel/TextPanel/CreditPanel/ValueText"));

        // Six clicks on Add stop at 5x. With only three credits, Spin stays off.
        for (int i = 0; i < 6; i++)
            add.Click();
        Assert.Equal("5x", Text(slots, "Window/Panel/TextPanel/WagerPanel/ValuePanel/ValueText"));
        Assert.False(spin.interactable);
        // Four clicks on Subtract bring the wager down to its lowest value. Subtract turns off
        // there and Spin turns back on.
        for (int i = 0; i < 4; i++)
            subtract.Click();
        Assert.False(subtract.interactable);
        Assert.True(spin.interactable);

        // The reels are set to coins only, so the spin is three of a kind.
        SlotWheel[] wheels = slots.GetComponentsInChildren<SlotWheel>();
        SlotIcon coin = slots.slotIcons.First(icon => icon.type == SlotIconType.Coin);
        foreach (SlotWheel wheel in wheels)
            wheel.SetSlotIcons(Enumerable.Repeat(coin, 12).ToList());
        spin.Click();
        // A spin uses one credit (3 to 2) as soon as it starts.
        Assert.Equal("2/1", Text(slots, "Window/Panel/TextPanel/CreditPanel/ValueText"));
        // Stop pressed while the lever is pulled does nothing; once the wheels spin it stops the first.
        Button(slots, "ButtonPanel/StopButton").Click();
        Assert.True(StandIn.RunUntil(() => wheels.All(w => w.Spinning), 5f));
        // A second Stop is pressed once all wheels spin. It stops only wheels[0], and wheels[1]
        // keeps spinning.
        Button(slots, "ButtonPanel/StopButton").Click();
        Assert.True(wheels[0].Stopped && !wheels[1].Stopped);
        // The spin button comes back when the round is over. Only then are the winnings in the
        // player's coins.
        Assert.True(StandIn.RunUntil(() => spin.gameObject.activeSelf, 30f));
        Assert.True(player.coins > 0);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void QuestBoardOffersQuestsByLevelAndPaysExperienceForACompletedOne()
    {
        // Level 1, so every quest offered must be tier 1.
        PlayAs(1, 0);
        Quests quests = Enter<QuestBulletin, Quests>();
        foreach (QuestSlot offered in quests.QuestSlots)
        {
            Assert.Equal(QuestTier.tier1, offered.Quest.Tier);
            // The text must have its {v} value filled in before it is shown.
            Assert.DoesNotContain("{v}", Text(offered, "QuestPanel/DescriptionText"));
        }

        QuestSlot abandoned = quests.QuestSlots[1];
        // Abandoning asks first. Only the confirm button empties the slot.
        At<Button>(abandoned, "QuestPanel/TopPanel/AbandonButton").Click();
        Assert.True(Shown(abandoned, "QuestPanel/AbandonConfirmation"));
        At<Button>(abandoned, "QuestPanel/AbandonConfirmation/ButtonPanel/ConfirmButton").Click();
        Assert.False(abandoned.HasQuest);

        // The board's floor quest (2 floors at tier 1), as the random offer may give it.
        QuestSlot slot = quests.QuestSlots[0];
        // Wraps the board's floor quest in a new Quest, so the test knows exactly what slot 0
        // holds.
        slot.SetQuest(new Quest(quests.quests.Single(q => q.questType == QuestType.CompleteDungeonFloors)));
        At<Button>(slot, "QuestPanel/AcceptButton").Click();
        Assert.Equal(QuestStatus.Accepted, slot.Quest.Status);
        Transform tracked = Find<QuestTracker>().transform.Find("Quests");
        Assert.Equal(1, tracked.childCount);
        // Two floors meet the tier-1 target of 2. The tracker then reads "Floors 2/2 ", ending in
        // a space.
        GameManager.Instance.CompleteDungeonFloor();
        GameManager.Instance.CompleteDungeonFloor();
        Assert.Equal(QuestStatus.Complete, slot.Quest.Status);
        Assert.Equal("Floors 2/2 ", Text(tracked.GetChild(0), "DescriptionText"));
        // One of the two floors refilled the slot that was abandoned.
        Assert.True(abandoned.HasQuest);

        int experience = player.currentExperience;
        At<Button>(slot, "QuestPanel/CompleteButton").Click();
        StandIn.Frame();
        // The second floor found no empty slot and was queued: the emptied slot takes a new quest at once.
        Assert.Equal(QuestStatus.Available, slot.Quest.Status);
        // The reward is a third of ExperienceRequiredToLevel, using integer division.
        Assert.Equal(experience + player.ExperienceRequiredToLevel / 3, player.currentExperience);
        Assert.Equal(0, tracked.childCount);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void JournalAlertsTheFirstDiscoveryAndBrowsingItClearsTheAlertAndIsSaved()
    {
        // Level 10, and no station is entered. Find<Alchemy>() is used only for its potion list.
        PlayAs(10, 0);
        AlchemyPotion potion = Find<Alchemy>().potions[0];
        Transform alerts = Find<JournalAlerts>().transform.Find("Alerts");
        WindowToggleButton toggle = Object.FindObjectsOfType<WindowToggleButton>().Single(t => t.window is Journal);
        // The same potion is drunk at two ranks. Only the first discovery makes an alert, so one
        // alert child is expected.
        player.DrinkPotion(potion, AlchemyPotionRank.Rank1);
        StandIn.Frame();
        player.DrinkPotion(potion, AlchemyPotionRank.Rank2);
        StandIn.Frame();
        Assert.Equal(1, alerts.childCount);
        Assert.True(toggle.GetComponent<Animator>().GetBool("Alert"));

        // Opens the journal through its toggle button, the way the player does.
        At<Button>(toggle, "Button").Click();
        Journal journal = Find<Journal>();
        Assert.True(journal.IsOpen());
        JournalCategoryButton effects = journal.GetComponentsInChildren<JournalCategoryButton>()
            .Single(b => b.JournalCategory.categoryType == JournalCategoryType.AbilityEffect);
        // The alert is shown on the category button and then on its first entry.
        Assert.True(Shown(effects, "NewAlert"));
        effects.GetComponent<Button>().Click();
        StandIn.Frame();
        JournalCategoryItemButton entry = journal.GetComponentsInChildren<JournalCategoryItemButton>()[0];
        Assert.True(Shown(entry, "NewAlert"));
        entry.GetComponent<Button>().Click();
        Assert.Equal("Nature Potion", Text(journal, "Window/Panel/CategoryItemInfo/AbilityEffectInfo/Panel/NameText"));
        // Within a second of viewing the entry, the alert list empties and the toggle's Alert flag
        // clears.
        StandIn.Run(1f);
        Assert.Equal(0, alerts.childCount);
        Assert.False(toggle.GetComponent<Animator>().GetBool("Alert"));

        // Saving writes the entry as Discovered, so the alert does not come back on the next load.
        GameManager.Instance.SaveToMemoryCard();
        JournalCategoryItemData saved = MemoryCard.LoadedCharacter.journalStatus[JournalCategoryType.AbilityEffect]
            .Single(d => ((JournalCategoryItemDataAbilityEffect)d).abilityEffectName == "Nature Potion");
        Assert.Equal(JournalCategoryItemState.Discovered, saved.state);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AchievementPopUpsShowOneAtATimeInOrderAndCloseThemselves()
    {
        PlayAs(1, 0);
        AchievementStream stream = AchievementStream.Instance;
        // 50 experience at level 1: level 2 (10), then level 3 (40).
        player.GainExperience(50);
        List<string> shown = new List<string>();
        List<float> times = new List<float>();
        HashSet<AchievementBadge> seen = new HashSet<AchievementBadge>();
        // The condition always returns false, so the full 8 runs. Each step records the text and
        // time of any badge seen for the first time.
        StandIn.RunUntil(() =>
        {
            foreach (AchievementBadge badge in stream.GetComponentsInChildren<AchievementBadge>())
                if (seen.Add(badge))
                {
                    shown.Add(Text(badge, "Window/MessagePanel/MessageText"));
                    times.Add(Time.time);
                }
            return false;
        }, 8f);
        // Other achievements may also appear, so only the level messages are compared, in their
        // order.
        List<string> levels = shown.Where(m => m.Contains("Reached level")).ToList();
        Assert.Equal(new[] { "Level Up! \n Reached level 2", "Level Up! \n Reached level 3" }, levels);
        // Badges first appear at least 0.95 apart, so only one is on screen at a time.
        for (int i = 1; i < times.Count; i++)
            Assert.True(times[i] - times[i - 1] >= 0.95f);
        // By the end of the 8, every badge has closed itself.
        Assert.Empty(stream.GetComponentsInChildren<AchievementBadge>());
        Assert.True(Find<Journal>().journalCategories.Single(c => c.categoryType == JournalCategoryType.Achievement).items.HasNewDiscovery);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AbilitySelectorLearnsIntoUnlockedSlotsAndUnlearningCostsDoubleEachTime()
    {
        // Level 5 and 200 coins. At this level the third chosen slot is still locked.
        PlayAs(5, 200);
        AbilitySelector selector = Enter<AbilitySelectorOrb, AbilitySelector>();
        AbilitySelectorSlot[] available = At<Transform>(selector, "Window/Panel/AvailableAbilities").GetComponentsInChildren<AbilitySelectorSlot>();
        AbilitySelectorSlot[] chosen = At<Transform>(selector, "Window/Panel/SelectedAbilities").GetComponentsInChildren<AbilitySelectorSlot>();
        Assert.True(chosen[2].IsLocked);

        // Clicks an available ability and confirms. The confirmation panel must open, or the
        // assert inside fails.
        void Learn(int ability)
        {
            available[ability].Click();
            Assert.True(Shown(selector, "Window/Panel/LearnConfirmation"));
            Button(selector, "LearnConfirmation/Buttons/LearnButton").Click();
        }
        Learn(0);
        Assert.Equal(available[0].Ability, chosen[0].Ability);
        Assert.Equal(available[0].Ability.abilityName, player.GetAbility(0).abilityName);
        // A learned ability and a slot above the player's level take no clicks.
        available[0].Click();
        Assert.False(Shown(selector, "Window/Panel/LearnConfirmation"));
        Learn(2);
        // Clicking the locked third slot and then an available ability opens no confirmation
        // either.
        chosen[2].Click();
        available[1].Click();
        Assert.False(Shown(selector, "Window/Panel/LearnConfirmation"));
        GameManager.Instance.SaveToMemoryCard();
        // The save holds the two learned abilities in slot order, and every later slot is null.
        Assert.Equal(new[] { available[0].Ability.abilityName, available[2].Ability.abilityName }, MemoryCard.LoadedCharacter.abilities.Take(2));
        Assert.All(MemoryCard.LoadedCharacter.abilities.Skip(2), Assert.Null);

        // Opens the unlearn panel and confirms it.
        void Unlearn()
        {
            Button(selector, "UnlearnButton").Click();
            Button(selector, "UnlearnConfirmation/Buttons/UnlearnButton").Click();
        }
        Unlearn();
        Assert.Null(player.GetAbility(0));
        Assert.Null(chosen[0].Ability);
        // The first unlearn costs 50 coins (200 to 150) and empties slot 0.
        Assert.Equal(150, player.coins);
        Learn(1);
        Unlearn();
        // The second unlearn costs twice as much, 100 coins (150 to 50).
        Assert.Equal(50, player.coins);
        GameManager.Instance.SaveToMemoryCard();
        // The saved count of 2 is what the next cost is doubled from.
        Assert.Equal(2, MemoryCard.LoadedCharacter.abilityUnlearnCount);

        // A later slot filled while an earlier one stays empty keeps its place when the character is played again.
        chosen[1].Click();
        Learn(0);
        string learned = chosen[1].Ability.abilityName;
        GameManager.Instance.SaveToMemoryCard();
        // Playing the saved character again rebuilds the scene. The slots are found anew, with
        // inactive ones included.
        Play(MemoryCard.LoadedCharacter);
        chosen = At<Transform>(Find<AbilitySelector>(), "Window/Panel/SelectedAbilities").GetComponentsInChildren<AbilitySelectorSlot>(true);
        Assert.Null(chosen[0].Ability);
        Assert.Equal(learned, chosen[1].Ability.abilityName);
        Assert.Empty(StandIn.Errors);
    }

    /// <summary>
    /// GetUninitializedObject makes a Quest without running any constructor or field initializer.
    /// Only the fields set here are filled in before the real Quest is built from it. The "{v}"
    /// template makes the tracker text just the progress. At tier 2 the target is double the value:
    /// a value of 2 reads "4/4" when done.
    /// </summary>
    static Quest TierTwoQuest(QuestType type, int value)
    {
        Quest template = (Quest)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(Quest));
        template.questType = type;
        template.value = value;
        template.trackerDescriptionTemplate = "{v}";
        Quest quest = new Quest(template);
        quest.SetTier(QuestTier.tier2);
        return quest;
    }

    /// <summary>
    /// A spawned enemy with its movement and basic attack overwritten, so one enemy can match one
    /// quest type and miss another.
    /// </summary>
    static Enemy Enemy(EnemyMovementType movement, AbilityType attack)
    {
        Enemy enemy = ZoneParts.Enemy();
        enemy.enemyMovementType = movement;
        enemy.combat.basicAbilityType = attack;
        return enemy;
    }

    [Fact]
    public void QuestProgressCountsOnlyAcceptedMatchingEventsAndStopsAtTheTarget()
    {
        Block[] blocks = WorldParts.Blocks();
        Block mineral = blocks.First(b => b.blockType == BlockType.Mineral);
        Block dirt = blocks.First(b => b.blockType == BlockType.Dirt);

        Quest mining = TierTwoQuest(QuestType.DestroyMineralBlock, 2);
        // A quest counts nothing until it is accepted.
        Assert.False(mining.TriggerQuestEvent(QuestEventType.BlockDestruction, mineral));
        mining.Status = QuestStatus.Accepted;
        // After accepting, dirt, a breakable and any other kind of event are ignored.
        Assert.False(mining.TriggerQuestEvent(QuestEventType.BlockDestruction, dirt));
        Assert.False(mining.TriggerQuestEvent(QuestEventType.BreakableDestruction, null, 1));
        // Four mineral blocks reach the tier-2 target of 4, and each one counts.
        for (int i = 0; i < 4; i++)
            Assert.True(mining.TriggerQuestEvent(QuestEventType.BlockDestruction, mineral));
        Assert.True(mining.IsComplete);
        // Once the quest is complete, more matching events no longer count.
        Assert.False(mining.TriggerQuestEvent(QuestEventType.BlockDestruction, mineral));
        Assert.Equal("4/4", mining.GetTrackerDescription());

        Quest walkers = TierTwoQuest(QuestType.EliminateWalkingEnemies, 1);
        Quest ranged = TierTwoQuest(QuestType.EliminateProjectileEnemies, 1);
        walkers.Status = ranged.Status = QuestStatus.Accepted;
        Enemy meleeFlyer = Enemy(EnemyMovementType.Flyer, AbilityType.Melee);
        Enemy rangedWalker = Enemy(EnemyMovementType.Walker, AbilityType.Projectile);
        // A melee flyer matches neither quest. A ranged walker matches both, since each quest
        // checks only its own trait.
        Assert.False(walkers.TriggerQuestEvent(QuestEventType.EnemyElimination, meleeFlyer));
        Assert.False(ranged.TriggerQuestEvent(QuestEventType.EnemyElimination, meleeFlyer));
        Assert.True(walkers.TriggerQuestEvent(QuestEventType.EnemyElimination, rangedWalker));
        Assert.True(ranged.TriggerQuestEvent(QuestEventType.EnemyElimination, rangedWalker));
        Assert.Equal("1/2", walkers.GetTrackerDescription());

        // Other events add their value, capped at the target.
        Quest floors = TierTwoQuest(QuestType.CompleteDungeonFloors, 1);
        floors.Status = QuestStatus.Accepted;
        // A value of 5 is capped at the tier-2 target of 2, so the tracker reads "2/2".
        Assert.True(floors.TriggerQuestEvent(QuestEventType.DungeonFloorCompletion, null, 5));
        Assert.Equal("2/2", floors.GetTrackerDescription());
    }
}
