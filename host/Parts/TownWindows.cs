/*
 * Builds the town's station windows under a shared UI root and, through a separate public entry
 * point, places the matching stations in the Town scene. Build makes the alchemy potions once and
 * passes that one array to both the alchemy window and the journal, so both read the same potion
 * objects. Almost every window goes through Frame: a child at ui/name gets its frame, the build
 * callback fills the panel, then the window component is added with sounds named after the window.
 * Prefabs for slots, rows and buttons come from small helpers that add the child objects each
 * component expects before the component itself. Stations places nine TownInteractable objects on
 * one row, each with a trigger, animator and highlight particles.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Parts of the game scene: the windows of the town stations: bank, alchemy, gem crafter, costumes, slot machine, quests, journal and achievements, ability selector, vendor, transmuter.
/// And the stations themselves, which the Town scene holds.
/// </summary>
public static class TownWindows
{
    /// <summary>
    /// Entry point for the windows only; the Town stations come from Stations, which takes the town
    /// object instead of the UI root. Apart from the shared potion array, no window here uses
    /// another window's result, so the other calls can run in any order.
    /// </summary>
    public static void Build(GameObject ui)
    {
        // Made once so the alchemy window and the journal share the same AlchemyPotion objects;
        // calling Potions twice would build a second, separate set of potions and effect prefabs.
        AlchemyPotion[] potions = Potions();
        BankWindow(ui);
        AlchemyWindow(ui, potions);
        GemCrafterWindow(ui);
        CostumesWindow(ui);
        SlotsWindow(ui);
        QuestsWindow(ui);
        JournalWindow(ui, potions);
        AbilitySelectorWindow(ui);
        VendorWindow(ui);
        TransmuterWindow(ui);
    }

    // ---- shared shapes ----

    /// <summary>
    /// A window at ui/name with its frame; build fills Window/Panel, then the window component is added with its sounds.
    /// </summary>
    static T Frame<T>(GameObject ui, string name, Action<GameObject> build, Action<T> set = null) where T : Window
    {
        // The window lives at ui/name, and the same name also prefixes its sound names.
        GameObject root = ui.Child(name);
        // The build callback gets the object WindowFrame returns, the Window/Panel the summary
        // names, so every path a window builds is relative to that panel, not to ui/name.
        build(root.WindowFrame());
        // The window component goes on after build has run, so the panel's children are already in
        // place when it is added.
        return root.Add<T>(w =>
        {
            // Sound names come from the window name: the "Bank" window gets "BankOpen" and
            // "BankClose".
            w.openSounds = Ui.Sounds(name + "Open");
            w.closeSounds = Ui.Sounds(name + "Close");
            // set runs after the sounds are assigned, so a caller can override them and set its
            // own fields in the same pass.
            set?.Invoke(w);
        });
    }

    /// <summary>
    /// A [Serializable] value without a parameterless constructor, as the inspector holds it.
    /// </summary>
    static T Data<T>(Action<T> set)
    {
        // GetUninitializedObject runs no constructor and no field initializer, so every field
        // starts at null, zero or false; set must assign each field the caller needs, and any it
        // skips keeps that default.
        T data = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
        set(data);
        return data;
    }

    /// <summary>
    /// The default path "ItemIcon" is the child every item slot uses; the gem socket calls this a
    /// second time with "BackgroundItemIcon" to get a second icon on the same slot.
    /// </summary>
    static ItemIcon Icon(this GameObject parent, string path = "ItemIcon")
    {
        GameObject go = parent.Child(path);
        go.Add<Image>();
        // The icon carries its own stack count text, so a stacked item shows its count on the icon
        // itself.
        go.ShadowText("StackCount");
        return go.Add<ItemIcon>();
    }

    /// <summary>
    /// What every item slot finds on itself: an EventTrigger and the ItemIcon child.
    /// </summary>
    static GameObject SlotParts(this GameObject go)
    {
        // Returns the same object so a caller can chain the slot component on after these parts,
        // e.g. SlotParts().Add<GemCrafterItemSlot>(...).
        go.Add<Image>();
        go.Add<EventTrigger>();
        go.Icon();
        return go;
    }

    /// <summary>
    /// The parts of a LockableSlot (SelectableSlot + lock overlay).
    /// </summary>
    static GameObject LockableParts(this GameObject go)
    {
        // Unlike SlotParts this builds no ItemIcon; the picture sits in an IconImage child.
        // Costume slots and ability selector slots use these parts.
        go.Add<Image>();
        go.Add<EventTrigger>();
        go.Image("IconImage");
        go.Child("SelectionOutline");
        go.Image("LockOverlay/LockImage");
        go.ShadowText("LockOverlay/LockText");
        return go;
    }

    /// <summary>
    /// The coin display is animated and colours its value: white when the player can afford the
    /// price, red when not.
    /// </summary>
    static PriceCoinDisplay Price(this GameObject parent, string path)
    {
        GameObject go = parent.Child(path);
        go.Add<Animator>();
        go.ShadowText("ValueText");
        return go.Add<PriceCoinDisplay>(p =>
        {
            p.percentChange = 0.2f;
            p.canAffordColor = Color.white;
            p.cannotAffordColor = Color.red;
        });
    }

    static GameObject Particles(string name)
    {
        // A prefab holding only a ParticleSystem on its root; every particle field in this file is
        // filled through here.
        return Make.Prefab(name, go => go.Add<ParticleSystem>());
    }

    static ElementSprite[] ElementIcons()
    {
        // One entry per standard element, its sprite named after the element with "Icon" appended.
        // Each caller gets its own new array: the alchemy info panel, the craft confirmation panel
        // and the transmuter.
        return ElementExtensionMethods.standardElements.Select(e => new ElementSprite { element = e, sprite = Make.Sprite(e + "Icon") }).ToArray();
    }

    /// <summary>
    /// A recipe row: bar, count text and item icon.
    /// </summary>
    static ProgressBarItem RecipeRow()
    {
        // Each call makes its own row prefab; the learn panel, the craft panel and the transmute
        // panel each get one.
        return Make.UiPrefab("ProgressBarItem", row =>
        {
            row.Child("ProgressBar");
            row.ShadowText("ValueText");
            row.Image("ItemIcon");
            row.Add<ProgressBarItem>(b => b.easeFactor = 5);
        }).GetComponent<ProgressBarItem>();
    }

    /// <summary>
    /// RecipePanel, MessagePanel/MessageText and RecipeButton, as AlchemyRecipePanel finds them.
    /// </summary>
    static GameObject RecipeParts(this GameObject panel, string path)
    {
        // Returns the panel so the caller chooses the recipe component: the learn and transmute
        // panels add AlchemyRecipePanel, while the craft panel adds more children and an
        // AlchemyRecipeConfirmationPanel.
        GameObject go = panel.Child(path);
        go.Child("RecipePanel");
        go.ShadowText("MessagePanel/MessageText");
        go.Button("RecipeButton");
        return go;
    }

    // ---- bank ----

    static void UpgradeTrack(GameObject panel, string path, string name, params UpgradeInfo[] tiers)
    {
        // The track shows its icons, the level it needs, the coin price and an upgrade button; the
        // Upgrade component is added last, after those children.
        GameObject go = panel.Child(path);
        go.Child("UpgradeIcons");
        go.ShadowText("RequiredLevelPanel/RequiredLevelText");
        go.Price("RequiredCoins");
        go.Button("UpgradeButton");
        go.Add<Upgrade>(u =>
        {
            // Every track makes its own icon prefab and a sound named after the track, e.g. "Bank"
            // gives "BankUpgrade".
            u.upgradeIcon = Make.UiPrefab("UpgradeIcon", i => i.Add<Image>());
            u.upgradeSound = Make.Clip(name + "Upgrade");
            u.upgradeName = name;
            // Tiers keep the order they are passed in, first tier first.
            u.upgrades = tiers;
            u.defaultColor = Color.white;
            u.invalidColor = Color.red;
        });
    }

    static UpgradeInfo UpgradeTier(int level, int coins, int slots)
    {
        // UpgradeTier(5, 500, 5) is a tier that needs level 5 and 500 coins and grants 5 slots.
        return new UpgradeInfo { requiredLevel = level, requiredCoins = coins, slots = slots };
    }

    static BankSlot BankSlotPrefab(string name, bool canPick = true)
    {
        // canPick defaults to true; placing and stacking are on for every slot this helper makes.
        return Make.UiPrefab(name, slot =>
        {
            slot.SlotParts();
            slot.Image("RarityHighlight").gameObject.Inactive();                 // an empty slot shows no tint
            // The vendor's sell slot is a BankSlot too, but it is built in VendorWindow with
            // canPick off, not through this helper.
            slot.Add<BankSlot>(s => { s.canPick = canPick; s.canPlace = true; s.canStack = true; });
        }).GetComponent<BankSlot>();
    }

    static void BankWindow(GameObject ui)
    {
        Frame<Bank>(ui, "Bank", panel =>
        {
            // Items is the container for the bank's slots; the window itself holds the slot
            // prefab.
            panel.Child("Items");
            // Both tracks take the same three tiers: level 1 for 100 coins, level 5 for 500 and
            // level 10 for 2000, granting 5, 5 and 10 slots.
            UpgradeTrack(panel, "UpgradePanel/BankUpgrade", "Bank", UpgradeTier(1, 100, 5), UpgradeTier(5, 500, 5), UpgradeTier(10, 2000, 10));
            UpgradeTrack(panel, "UpgradePanel/InventoryUpgrade", "Inventory", UpgradeTier(1, 100, 5), UpgradeTier(5, 500, 5), UpgradeTier(10, 2000, 10));
        }, b =>
        {
            // The bank starts at 10 slots, each made from the BankSlot prefab below.
            b.slots = 10;
            b.bankSlot = BankSlotPrefab("BankSlot");
        });
    }

    // ---- alchemy ----

    static readonly AttributeType[] potionAttributes = { AttributeType.Dodge, AttributeType.Health, AttributeType.Crit, AttributeType.Power, AttributeType.Armor };

    /// <summary>
    /// One potion per element, with an effect for every rank (UpdateDescription reads each).
    /// </summary>
    static AlchemyPotion[] Potions()
    {
        // The Select overload with an index supplies i, the element's position, which picks its
        // attribute from potionAttributes.
        return ElementExtensionMethods.standardElements.Select((element, i) => new AlchemyPotion
        {
            name = element + " Potion",
            icon = Make.Sprite(element + "Potion"),
            element = element,
            rankAbilityEffects = Enum.GetValues<AlchemyPotionRank>().Select(rank => new AlchemyPotionRankAbilityEffect
            {
                alchemyPotionRank = rank,
                abilityEffect = Make.Prefab<AbilityEffectAttribute>(element + "Potion" + rank, go => go.Add<AbilityEffectAttribute>(e =>
                {
                    // Every rank of one element shares this name, element and icon; only the value
                    // differs between ranks.
                    e.effectName = element + " Potion";
                    e.element = element;
                    e.icon = Make.Sprite(element + "PotionEffect");
                    e.type = AbilityEffectType.Attribute;
                    // Each effect adds to its attribute rather than scaling it, and this holds for
                    // every potion.
                    e.attributeType = potionAttributes[i];
                    e.attributeValueType = AbilityEffectAttributeValueModifier.Add;
                    // The value rises with the rank's integer value: a rank of 0 gives 0.05, a
                    // rank of 2 gives 0.15.
                    e.value = 0.05f * ((int)rank + 1);
                    // Every potion has the same duration and cannot stack beyond one.
                    e.duration = 600;
                    e.maxStackCount = 1;
                    e.alchemyPotion = true;
                }))
            }).ToArray()
        }).ToArray();
    }

    static void AlchemyWindow(GameObject ui, AlchemyPotion[] potions)
    {
        Frame<Alchemy>(ui, "Alchemy", panel =>
        {
            // The skill bar shows the alchemy skill with a count text and eases toward its target
            // by the same factor as the recipe rows.
            GameObject skill = panel.Child("MiddlePanel/SkillProgressBar");
            skill.Child("ProgressBar");
            skill.ShadowText("ValueText");
            skill.Add<ProgressBarText>(b => b.easeFactor = 5);
            // The scroll view content is where potion entries from alchemyPotionEntry are placed.
            panel.Child("MiddlePanel/PotionScrollView/Viewport/Content");

            GameObject info = panel.Child("BottomPanel/AlchemyPotionInfo");
            info.Image("PotionIcon");
            info.Image("TextPanel/NamePanel/ElementIcon");
            info.ShadowText("TextPanel/NamePanel/NameText");
            info.ShadowText("TextPanel/DescriptionText");
            info.Child("TextPanel/RankButtonPanel");
            // The info panel shows one potion: its icon, its element icon, name, description and a
            // row of rank buttons.
            info.Add<AlchemyPotionInfo>(p =>
            {
                p.elementIcons = ElementIcons();
                p.rankButton = Make.UiPrefab("RankButton", b =>
                {
                    b.Add<Image>();
                    b.Add<Button>();
                    b.ShadowText("RankText");
                    b.Child("Highlight");
                    // A rank button is white once learned and gray before.
                    b.Add<AlchemyPotionRankButton>(r => { r.learnedColor = Color.white; r.unlearnedColor = Color.gray; });
                }).GetComponent<AlchemyPotionRankButton>();
            });

            // The learn panel is the plain recipe shape with one progress row.
            panel.RecipeParts("BottomPanel/LearnPanel").Add<AlchemyRecipePanel>(p => p.progressBarItem = RecipeRow());
            // The craft panel adds two element icons and cancel and confirm buttons to the same
            // recipe shape before its confirmation component goes on.
            GameObject craft = panel.RecipeParts("BottomPanel/CraftPanel");
            craft.Image("MessagePanel/TopPanel/ElementIconLeft");
            craft.Image("MessagePanel/TopPanel/ElementIconRight");
            craft.Button("MessagePanel/ButtonPanel/CancelButton");
            craft.Button("MessagePanel/ButtonPanel/ConfirmButton");
            craft.Add<AlchemyRecipeConfirmationPanel>(p => { p.progressBarItem = RecipeRow(); p.elementIcons = ElementIcons(); });
        }, a =>
        {
            // These three scalars are set side by side, as 5, 2 and 1, on the Alchemy component.
            a.skillRequiredScalar = 5;
            a.mineralRequiredScalar = 2;
            a.aetherRequiredScalar = 1;
            // The same array the journal receives, so a potion the alchemy window shows is also
            // the one the journal lists.
            a.potions = potions;
            a.alchemyPotionEntry = Make.UiPrefab("AlchemyPotionEntry", e =>
            {
                e.Add<Image>();
                e.Add<Button>();
                e.Image("IconImage");
                e.ShadowText("NameText");
                e.Child("Highlight");
                // Entries use the same colour rule as rank buttons: gray until learned, white
                // after.
                e.Add<AlchemyPotionEntry>(p => { p.unlearnedColor = Color.gray; p.learnedColor = Color.white; });
            }).GetComponent<AlchemyPotionEntry>();
        });
    }

    // ---- gem crafter ----

    static void GemCrafterWindow(GameObject ui)
    {
        Frame<GemCrafter>(ui, "GemCrafter", panel =>
        {
            GameObject middle = panel.Child("MiddlePanel");
            // The input slot takes, gives back and stacks items; the combiners and the socketer
            // below share this window's middle panel.
            middle.Child("ItemSlot").SlotParts().Add<GemCrafterItemSlot>(s => { s.canPick = true; s.canPlace = true; s.canStack = true; });

            GameObject minerals = middle.Child("MineralCombiner");
            minerals.Price("RequiredCoins");
            // Output slots only turn canPick on; placing and stacking keep the slot component's
            // own defaults.
            minerals.Child("OutputSlot").SlotParts().Add<GemCrafterMineralSlot>(s => s.canPick = true);
            minerals.Button("CombineButton");
            // Both combiners use the same coin scalar.
            minerals.Add<MineralCombiner>(c => c.combineCoinsScalar = 0.5f);

            GameObject gems = middle.Child("GemCombiner");
            gems.Price("RequiredCoins");
            gems.Child("OutputSlot").SlotParts().Add<GemCrafterGemSlot>(s => s.canPick = true);
            gems.Button("CombineButton");
            gems.Add<GemCombiner>(c => c.combineCoinsScalar = 0.5f);

            GameObject socketer = middle.Child("GemSocketer");
            socketer.Price("RequiredCoins");
            socketer.Child("GemSockets");
            socketer.Button("SocketButton");
            socketer.Add<GemSocketer>(s =>
            {
                // Socket prices are set within a 10 to 500 coin range.
                s.minSocketCoins = 10;
                s.maxSocketCoins = 500;
                s.gemSocket = Make.UiPrefab("GemSocket", row =>
                {
                    // A socket's slot has two icons: the ItemIcon from SlotParts and a
                    // BackgroundItemIcon.
                    GameObject slot = row.Child("GemSlot").SlotParts();
                    slot.Icon("BackgroundItemIcon");
                    slot.Add<GemCrafterGemSocketSlot>(g => { g.canPick = true; g.canPlace = true; });
                    row.ShadowText("Description");
                    row.Add<GemSocket>();
                }).GetComponent<GemSocket>();
            });

            // Three message texts share the middle panel: instructions, not enough gems, and no
            // gem sockets.
            middle.ShadowText("Messages/InstructionText");
            middle.ShadowText("Messages/NotEnoughGemsText");
            middle.ShadowText("Messages/NoGemSocketsText");
        }, g => g.craftSound = Make.Clip("Craft"));
    }

    // ---- costumes ----

    static void CostumesWindow(GameObject ui)
    {
        Frame<Costumes>(ui, "Costumes", panel =>
        {
            GameObject equipment = panel.Child("MiddlePanel/EquipmentPanel");
            // The equipment slot holds the item being dressed up; its preview icon and rarity glow
            // show the costume applied to it.
            GameObject slot = equipment.Child("EquipmentSlot").SlotParts();
            slot.Button("ClearButton");
            slot.Image("CostumePreviewSlot/CostumePreviewIcon");
            slot.Image("CostumePreviewSlot/RarityGlow");
            slot.Add<CostumeEquipmentSlot>(s => { s.canPick = true; s.canPlace = true; });
            // Unlock and apply share one panel with a single coin price.
            equipment.Price("UnlockApplyPanel/RequiredCoins");
            equipment.Button("UnlockApplyPanel/UnlockButton");
            equipment.Button("UnlockApplyPanel/ApplyButton");

            GameObject progress = panel.Child("MiddlePanel/ProgressPanel");
            // The timed bar runs its colour from white to green.
            GameObject bar = progress.Child("ProgressBar");
            bar.Child("ProgressBar");
            bar.Image("Bar");
            bar.Add<ProgressBarTimed>(b => { b.startColor = Color.white; b.endColor = Color.green; });
            // The progress panel starts hidden, after its children are made.
            progress.Inactive();

            panel.Child("ScrollView/Viewport/Content");
            panel.Child("InstructionsPanel");
        }, c =>
        {
            // CostumePriceScalar is set to 10 on the Costumes component.
            c.CostumePriceScalar = 10;
            // One glow colour for every Rarity value, each from ToColor with 0.5 passed in.
            c.rarityGlowColors = Enum.GetValues<Rarity>().Select(r => new RarityColor { rarity = r, color = r.ToColor(0.5f) }).ToArray();
            c.selectSound = Make.Clip("CostumeSelect");
            c.unlockSound = Make.Clip("CostumeUnlock");
            c.applySound = Make.Clip("CostumeApply");
            c.removeSound = Make.Clip("CostumeRemove");
            // Costume slots are lockable slots with one extra RarityGlow image.
            c.costumeSlot = Make.UiPrefab("CostumeSlot", s =>
            {
                s.LockableParts();
                s.Image("RarityGlow");
                s.Add<CostumeSlot>();
            }).GetComponent<CostumeSlot>();
        });
    }

    // ---- slot machine ----

    static SlotIcon SlotIconPrefab(SlotIconType type)
    {
        // Prefab and sprite names come from the type: a type T gives prefab "SlotIconT" and sprite
        // "SlotT".
        return Make.UiPrefab("SlotIcon" + type, icon =>
        {
            icon.Add<Image>(i => i.sprite = Make.Sprite("Slot" + type));
            icon.Add<SlotIcon>(s => s.type = type);
        }).GetComponent<SlotIcon>();
    }

    static RandomFloatRange FloatRange(float min, float max)
    {
        // A random range given by its two ends, min then max.
        return new RandomFloatRange { minValue = min, maxValue = max };
    }

    static void SlotsWindow(GameObject ui)
    {
        // Used both for the icon panel height and for slotIconCycles, so the two always agree.
        const int cycles = 3;
        SlotIconType[] types = Enum.GetValues<SlotIconType>();
        // The Animator is added at ui/Slots, the same path Frame builds the window on.
        ui.Child("Slots").Add<Animator>();
        Frame<Slots>(ui, "Slots", panel =>
        {
            panel.ShadowText("TextPanel/CreditPanel/ValueText");
            panel.ShadowText("TextPanel/WagerPanel/ValuePanel/ValueText");
            panel.Button("TextPanel/WagerPanel/ValuePanel/SubtractButton");
            panel.Button("TextPanel/WagerPanel/ValuePanel/AddButton");
            // Three wheels, SlotWheel1 to SlotWheel3, each built the same way.
            for (int i = 1; i <= 3; i++)
            {
                GameObject wheel = panel.Child("SlotWheelPanel/SlotWheel" + i);
                // One icon is 80 units tall with its spacing; the panel holds every cycle of icons.
                ((RectTransform)wheel.Child("IconPanel").transform).sizeDelta = new Vector2(80, 80 * cycles * types.Length);
                // Each wheel also has an animated icon, a highlight and its own Animator.
                wheel.Image("AnimatedIcon");
                wheel.Child("Highlight");
                wheel.Add<Animator>();
                // Every wheel gets the same speed settings: minSpeed 100, speedDecay 150,
                // minStopSpeed 150.
                wheel.Add<SlotWheel>(w => { w.minSpeed = 100; w.speedDecay = 150; w.minStopSpeed = 150; });
            }
            panel.Image("SlotWheelPanel/MatchIconGlow/MatchIcon");
            panel.Button("ButtonPanel/SpinButton");
            panel.Button("ButtonPanel/StopButton");
        }, s =>
        {
            // One credit per spin; the wager moves in steps of 1.
            s.spinCreditCost = 1;
            s.wagerIncrementAmount = 1;
            // Wheel speed and both stop forces are random ranges, not fixed values.
            s.slotWheelSpeed = FloatRange(1000, 1200);
            s.slotWheelStopDelay = 1;
            s.slotWheelStopForce = FloatRange(0.2f, 0.3f);
            s.slotWheelAutoStopForce = FloatRange(0.2f, 0.3f);
            s.slotIconCycles = cycles;
            // One icon prefab per SlotIconType, in the enum's order.
            s.slotIcons = types.Select(SlotIconPrefab).ToArray();
            s.confirmColor = Color.white;
            s.denyColor = Color.red;
            s.spinSound = Make.Clip("Spin");
            s.increaseWagerSound = Make.Clip("WagerUp");
            s.decreaseWagerSound = Make.Clip("WagerDown");
        });
    }

    // ---- quests ----

    static Quest QuestTemplate(QuestType type, int value, string poster, string tracker)
    {
        // Quest has no parameterless constructor, so it is made through Data; fields not set here
        // keep their default values.
        return Data<Quest>(q =>
        {
            q.questType = type;
            q.value = value;
            q.icon = Make.Sprite("Quest" + type);
            q.posterDescriptionTemplate = poster;
            q.trackerDescriptionTemplate = tracker;
        });
    }

    static void QuestsWindow(GameObject ui)
    {
        // The tracker lives under ZoneInfo, outside the Quests window, and lists quests with its
        // own entry prefab.
        GameObject tracker = ui.Child("ZoneInfo/QuestTracker");
        tracker.Child("Quests");
        tracker.Add<QuestTracker>(t => t.questTrackerEntry = Make.UiPrefab("QuestTrackerEntry", entry =>
        {
            entry.Add<Animator>();
            GameObject text = entry.Child("DescriptionText");
            // The description holds three Text components, one nested in another, before its
            // ShadowText component is added.
            text.At<Text>("ShadowText");
            text.At<Text>("FrontDescriptionText");
            text.At<Text>("FrontDescriptionText/AnimatedDescriptionText");
            text.Add<ShadowText>();
            entry.Add<QuestTrackerEntry>();
        }).GetComponent<QuestTrackerEntry>());

        // The panel holds only QuestSlots; the slot prefab below supplies each slot's contents.
        Frame<Quests>(ui, "Quests", panel => panel.Child("QuestSlots"), q =>
        {
            // Three quests show at once, with a queue of two.
            q.questCount = 3;
            q.questQueueSize = 2;
            q.questAcceptParticles = Particles("QuestAcceptParticles");
            q.questAbandonParticles = Particles("QuestAbandonParticles");
            q.questCompleteParticles = Particles("QuestCompleteParticles");
            // Quest tiers open at levels 1, 5 and 10.
            q.questTierLevels = new[]
            {
                new QuestTierLevel { level = 1, questTier = QuestTier.tier1 },
                new QuestTierLevel { level = 5, questTier = QuestTier.tier2 },
                new QuestTierLevel { level = 10, questTier = QuestTier.tier3 }
            };
            // Ten quest templates, one for each QuestType listed; each poster and tracker text
            // holds a {v} token and comes with the value 10, 5, 20 or 2.
            q.quests = new[]
            {
                QuestTemplate(QuestType.EliminateEnemies, 10, "Defeat {v} enemies", "Enemies {v}"),
                QuestTemplate(QuestType.EliminateFlyingEnemies, 5, "Defeat {v} flying enemies", "Flyers {v}"),
                QuestTemplate(QuestType.EliminateWalkingEnemies, 5, "Defeat {v} walking enemies", "Walkers {v}"),
                QuestTemplate(QuestType.EliminateMeleeEnemies, 5, "Defeat {v} melee enemies", "Melee enemies {v}"),
                QuestTemplate(QuestType.EliminateProjectileEnemies, 5, "Defeat {v} ranged enemies", "Ranged enemies {v}"),
                QuestTemplate(QuestType.DestroyBlocks, 20, "Destroy {v} blocks", "Blocks {v}"),
                QuestTemplate(QuestType.DestroyMineralBlock, 5, "Mine {v} mineral blocks", "Mineral blocks {v}"),
                QuestTemplate(QuestType.DestroyPlantBlock, 5, "Clear {v} plant blocks", "Plant blocks {v}"),
                QuestTemplate(QuestType.DestroyBreakables, 5, "Break {v} pots", "Breakables {v}"),
                QuestTemplate(QuestType.CompleteDungeonFloors, 2, "Complete {v} dungeon floors", "Floors {v}")
            };
            q.questSlot = Make.UiPrefab("QuestSlot", slot =>
            {
                GameObject quest = slot.Child("QuestPanel");
                quest.Button("TopPanel/AbandonButton");
                quest.Image("IconImages/Tier1Icon");
                quest.Image("IconImages/Tier2Icon");
                quest.Image("IconImages/Tier3Icon");
                quest.ShadowText("DescriptionText");
                quest.Button("AcceptButton");
                quest.Button("CompleteButton");
                quest.Button("AbandonConfirmation/ButtonPanel/CancelButton");
                quest.Button("AbandonConfirmation/ButtonPanel/ConfirmButton");
                // The abandon confirmation is hidden only after its buttons are made, so they
                // exist while it is hidden.
                quest.Child("AbandonConfirmation").Inactive();
                slot.ShadowText("InformationText");
                slot.Add<QuestSlot>(s =>
                {
                    s.acceptSound = Make.Clip("QuestAccept");
                    s.tryAbandonSound = Make.Clip("QuestTryAbandon");
                    s.acceptAbandonSound = Make.Clip("QuestAbandon");
                    s.cancelAbandonSound = Make.Clip("QuestCancelAbandon");
                    s.completeSound = Make.Clip("QuestComplete");
                });
            }).GetComponent<QuestSlot>();
        });
    }

    // ---- journal, alerts, achievements ----

    /// <summary>
    /// The enemies of the journal: the archetypes the enemy spawner makes (ZoneParts), with their journal stats.
    /// </summary>
    static EnemyDescriptor[] JournalEnemies()
    {
        // Short aliases so the list below reads as low, average and high.
        const EnemyArchtypeValue low = EnemyArchtypeValue.low, average = EnemyArchtypeValue.average, high = EnemyArchtypeValue.high;
        // abilitySpeed is always average whatever is passed; the speed argument sets movementSpeed
        // only. Every enemy gets an empty ability array.
        EnemyDescriptor Enemy(EnemyArchtype archtype, EnemyType movement, EnemyAttackType attack, EnemyArchtypeValue health = average,
            EnemyArchtypeValue damage = average, EnemyArchtypeValue received = average, EnemyArchtypeValue speed = average)
        {
            return new EnemyDescriptor
            {
                archtype = archtype, movementType = movement, abilityType = attack, health = health, damageDealt = damage,
                damageRecieved = received, abilitySpeed = average, movementSpeed = speed, abilities = new Ability[0]
            };
        }
        // Eight archetypes; the first four differ only in movement and attack, the last four also
        // change one or two stats from average.
        return new[]
        {
            Enemy(EnemyArchtype.MeleeWalker, EnemyType.Walker, EnemyAttackType.Melee),
            Enemy(EnemyArchtype.MeleeFlyer, EnemyType.Flyer, EnemyAttackType.Melee),
            Enemy(EnemyArchtype.ProjectileWalker, EnemyType.Walker, EnemyAttackType.Projectile),
            Enemy(EnemyArchtype.ProjectileFlyer, EnemyType.Flyer, EnemyAttackType.Projectile),
            Enemy(EnemyArchtype.WeakTank, EnemyType.Walker, EnemyAttackType.Melee, health: high, damage: low),
            Enemy(EnemyArchtype.SquishyStrong, EnemyType.Flyer, EnemyAttackType.Projectile, health: low, damage: high),
            Enemy(EnemyArchtype.SlowArmored, EnemyType.Walker, EnemyAttackType.Projectile, received: low, speed: low),
            Enemy(EnemyArchtype.SquishyFast, EnemyType.Flyer, EnemyAttackType.Melee, health: low, speed: high)
        };
    }

    /// <summary>
    /// Eleven achievements: one for each of the nine stations placed in Stations, plus LevelUp and
    /// ArenaDoor.
    /// </summary>
    static readonly AchievementType[] journalAchievements =
    {
        AchievementType.LevelUp, AchievementType.VendorStand, AchievementType.BankChest, AchievementType.GemCrafterAnvil,
        AchievementType.QuestBulletin, AchievementType.AbilitySelectorOrb, AchievementType.TransmuterCauldron,
        AchievementType.CostumeWardobe, AchievementType.ArenaDoor, AchievementType.SlotMachine, AchievementType.AlchemyTable
    };

    /// <summary>
    /// The common parts of an item info panel: Panel/NameText, Panel/BottomPanel/{LeftPanel/IconImageGlow/IconImage, RightPanel/DescriptionText}.
    /// </summary>
    static GameObject InfoPanel(GameObject parent, string path)
    {
        // Returns the panel so each info type can add its own children and component on top.
        GameObject go = parent.Child(path);
        go.ShadowText("Panel/NameText");
        go.Image("Panel/BottomPanel/LeftPanel/IconImageGlow/IconImage");
        go.ShadowText("Panel/BottomPanel/RightPanel/DescriptionText");
        return go;
    }

    /// <summary>
    /// Category buttons and item buttons share this shape; only item buttons get an UnknownOverlay.
    /// </summary>
    static JournalButtonT JournalButtonPrefab<JournalButtonT>(string name, bool item) where JournalButtonT : JournalButton
    {
        return Make.UiPrefab(name, b =>
        {
            b.Add<Image>();
            b.Add<Button>();
            b.Image("IconImage");
            b.Child("NewAlert");
            b.Child("SelectedOverlay");
            if (item)
                b.Child("UnknownOverlay");
            b.Add<JournalButtonT>();
        }).GetComponent<JournalButtonT>();
    }

    static void JournalWindow(GameObject ui, AlchemyPotion[] potions)
    {
        // The category item components are added at ui/Journal, the same path Frame later builds
        // the window on.
        GameObject root = ui.Child("Journal");
        // Each category's icon sprite is "Journal" followed by the category type.
        JournalCategory Category(JournalCategoryType type, JournalCategoryItems items)
        {
            return new JournalCategory { categoryType = type, icon = Make.Sprite("Journal" + type), items = items };
        }
        // Four categories in this order: blocks, enemies, ability effects and achievements.
        JournalCategory[] categories = new[]
        {
            Category(JournalCategoryType.Block, root.Add<JournalCategoryItemsBlock>(c => c.items = WorldParts.BlockSpriteNames().Select(b => new JournalCategoryItemBlock
            {
                icon = Make.Sprite(b.sprite), name = b.sprite.Replace('_', ' '), description = "A block: " + b.sprite, health = b.health
            }).ToArray())),
            Category(JournalCategoryType.Enemy, root.Add<JournalCategoryItemsEnemy>(c => c.items = JournalEnemies().Select(d => new JournalCategoryItemEnemy
            {
                icon = Make.Sprite(d.archtype.ToString()), enemyDescriptor = d
            }).ToArray())),
            Category(JournalCategoryType.AbilityEffect, root.Add<JournalCategoryItemsAbilityEffect>(c => c.items = potions.Select(p =>
            {
                // The journal shows each potion's Rank1 effect only, one entry per potion.
                AbilityEffect effect = p.GetAbilityEffect(AlchemyPotionRank.Rank1);
                return new JournalCategoryItemAbilityEffect { icon = effect.icon, abilityEffect = effect };
            }).ToArray())),
            Category(JournalCategoryType.Achievement, root.Add<JournalCategoryItemsAchievement>(c => c.items = journalAchievements.Select(a => new JournalCategoryItemAchievement
            {
                icon = Make.Sprite("Achievement" + a), achievementTier = AchievementTier.NoTier, achievementType = a, name = a.ToString(), description = "Achievement: " + a
            }).ToArray()))
        };


        // The window component is kept because the toggle button below opens this very journal.
        Journal journal = Frame<Journal>(ui, "Journal", panel =>
        {
            panel.Child("CategoryButtons");
            panel.Child("CategoryItems/CategoryItemButtons");
            panel.ShadowText("CategoryItems/CategoryItemPageButtons/PageText");
            panel.Button("CategoryItems/CategoryItemPageButtons/BackButton");
            panel.Button("CategoryItems/CategoryItemPageButtons/ForwardButton");

            GameObject enemy = InfoPanel(panel, "CategoryItemInfo/EnemyInfo");
            // Four icon images on the enemy panel.
            foreach (string icon in new[] { "AbilityTypeIconImage", "MovementTypeIconImage", "ArmoredIconImage", "AbilityIconImage" })
                enemy.Image("Panel/BottomPanel/LeftPanel/IconPanel/" + icon);
            foreach (string stats in new[] { "HealthStats", "DamageStats", "AbilitySpeedStats", "MovementSpeedStats" })
            {
                GameObject bar = enemy.Child("Panel/BottomPanel/RightPanel/StatsPanel/" + stats);
                // Three markers per stat bar, matching statValueMarkerCount below.
                for (int i = 1; i <= 3; i++)
                    bar.Image("StatValuePanel/StatValueMarker" + i);
                // Four stat bars, each with its own stats component.
                bar.Add<JournalCategoryItemInfoEnemyStats>(s => s.statValueMarkerCount = 3);
            }
            enemy.Add<JournalCategoryItemInfoEnemy>(e =>
            {
                e.walkerIcon = Make.Sprite("WalkerIcon");
                e.flyerIcon = Make.Sprite("FlyerIcon");
                e.meleeIcon = Make.Sprite("MeleeIcon");
                e.projectileIcon = Make.Sprite("ProjectileIcon");
            });

            // Blocks add a health text and achievements nothing; ability effects add a stack count
            // text, each on the shared info panel shape.
            GameObject block = InfoPanel(panel, "CategoryItemInfo/BlockInfo");
            block.ShadowText("Panel/BottomPanel/LeftPanel/HealthPanel/HealthText");
            block.Add<JournalCategoryItemInfoBlock>();
            InfoPanel(panel, "CategoryItemInfo/AchievementInfo").Add<JournalCategoryItemInfoAchievement>();
            GameObject effect = InfoPanel(panel, "CategoryItemInfo/AbilityEffectInfo");
            effect.ShadowText("Panel/BottomPanel/LeftPanel/StackCountText");
            effect.Add<JournalCategoryItemInfoAbilityEffect>();
        }, j =>
        {
            j.categorySelectSound = Make.Clip("JournalCategory");
            j.itemSelectSound = Make.Clip("JournalItem");
            // Two page turn sounds; the journal shows 8 items per page.
            j.pageTurnSounds = Ui.Sounds("JournalPageTurn", 2);
            j.journalCategoryItemsPerPage = 8;
            j.journalCategoryButton = JournalButtonPrefab<JournalCategoryButton>("JournalCategoryButton", false);
            j.journalCategoryItemButton = JournalButtonPrefab<JournalCategoryItemButton>("JournalCategoryItemButton", true);
            j.journalCategories = categories;
        });

        GameObject toggle = ui.Child("JournalButton");
        toggle.Button("Button");
        toggle.Add<Animator>();
        // The toggle opens this journal and answers to the "Journal" input.
        toggle.Add<WindowToggleButton>(t => { t.window = journal; t.inputName = "Journal"; t.tutorialCollectableType = TutorialCollectableType.Journal; });

        GameObject alerts = ui.Child("JournalAlerts");
        alerts.Child("Alerts");
        // Alerts are stacked in Alerts, each made from the JournalAlert prefab with its own open
        // and close sounds.
        alerts.Add<JournalAlerts>(a => a.journalAlert = Make.UiPrefab("JournalAlert", alert =>
        {
            alert.Add<Animator>();
            alert.Image("IconImage");
            alert.Add<JournalAlert>(x => { x.openSound = Make.Clip("AlertOpen"); x.closeSound = Make.Clip("AlertClose"); });
        }).GetComponent<JournalAlert>());

        ui.Child("AchievementStream").Add<AchievementStream>(s =>
        {
            // Achievements show one at a time through a one second cooldown.
            s.spawnDelay = new Cooldown(1f);
            s.sound = Make.Clip("Achievement");
            // One icon prefab for every AchievementType, each with its sprite "Achievement"
            // followed by the type.
            s.achievementIcons = Enum.GetValues<AchievementType>().Select(t => new AchievementIcon
            {
                type = t, icon = Make.UiPrefab("AchievementIcon" + t, i => i.Add<Image>(x => x.sprite = Make.Sprite("Achievement" + t)))
            }).ToArray();
            s.achievementBadge = Make.UiPrefab("AchievementBadge", badge =>
            {
                badge.Add<Animator>();
                badge.ShadowText("Window/MessagePanel/MessageText");
                badge.Child("Window/IconShadow/IconPanel");
                // A badge stays for a duration of 3.
                badge.Add<AchievementBadge>(b => b.duration = 3);
            }).GetComponent<AchievementBadge>();
        });
    }

    // ---- ability selector ----

    static AbilitySelectorSlot SelectorSlot(string name)
    {
        // Available and player slots are built alike, as lockable slots with an
        // AbilitySelectorSlot.
        return Make.UiPrefab(name, s =>
        {
            s.LockableParts();
            s.Add<AbilitySelectorSlot>();
        }).GetComponent<AbilitySelectorSlot>();
    }

    static void AbilitySelectorWindow(GameObject ui)
    {
        Frame<AbilitySelector>(ui, "AbilitySelector", panel =>
        {
            panel.Child("AvailableAbilities");
            panel.Child("SelectedAbilities");
            panel.Image("LearnConfirmation/IconGlow/IconImage");
            panel.ShadowText("LearnConfirmation/Text");
            panel.Button("LearnConfirmation/Buttons/CancelButton");
            panel.Button("LearnConfirmation/Buttons/LearnButton");
            panel.Button("UnlearnConfirmation/Buttons/CancelButton");
            panel.Button("UnlearnConfirmation/Buttons/UnlearnButton");
            // The unlearn confirmation starts hidden; the learn confirmation is left as made.
            panel.Child("UnlearnConfirmation").Inactive();
            panel.Button("UnlearnButton");
            panel.Price("UnlearnCostCoins");
        }, s =>
        {
            // Unlearning has its own coin price display; unlearnCostScalar is set to 50.
            s.unlearnCostScalar = 50;
            s.selectSound = Ui.Sounds("AbilitySelect");
            // The learn message holds an {A} token.
            s.learnConfirmationMessage = "Learn {A}?";
            s.availableAbilitySlot = SelectorSlot("AvailableAbilitySlot");
            s.playerAbilitySlot = SelectorSlot("PlayerAbilitySlot");
            // The three ability bar slots open at levels 1, 5 and 10.
            s.unlocks = new[]
            {
                new AbilityUnlock { slot = AbilityBarSlot.Ability1, level = 1 },
                new AbilityUnlock { slot = AbilityBarSlot.Ability2, level = 5 },
                new AbilityUnlock { slot = AbilityBarSlot.Ability3, level = 10 }
            };
            // Four abilities; Mend also turns into a defensive, beneficial healing ability through
            // its extra callback.
            s.abilities = new System.Collections.Generic.List<Ability>
            {
                PlayerParts.Ability("Fireball", AbilityType.Projectile, PlayerParts.ProjectileObject("FireballObject"), 2, 4),
                PlayerParts.Ability("Ground Slam", AbilityType.AreaOfEffect, PlayerParts.AreaObject("GroundSlamObject"), 3, 6),
                PlayerParts.Ability("Cleave", AbilityType.Melee, PlayerParts.MeleeObject("CleaveObject"), 2, 3),
                PlayerParts.Ability("Mend", AbilityType.Self, PlayerParts.SelfObject("MendObject"), 5, 10, a =>
                {
                    a.role = AbilityRole.Defensive;
                    a.behavior = AbilityBehavior.Beneficial;
                    a.valueType = AbilityValueType.Healing;
                    a.description = "Heals {V}.";
                })
            };
        });
    }

    // ---- vendor and transmuter ----

    static void VendorWindow(GameObject ui)
    {
        Frame<Vendor>(ui, "Vendor", panel =>
        {
            panel.Child("Items");
            // The sell slot takes items but cannot give them back, since canPick is off.
            GameObject sell = panel.Child("SellSlot").SlotParts();
            sell.Image("RarityHighlight");
            sell.Add<BankSlot>(s => { s.canPick = false; s.canPlace = true; s.canStack = true; });
        }, v =>
        {
            // The vendor offers six items, each in a slot with its own coin price.
            v.itemCount = 6;
            v.vendorSlot = Make.UiPrefab("VendorSlot", slot =>
            {
                slot.SlotParts();
                slot.Price("RequiredCoins");
                slot.Add<VendorSlot>();
            }).GetComponent<VendorSlot>();
        });
    }

    static void TransmuterWindow(GameObject ui)
    {
        Frame<Transmuter>(ui, "Transmuter", panel =>
        {
            GameObject middle = panel.Child("MiddlePanel");
            // The equipment slot takes and gives back items; the element buttons pick the element.
            middle.Child("EquipmentSlot").SlotParts().Add<TransmuterEquipmentSlot>(s => { s.canPick = true; s.canPlace = true; });
            middle.Child("ElementButtons");
            // The transmute panel reuses the alchemy recipe panel and its progress row.
            middle.RecipeParts("TransmutePanel").Add<AlchemyRecipePanel>(p => p.progressBarItem = RecipeRow());
        }, t =>
        {
            // Transmuting needs 5 aether, as aetherRequiredCount.
            t.aetherRequiredCount = 5;
            t.elementIcons = ElementIcons();
            t.elementButton = Make.UiPrefab("ElementButton", b =>
            {
                b.Add<Image>();
                b.Add<Button>();
                b.Add<TransmuterElementButton>();
            }).GetComponent<TransmuterElementButton>();
        });
    }

    // ---- the stations of the Town scene ----

    /// <summary>
    /// A station: its trigger, its animator and its HighlightParticles; build adds the children it finds and then the
    /// station itself.
    /// </summary>
    static T Station<T>(GameObject town, string name, float x, AchievementType type, Action<GameObject> build = null, Action<T> set = null) where T : TownInteractable
    {
        // Every station stands on StationY at its own x.
        GameObject go = town.Child("Stations/" + name).At(x, StationY);
        // The box is 1.8 wide and 3 tall, centred one unit up, so it spans -0.9 to 0.9 across and
        // -0.5 to 2.5 up; with stations 2 apart, neighbouring boxes leave a gap of 0.2.
        go.Add<BoxCollider2D>(c => { c.isTrigger = true; c.size = new Vector2(1.8f, 3); c.offset = new Vector2(0, 1); });
        go.Add<Animator>();
        go.At<ParticleSystem>("HighlightParticles");
        // build adds the station's own children before the component goes on, so they exist when
        // it is added.
        build?.Invoke(go);
        return go.Add<T>(s =>
        {
            s.achievementType = type;
            // The unlock message uses the raw name: "The BankChest is open!".
            s.unlockMessages = new[] { "The " + name + " is open!" };
            s.playerPositionTolerance = 0.25f;
            s.playerMoveTimeout = 3;
            // set runs last, after the shared tolerance and timeout, so a station can change them.
            set?.Invoke(s);
        });
    }

    /// <summary>
    /// Where the stations stand: the first open row above the Town grid's floor.
    /// </summary>
    public const float StationY = WorldParts.TownGroundRow + 1;

    /// <summary>
    /// The stations of the Town scene, under town/Stations, two units apart on the floor from x = 3 to 19: the west
    /// end of the Town grid, which the tutorial uses in a new game (the rest holds the amulet and the doors).
    /// </summary>
    public static void Stations(GameObject town)
    {
        // Nine stations at x = 3, 5, 7 and so on up to 19, each given its own achievement type.
        Station<VendorStand>(town, "VendorStand", 3, AchievementType.VendorStand, go =>
        {
            go.At<ParticleSystem>("Vendor/Head/SmokeExhale");
        }, s =>
        {
            s.merchantPostionOffset = new Vector2(1, 1);
            s.spendCoinParticles = Particles("SpendCoinParticles");
            s.collectCoinParticles = Particles("CollectCoinParticles");
        });
        Station<BankChest>(town, "BankChest", 5, AchievementType.BankChest, null, s =>
        {
            s.openSound = Make.Clip("ChestOpen");
            s.closeSound = Make.Clip("ChestClose");
            s.lockSound = Make.Clip("ChestLock");
        });
        Station<GemCrafterAnvil>(town, "GemCrafterAnvil", 7, AchievementType.GemCrafterAnvil, go =>
        {
            go.At<SpriteRenderer>("Item");
        }, s =>
        {
            s.hammerSprite = Make.Sprite("Hammer");
            s.setItemParticles = Particles("SetItemParticles");
            s.hitParticles = Particles("AnvilHitParticles");
            s.hitSounds = Ui.Sounds("AnvilHit", 2);
        });
        Station<QuestBulletin>(town, "QuestBulletin", 9, AchievementType.QuestBulletin, go =>
        {
            // Three posters, matching questSlots here and the three quests of the Quests window.
            for (int i = 1; i <= 3; i++)
                go.Child("Board/Poster" + i);
        }, s =>
        {
            s.questSlots = 3;
            s.questPoster = Make.Prefab("QuestPoster", poster => poster.Add<QuestBulletinPoster>(p =>
            {
                p.slotChangedParticles = Particles("PosterParticles");
                // One status marker prefab for every QuestStatus value.
                p.statusMarkers = Enum.GetValues<QuestStatus>().Select(status => new QuestBulletinStatusMarker
                {
                    questStatus = status, statusMarker = Make.Prefab("Marker" + status, m => m.Add<SpriteRenderer>())
                }).ToArray();
            })).GetComponent<QuestBulletinPoster>();
        });
        Station<AbilitySelectorOrb>(town, "AbilitySelectorOrb", 11, AchievementType.AbilitySelectorOrb, go =>
        {
            go.At<ParticleSystem>("Orbs/Particles");
        }, s =>
        {
            s.zapParticles = Particles("ZapParticles");
            s.zapPlayerOffset = new Vector2(0, 1);
        });
        Station<TransmuterCauldron>(town, "TransmuterCauldron", 13, AchievementType.TransmuterCauldron, go =>
        {
            go.At<SpriteRenderer>("Equipment");
            go.At<SpriteRenderer>("Ingredient");
        }, s =>
        {
            s.spoonSprite = Make.Sprite("Spoon");
            s.transmuteParticles = Particles("TransmuteParticles");
            s.addIngredientParticles = Particles("AddIngredientParticles");
        });
        Station<CostumeWardrobe>(town, "CostumeWardrobe", 15, AchievementType.CostumeWardobe, go =>
        {
            // The idle position sits one unit to the right of the wardrobe's origin.
            go.Child("PlayerIdlePosition").At(1, 0);
            go.At<SpriteRenderer>("Hanger/Equipment");
        }, s =>
        {
            s.itemChangedParticles = Particles("WardrobeItemParticles");
            s.transformParticles = Particles("WardrobeTransformParticles");
        });
        Station<SlotMachine>(town, "SlotMachine", 17, AchievementType.SlotMachine, null, s =>
        {
            // Reward counts are ranges: coins 10 to 500, gems 1 to 10, minerals 2 to 20.
            s.coinRewardCount = new SlotMachineRewardCount { minValue = 10, maxValue = 500 };
            s.gemRewardCount = new SlotMachineRewardCount { minValue = 1, maxValue = 10 };
            s.mineralRewardCount = new SlotMachineRewardCount { minValue = 2, maxValue = 20 };
        });
        // The alchemy table takes only the shared station setup: no build or set callback.
        Station<AlchemyTable>(town, "AlchemyTable", 19, AchievementType.AlchemyTable);
    }
}
