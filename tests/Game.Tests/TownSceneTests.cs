/*
 * Drives the Town scene through xUnit tests that each build a fresh CharacterSaveDataV3, play it
 * through Enter, then put the player into triggers and interactables and run StandIn's clock until
 * a condition holds. The helpers share the global "Vertical" input axis: Interact holds it at 1
 * and then sets it to 0, while Receives restores whatever value it found, so a probe for control
 * never changes what a test is holding. Float is called again after each teleport or wait, because
 * it zeroes gravity and velocity only once. RunReading clicks through any open Dialog so scripted
 * sequences can finish, and most tests end by asserting that StandIn.Errors is empty.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Town: the portal doors and the tier selector, the boss door, the amulet and the gem return, the stations a
/// level reveals, the signs and the tutorial of a new game.
/// </summary>
public class TownSceneTests : GameTest
{
    /// <summary>
    /// Builds a named save and lets the test set keys, doors and tier states before the scene
    /// loads; with set null the save keeps its constructed state apart from newGame.
    /// </summary>
    static CharacterSaveDataV3 Save(Action<CharacterSaveDataV3> set = null, bool newGame = false)
    {
        var save = new CharacterSaveDataV3("Tester") { newGame = newGame };
        set?.Invoke(save);
        return save;
    }

    /// <summary>
    /// Plays the save in the Town and runs until the town entry has given the player input (or, in a new game,
    /// until the opening has put the player at the tutorial start), with gravity off: the stand-in solves no contacts,
    /// so the player would fall through the floor.
    /// </summary>
    static Player Enter(CharacterSaveDataV3 save)
    {
        Player player = Play(save);
        Float(player);
        // A new game is detected by position rather than input, because the opening ends by moving
        // the player to TutorialStartPosition.
        if (save.newGame)
            Assert.True(StandIn.RunUntil(() => Vector2.Distance(player.transform.position, TownScene.TutorialStartPosition) < 0.01f, 80f, 0.1f), "no opening");
        else
            Assert.True(StandIn.RunUntil(() => Receives(player), 20f), "no input in town");
        // After the half-second settle, Float runs again so that velocity gained during the run
        // does not carry into the test.
        StandIn.Run(0.5f);
        Float(player);
        return player;
    }

    /// <summary>
    /// Only zeroes the body once; nothing here keeps it still, which is why callers repeat it after
    /// moving or waiting.
    /// </summary>
    static void Float(Player player)
    {
        var body = player.GetComponent<Rigidbody2D>();
        body.gravityScale = 0f;
        body.velocity = Vector2.zero;
    }

    /// <summary>
    /// Whether the player has control (could start an interaction if Up were held).
    /// </summary>
    static bool Receives(Player player)
    {
        // The current value is kept so that a caller holding Up, such as Interact, is not released
        // by this probe.
        float held = Input.GetAxis("Vertical");
        Input.SetAxis("Vertical", 1f);
        // CanStartInteract is read with Up forced to 1, so the result tells whether the player has
        // control, not whether Up happens to be held.
        bool receives = player.CanStartInteract;
        Input.SetAxis("Vertical", held);
        return receives;
    }

    static Collider2D Body(Player player)
    {
        // The circle collider is the body that the triggers respond to; the sign test shows that
        // the edge collider does not open a message.
        return player.GetComponent<CircleCollider2D>();
    }

    /// <summary>
    /// The player stands at the interactable and holds Up in its trigger until the condition holds.
    /// </summary>
    static bool Interact(Player player, Interactable target, Func<bool> until, float seconds = 90f)
    {
        // Puts the player on the spot the interactable defines through playerPositionOffset, not
        // on its origin.
        player.transform.position = target.transform.position + (Vector3)target.playerPositionOffset;
        Float(player);
        Input.SetAxis("Vertical", 1f);
        // OnTriggerStay2D is sent once with Up held; the wait that follows lets the interaction
        // play out.
        Touch(target, "OnTriggerStay2D", Body(player));
        bool done = StandIn.RunUntil(until, seconds, 0.1f);
        // Up is released even when the wait timed out, so later probes and tests start from 0.
        Input.SetAxis("Vertical", 0f);
        return done;
    }

    static bool DialogOpen()
    {
        return Dialog.Instance.GetComponent<Animator>().GetBool("Open");
    }

    /// <summary>
    /// Runs until the condition holds, reading every dialog to its end (a click finishes the text, the next one
    /// moves on).
    /// </summary>
    static bool RunReading(Func<bool> until, float seconds = 60f)
    {
        // The clicks go through the Button on Window/Panel of the Dialog.
        Button panel = Dialog.Instance.transform.Find("Window/Panel").GetComponent<Button>();
        // The deadline uses unscaled time, so a time scale changed by the game does not stretch or
        // shrink it.
        float end = Time.unscaledTime + seconds;
        while (!until())
        {
            if (Time.unscaledTime > end)
                return false;
            // The check comes before each 0.1-second step, so a dialog opened during a step is
            // clicked on the next pass; false is returned only when the deadline passes.
            if (DialogOpen())
                panel.Click();
            StandIn.Run(0.1f, 0.05f);
        }
        return true;
    }

    static DungeonTierButton[] TierButtons()
    {
        // Without includeInactive, only active buttons are returned, so a count of 4 means the
        // selector has shown its tiers.
        return DungeonTierSelector.Instance.GetComponentsInChildren<DungeonTierButton>();
    }

    static Transform Keys()
    {
        return ElementalAmulet.Instance.transform.Find("Keys");
    }

    static Element[] KeyElements()
    {
        // Elements come back in hierarchy order, which the array equality checks depend on.
        return Keys().GetComponentsInChildren<ElementalAmuletKey>().Select(k => k.Element).ToArray();
    }

    static T Tutorial<T>(string path) where T : Component
    {
        // Tutorial pieces are found by path under the Town's "Tutorial" child.
        return Find<Town>().transform.Find("Tutorial/" + path).GetComponent<T>();
    }

    [Fact]
    public void PortalDoorOpensWithItsKeyAndTheSelectorEntersTheChosenTier()
    {
        Player player = Enter(Save(s => { s.CollectDungeonKey(Element.Nature); s.SetDungeonTierStatus(Element.Nature, Tier.Tier2, DungeonTierStatus.Complete); }));
        DungeonPortalDoor door = Find<Town>().GetDungeonDoor(Element.Nature);
        // The door starts locked even though the save holds the Nature key; the interaction is
        // what unlocks it.
        Assert.True(door.locked);

        Assert.True(Interact(player, door, () => TierButtons().Length == 4), "the selector did not list the tiers");
        Assert.False(door.locked);
        Assert.True(door.open);
        Assert.True(MemoryCard.LoadedCharacter.HasOpenedDungeonDoor(Element.Nature));
        DungeonTierButton[] buttons = TierButtons();
        // With Nature Tier2 complete, only the first two tiers can be picked; Tier4 also shows its
        // LockOverlay.
        Assert.Equal(new[] { true, true, false, false }, buttons.Select(b => b.GetComponent<Button>().interactable));
        // The last Text under LevelText of the Tier2 button is expected to be yellow.
        Assert.Equal(Color.yellow, buttons[1].transform.Find("LevelText").GetComponentsInChildren<Text>().Last().color);
        Assert.True(buttons[3].transform.Find("LockOverlay").gameObject.activeSelf);

        // Closed without a pick, the player comes back out; the open door goes straight to the selector next time.
        DungeonTierSelector.Instance.transform.Find("Window/Panel/TopPanel/RightPanel/CloseButton").GetComponent<Button>().Click();
        // Closing without a pick must hand control back before the second interaction.
        Assert.True(StandIn.RunUntil(() => Receives(player), 10f), "the player was not let out");
        Assert.True(Interact(player, door, () => DungeonTierSelector.Instance.IsOpen()));
        StandIn.Run(0.5f);
        TierButtons()[0].Click();
        // Checked straight after the click, without running, so the selector closes in the click
        // itself.
        Assert.False(DungeonTierSelector.Instance.IsOpen());
        // Picking Tier1 loads the Dungeon scene, and once it is loaded the Town scene is no longer
        // loaded.
        Assert.True(StandIn.RunUntil(() => SceneManager.GetSceneByName(Scenes.Dungeon).isLoaded, 10f));
        Assert.Equal(new DungeonTier(Tier.Tier1, Element.Nature), GameManager.Instance.CurrentDungeonTier);
        Assert.False(SceneManager.GetSceneByName(Scenes.Town).isLoaded);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void PortalDoorWithoutItsKeyStaysLockedAndLetsThePlayerGo()
    {
        Player player = Enter(Save());
        DungeonPortalDoor door = Find<Town>().GetDungeonDoor(Element.Water);

        Assert.True(Interact(player, door, () => Receives(player), 120f));
        Assert.Equal(1, door.GetComponent<Animator>().GetTriggerCount("JiggleLock"));
        Assert.True(door.locked);
        Assert.False(door.open);
        Assert.False(DungeonTierSelector.Instance.IsOpen());
        Assert.False(MemoryCard.LoadedCharacter.HasOpenedDungeonDoor(Element.Water));
    }

    [Fact]
    public void BossDoorOpensAfterTheFireGemReturnsAndLeadsToTheVoidTiers()
    {
        // Fire Tier1 is made Available only so that the dungeon transition below has a playable
        // tier.
        Player player = Enter(Save(s => s.SetDungeonTierStatus(Element.Fire, Tier.Tier1, DungeonTierStatus.Available)));
        BossVortexDoor door = Find<BossVortexDoor>();
        Assert.False(door.open);

        // Into Fire 1 as the selector sends the player, back to the Town with its gem, as the boss floor does.
        GameManager.Instance.TransitionToDungeon(new DungeonTier(Tier.Tier1, Element.Fire));
        Assert.True(StandIn.RunUntil(() => GameManager.Instance.CurrentZone == Zone.Dungeon, 20f), "no dungeon");
        // The gem is marked Collected while in the dungeon; on the return, the Town turns
        // Collected into Complete and opens the boss door.
        MemoryCard.LoadedCharacter.SetDungeonTierStatus(Element.Fire, Tier.Tier1, DungeonTierStatus.Collected);
        GameManager.Instance.TransitionToTown();
        Assert.True(StandIn.RunUntil(() => MemoryCard.LoadedCharacter.HasOpenedFinalBossDoor(), 60f), "the boss door did not open");
        Assert.Equal(DungeonTierStatus.Complete, MemoryCard.LoadedCharacter.GetDungeonTierStatus(Element.Fire, Tier.Tier1));
        // Found again because the Town scene was unloaded; the earlier reference belongs to the
        // old scene instance.
        door = Find<BossVortexDoor>();
        Assert.True(door.open);
        Assert.True(StandIn.RunUntil(() => Receives(player), 30f));

        Assert.True(Interact(player, door, () => TierButtons().Length == 4), "the selector did not open");
        // The boss door opens the selector for Void, whose Tier1 must now be Available and
        // pickable.
        Assert.Equal(Element.Void, DungeonTierSelector.Instance.element);
        Assert.Equal(DungeonTierStatus.Available, MemoryCard.LoadedCharacter.GetDungeonTierStatus(Element.Void, Tier.Tier1));
        Assert.True(TierButtons()[0].GetComponent<Button>().interactable);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void AmuletShowsTheSavedProgress()
    {
        Enter(Save(s =>
        {
            s.SetDungeonTierStatus(Element.Nature, Tier.Tier1, DungeonTierStatus.Complete);
            s.SetDungeonTierStatus(Element.Void, Tier.Tier1, DungeonTierStatus.Complete);
            s.CollectDungeonKey(Element.Nature);
        }));
        Transform amulet = ElementalAmulet.Instance.transform;

        // Two completed Tier1s give one gem in the BottomLeft slot and one in Base/Gem1, two in
        // all, with none dislodged.
        Assert.Single(amulet.Find("Amulet/OpenCenter/BottomLeft/Gem").GetComponentsInChildren<ElementalAmuletGem>());
        Assert.Single(amulet.Find("Base/Gem1").GetComponentsInChildren<ElementalAmuletGem>());
        Assert.Equal(2, amulet.GetComponentsInChildren<ElementalAmuletGem>().Length);
        Assert.Empty(amulet.Find("DislodgedGems").GetComponentsInChildren<ElementalAmuletGem>());
        // Although the Nature key was collected, the amulet is expected to show only a Water key.
        Assert.Equal(new[] { Element.Water }, KeyElements());
        // The amulet opens through the InstantOpen2 trigger, fired exactly once on entry.
        Assert.Equal(1, amulet.GetComponent<Animator>().GetTriggerCount("InstantOpen2"));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void ComingBackWithACollectedGemPutsItInTheAmuletAndCompletesTheTier()
    {
        // The Town's tier is Nature 1 until the player picks another.
        Player player = Enter(Save(s => { s.CollectDungeonKey(Element.Nature); s.SetDungeonDoorOpen(Element.Nature); s.SetDungeonTierStatus(Element.Nature, Tier.Tier1, DungeonTierStatus.Collected); }));

        // Entry alone turns the Collected status into Complete, without any interaction.
        Assert.Equal(DungeonTierStatus.Complete, MemoryCard.LoadedCharacter.GetDungeonTierStatus(Element.Nature, Tier.Tier1));
        Transform slot = ElementalAmulet.Instance.transform.Find("Amulet/OpenCenter/BottomLeft/Gem");
        Assert.Equal(Element.Nature, Assert.Single(slot.GetComponentsInChildren<ElementalAmuletGem>()).Element);
        Assert.Equal(new[] { Element.Water }, KeyElements());
        // Summed over every Animator on the player and its children, so it does not matter which
        // one plays ReturnAmuletGem, as long as it fires once in all.
        Assert.Equal(1, player.GetComponentsInChildren<Animator>().Sum(a => a.GetTriggerCount("ReturnAmuletGem")));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void LevelUpInTheTownRevealsTheStationsItUnlocks()
    {
        Player player = Enter(Save());
        // Picks the lowest unlock above level 1; with unlockLevel 3, for example, the loop below
        // raises the player from 1 to 2 and the final gain reaches 3.
        AchievementUnlock unlock = player.achievementUnlocks.Where(u => u.unlockLevel > 1).OrderBy(u => u.unlockLevel).First();
        // includeInactive is true because the station is hidden until the reveal, and Single
        // requires exactly one station for that achievement type.
        TownInteractable station = Find<Town>().GetComponentsInChildren<TownInteractable>(true).Single(t => t.achievementType == unlock.achievement.type);
        while (player.level < unlock.unlockLevel - 1)
        {
            player.GainExperience(player.ExperienceRequiredToLevel);
            // Each level-up may take control away briefly, so the test waits for control before
            // the next gain.
            Assert.True(StandIn.RunUntil(() => Receives(player), 5f));
        }
        Assert.False(station.gameObject.activeSelf);

        player.GainExperience(player.ExperienceRequiredToLevel);
        // The reveal shows a dialog, so RunReading clicks through it until the station is active,
        // the dialog is closed and the player has control.
        Assert.True(RunReading(() => station.gameObject.activeSelf && !DialogOpen() && Receives(player)), "no reveal");
        Assert.True(player.HasUnlocked(station));
        Assert.Equal(unlock.unlockLevel, player.level);
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void SignShowsItsMessageWhileThePlayerIsNear()
    {
        Player player = Enter(Save());
        Sign sign = Find<Town>().transform.Find("Tutorial/Signs").GetComponentsInChildren<Sign>().First();
        Animator message = Find<Message>().GetComponent<Animator>();

        // A touch from the edge collider must not open the message; only the body does.
        Touch(sign, "OnTriggerEnter2D", player.GetComponent<EdgeCollider2D>());
        Assert.False(message.GetBool("Open"));
        Touch(sign, "OnTriggerEnter2D", Body(player));
        Assert.True(message.GetBool("Open"));
        Assert.Equal("The Elemental Amulet", Find<Message>().transform.Find("Window/Text").GetComponentsInChildren<Text>().Last().text);
        Touch(sign, "OnTriggerExit2D", Body(player));
        Assert.False(message.GetBool("Open"));
    }

    [Fact]
    public void IntroTriggerPlaysTheAmuletIntroOnceAndClearsNewGame()
    {
        Player player = Enter(Save(newGame: true));
        Assert.Empty(KeyElements());
        var trigger = Find<IntroductionTrigger>();

        Touch(trigger, "OnTriggerEnter2D", Body(player));
        // The first entry clears newGame straight away, before any dialog runs.
        Assert.False(MemoryCard.LoadedCharacter.newGame);
        // A second entry after newGame is cleared must not start the intro again, and the
        // Nature-only key check below also covers that.
        Touch(trigger, "OnTriggerEnter2D", Body(player));
        Assert.True(RunReading(() => Receives(player), 120f), "the intro did not end");

        Assert.Equal(new[] { Element.Nature }, KeyElements());
        // After the intro every standard door is still locked, and the Amulet holds no gems.
        Assert.All(ElementExtensionMethods.standardElements, e => Assert.True(Find<Town>().GetDungeonDoor(e).locked));
        Assert.Empty(ElementalAmulet.Instance.transform.Find("Amulet").GetComponentsInChildren<ElementalAmuletGem>());
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void GateLeverGivesTheBrokenLever()
    {
        Player player = Enter(Save(newGame: true));
        // The PlayerInfo pickup is collected first, and its dialog is read to the end before the
        // gate is used.
        Touch(Tutorial<TutorialCollectable>("Collectables/PlayerInfo"), "OnTriggerEnter2D", Body(player));
        Assert.True(RunReading(() => Receives(player)), "the first pickup gave no input");
        var gate = Tutorial<TutorialGate>("Gate");

        // The wait ends only once an ItemObject exists and the player has control back.
        Assert.True(Interact(player, gate, () => Find<ItemObject>() != null && Receives(player)), "no weapon");
        Assert.Equal("Broken Lever", Find<ItemObject>().item.itemName);
        Assert.Equal(1, gate.GetComponent<Animator>().GetTriggerCount("Open"));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void BouncerLiftsThePlayerAndBouncesThem()
    {
        Player player = Enter(Save(newGame: true));
        var bouncer = Tutorial<TutorialBouncer>("Bouncer");
        float y = player.transform.position.y;

        Touch(bouncer, "OnTriggerEnter2D", Body(player));
        // Entering the trigger lifts the player by 0.5 units at once, compared to three decimal
        // places.
        Assert.Equal(y + 0.5f, player.transform.position.y, 3);
        // After the lift the bouncer's collider is solid, so the collision path below can bounce
        // the player.
        Assert.False(bouncer.GetComponent<BoxCollider2D>().isTrigger);

        StandIn.Run(1f);
        // The collision is built with a zero vector; after one frame the upward velocity must come
        // from the bouncer, since Float left the body still.
        Touch(bouncer, "OnCollisionEnter2D", new Collision2D(Body(player), bouncer.GetComponent<BoxCollider2D>(), Vector2.zero));
        StandIn.Frame();
        Assert.True(player.GetComponent<Rigidbody2D>().velocity.y > 0f);
    }

    [Fact]
    public void CollectablesRevealTheirUi()
    {
        Player player = Enter(Save(newGame: true));
        // Single requires exactly one toggle button tied to the Journal collectable.
        WindowToggleButton journal = UnityEngine.Object.FindObjectsOfType<WindowToggleButton>().Single(b => b.tutorialCollectableType == TutorialCollectableType.Journal);
        Assert.False(journal.GetComponent<Animator>().GetBool("Show"));
        Assert.False(Find<PlayerInfo>().GetComponent<Animator>().GetBool("Open"));

        var collectable = Tutorial<TutorialCollectable>("Collectables/Journal");
        Touch(collectable, "OnTriggerEnter2D", Body(player));
        // A destroyed Unity object compares equal to null, so this waits for the collectable to be
        // removed after its dialog.
        Assert.True(RunReading(() => collectable == null && Receives(player)), "not collected");
        Assert.True(journal.GetComponent<Animator>().GetBool("Show"));

        Touch(Tutorial<TutorialCollectable>("Collectables/PlayerInfo"), "OnTriggerEnter2D", Body(player));
        // The PlayerInfo pickup must leave the PlayerInfo window open once its dialog has closed.
        Assert.True(RunReading(() => Find<PlayerInfo>().GetComponent<Animator>().GetBool("Open") && !DialogOpen()));
        Assert.Empty(StandIn.Errors);
    }

    [Fact]
    public void WispWaypointsRunInOrder()
    {
        Player player = Enter(Save(newGame: true));
        Transform waypoints = Find<WispWaypointManager>().transform;
        WispWaypoint walk = waypoints.Find("Walk").GetComponent<WispWaypoint>();
        WispWaypoint jump = waypoints.Find("Jump").GetComponent<WispWaypoint>();
        Assert.True(walk.gameObject.activeSelf);
        Assert.False(jump.gameObject.activeSelf);

        Touch(waypoints.Find("Walk/StartTrigger"), "OnTriggerEnter2D", Body(player));
        // StartTrigger only moves Walk to Triggered; the wisp's Walk animation and the EndTrigger
        // follow after the dialog.
        Assert.Equal(TutorialWispWaypointState.Triggered, walk.State);
        Assert.True(RunReading(() => Receives(player)));
        Assert.Equal(1, Wisp.Instance.GetComponent<Animator>().GetTriggerCount("Walk"));
        Assert.True(waypoints.Find("Walk/EndTrigger").gameObject.activeSelf);

        Touch(waypoints.Find("Walk/EndTrigger"), "OnTriggerEnter2D", Body(player));
        Assert.Equal(TutorialWispWaypointState.Complete, walk.State);
        // Finishing Walk deactivates it and activates Jump alone; Dash stays inactive.
        Assert.False(walk.gameObject.activeSelf);
        Assert.True(jump.gameObject.activeSelf);
        Assert.False(waypoints.Find("Dash").gameObject.activeSelf);
        StandIn.Run(3f);
        // Within 3 seconds the wisp must come within one unit of Jump's StartPosition.
        Assert.True(Vector2.Distance(Wisp.Instance.transform.position, waypoints.Find("Jump/StartPosition").position) < 1f);
        Assert.Empty(StandIn.Errors);
    }
}
