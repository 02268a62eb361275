/*
 * Drives the game's flow end to end through scene loads, UI clicks and input presses, then checks
 * which scenes are loaded, what the memory card stores and what the music, camera and sound
 * objects do. Each test starts from the state the GameTest constructor sets up. Time moves only
 * through StandIn.Run, RunUntil and Frame, so each assertion sees the state after explicit frames.
 * The small static helpers find UI parts by transform path, read the front text under a path, and
 * check a window's Animator flag. PlayStored starts a new run on the same save folder, so a
 * character written in one run is read back as the next run would read it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

#pragma warning disable SYSLIB0011

/// <summary>
/// The game flow: title, character select, saves, zone transitions, settings, camera and sound.
/// </summary>
public class FlowTests : GameTest
{
    /// <summary>
    /// Returns false until the named scene has finished loading, which makes it usable as a
    /// RunUntil condition that is polled step by step.
    /// </summary>
    static bool Loaded(string scene)
    {
        return SceneManager.GetSceneByName(scene).isLoaded;
    }

    /// <summary>
    /// The path is relative to root's transform; if the path is wrong, Find yields null and the
    /// GetComponent call throws there, pointing at the bad path.
    /// </summary>
    static T At<T>(Component root, string path) where T : Component
    {
        return root.transform.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// The front text of the ShadowText at path.
    /// </summary>
    static string TextOf(Component root, string path)
    {
        // Inactive Texts are included, and the last one is taken because a shadowed label keeps
        // its back copy first and its front copy last.
        return root.transform.Find(path).GetComponentsInChildren<Text>(true).Last().text;
    }

    static void NoErrors()
    {
        // The recorded errors are joined one per line into the failure message, so a failing test
        // shows all of them at once.
        Assert.True(StandIn.Errors.Count == 0, string.Join("\n", StandIn.Errors));
    }

    static bool IsOpen(Component window)
    {
        // Windows and dialogs report being open through their Animator's "Open" bool, not through
        // whether their object is active.
        return window.GetComponent<Animator>().GetBool("Open");
    }

    static CharacterSaveDataV3 Stored()
    {
        // Assert.Single returns the one stored character and also fails when the card holds none
        // or several, so every caller checks that as well.
        return Assert.Single(MemoryCard.GetCharacters());
    }

    /// <summary>
    /// The clip the music has faded to.
    /// </summary>
    static string Music()
    {
        // After a fade exactly one of the music manager's sources must be playing; none or two
        // playing fails Single.
        return Find<MusicManager>().GetComponents<AudioSource>().Single(s => s.isPlaying).clip.name;
    }

    /// <summary>
    /// A new run of the game (a fresh engine) that plays the stored character.
    /// </summary>
    Player PlayStored()
    {
        // The save path and seed are set after Reset, in the same order as in the GameTest
        // constructor, so the new run reads this test's save folder and rolls the same random
        // sequence.
        StandIn.Reset();
        Application.persistentDataPath = saveFolder;
        UnityEngine.Random.InitState(1);
        // Plays the character as read back from disk, not the in-memory object from the earlier
        // run.
        return Play(Stored());
    }

    [Fact]
    public void TitleSequenceLeadsToMainMenuAndAttackSkipsIt()
    {
        Load(Scenes.Title);
        Animator title = Find<Title>().GetComponent<Animator>();
        // After 1.5 s the title must still be holding the main menu back; the next assertion
        // allows up to 10 more seconds.
        StandIn.Run(1.5f);
        Assert.False(Loaded(Scenes.MainMenu));
        Assert.True(StandIn.RunUntil(() => Loaded(Scenes.MainMenu), 10f));
        // The title's move animation is triggered exactly once on the way to the menu, and the
        // title scene is gone once the menu is loaded.
        Assert.Equal(1, title.GetTriggerCount("MoveTitle"));
        Assert.False(Loaded(Scenes.Title));

        Load(Scenes.Title);
        // Attack skips the sequence: the menu must be loaded within the two frames of the press.
        Press("Attack");
        Assert.True(Loaded(Scenes.MainMenu));
        NoErrors();
    }

    [Fact]
    public void CharacterSelectCreatesPlaysAndDeletesOnlyWhenDeleteIsTyped()
    {
        Load(Scenes.MainMenu);
        MainMenu menu = Find<MainMenu>();
        // No slot exists before a character is created, so the single slot found later is the new
        // one.
        Assert.Null(Find<CharacterSave>());
        At<InputField>(menu, "NewCharacterPanel/NameInputField").text = "Ayla";
        At<Button>(menu, "NewCharacterPanel/CreateButton").Click();
        // Creating a character goes straight into the game; both the Game scene and the Town zone
        // have to be loaded.
        Assert.True(StandIn.RunUntil(() => Loaded(Scenes.Game) && Loaded(Scenes.Town), 5f));
        Assert.Equal("Ayla", MemoryCard.LoadedCharacter.name);
        // The character is already on the card right after creation, with no explicit save.
        Assert.Equal("Ayla", Stored().name);

        // Listed on the select screen; Play loads it into the game scene.
        Load(Scenes.MainMenu);
        CharacterSave slot = Assert.Single(UnityEngine.Object.FindObjectsOfType<CharacterSave>());
        Assert.Equal("Ayla", TextOf(slot, "LeftPanel/NameText"));
        // A new character shows no progress on its slot.
        Assert.Equal("0/24", TextOf(slot, "LeftPanel/DetailPanel/ProgressPanel/ProgressText"));
        // Clicking the slot selects it; its Play and Delete buttons act on the selection.
        slot.Click();
        At<Button>(slot, "RightPanel/PlayButton").Click();
        Assert.True(StandIn.RunUntil(() => Loaded(Scenes.Game) && Loaded(Scenes.Town), 5f));
        // The character loaded by Play must compare equal to the one stored on the card.
        Assert.True(MemoryCard.LoadedCharacter == Stored());

        // Delete asks for the typed word; the button stays off for anything else.
        Load(Scenes.MainMenu);
        slot = Find<CharacterSave>();
        slot.Click();
        At<Button>(slot, "RightPanel/DeleteButton").Click();
        DeleteCharacter dialog = Find<DeleteCharacter>();
        Assert.True(IsOpen(dialog));
        InputField word = At<InputField>(dialog, "Panel/InputField");
        Button delete = At<Button>(dialog, "Panel/ButtonPanel/DeleteButton");
        // A partial word: after the click and one frame the button reports non-interactable, and
        // the slot and the stored character are untouched.
        word.text = "delet";
        delete.Click();
        StandIn.Frame();
        Assert.False(delete.interactable);
        Assert.True(slot != null);
        Assert.Equal("Ayla", Stored().name);

        // With the full word, the click deletes the character from the card, destroys the slot
        // object (a destroyed UnityEngine object compares equal to null) and closes the dialog.
        word.text = "DELETE";
        delete.Click();
        StandIn.Frame();
        Assert.Empty(MemoryCard.GetCharacters());
        Assert.True(slot == null);
        Assert.False(IsOpen(dialog));
        NoErrors();
    }

    [Fact]
    public void SaveWritesWhatEachPartHoldsAndItComesBack()
    {
        Play();
        // Saves first so that the card holds the character before its fields are changed directly
        // below.
        GameManager.Instance.SaveToMemoryCard();

        // Progress in every part, as the store keeps it.
        CharacterSaveDataV3 character = MemoryCard.LoadedCharacter;
        character.level = 3;
        character.coins = 120;
        character.bankItems[0] = new Mineral(null, "Mineral", Rarity.Rare, 20, MineralType.Mineral1) { stackCount = 4 };
        EquipmentSlot costumeSlot = EquipmentSlot.Head;
        string costume = CostumeFactory.GetCostumes(costumeSlot)[0].sprite.name;
        character.costumeUnlocks[costumeSlot] = new[] { new CostumeSaveData(costume, false) };
        character.alchemySkill = 7;
        AlchemyPotionStatus potion = new AlchemyPotionStatus("Potion");
        potion.LearnRank(AlchemyPotionRank.Rank2);
        character.potionStatuses.Add(potion);
        character.abilityUnlearnCount = 2;
        var journal = character.journalStatus.First(category => category.Value.Length > 0);
        journal.Value[0].state = JournalCategoryItemState.Discovered;
        // Writes the direct field changes to the card; playedBefore then records the play time as
        // stored.
        MemoryCard.Save();
        TimeSpan playedBefore = Stored().playTime;

        Player player = PlayStored();
        float started = Time.time;
        // Second run: collects 30 coins, plays 1 s, then saves twice; started and saved bracket
        // that session.
        player.CollectCoin(30);
        StandIn.Run(1f);
        GameManager.Instance.SaveToMemoryCard();
        GameManager.Instance.SaveToMemoryCard();
        float saved = Time.time;

        PlayStored();
        // The session is added once, however often it is saved.
        Assert.InRange((Stored().playTime - playedBefore).TotalSeconds, saved - started, saved);
        GameManager.Instance.SaveToMemoryCard();
        CharacterSaveDataV3 back = Stored();
        Assert.Equal(3, back.level);
        // 120 coins set directly plus 30 collected in the second run gives 150.
        Assert.Equal(150, back.coins);
        Assert.Equal(4, back.bankItems[0].stackCount);
        // The mineral was built with a null sprite, so a non-null sprite shows that loading
        // reattaches sprites.
        Assert.NotNull(back.bankItems[0].sprite);
        Assert.Equal(costume, Assert.Single(back.costumeUnlocks[costumeSlot]).spriteName);
        Assert.Equal(7, back.alchemySkill);
        Assert.True(Assert.Single(back.potionStatuses).HasLearnedRank(AlchemyPotionRank.Rank2));
        Assert.Equal(2, back.abilityUnlearnCount);
        Assert.Equal(JournalCategoryItemState.Discovered, back.journalStatus[journal.Key][0].state);
        NoErrors();
    }

    [Fact]
    public void OldVersionSaveConvertsToTheCurrentOne()
    {
        // An old-format character list is written straight to the card file with BinaryFormatter;
        // Stored then reads and converts it.
        CharacterSaveData old = new CharacterSaveData("Elder") { coins = 9, inventoryItems = new Item[] { new Mineral(null, "Mineral", Rarity.Good, 5, MineralType.Mineral0), null } };
        using (FileStream stream = File.Create(Path.Combine(Application.persistentDataPath, "characters.sav")))
            new BinaryFormatter().Serialize(stream, new List<CharacterSaveData> { old });

        CharacterSaveDataV3 current = Stored();
        Assert.True(current == old);
        Assert.Equal("Elder", current.name);
        Assert.Equal(9, current.coins);
        // Fields that the old format lacks come back as the current defaults: vsync on and no
        // potion statuses.
        Assert.True(current.vsyncEnabled);
        Assert.Empty(current.potionStatuses);
        // The mineral was saved with a null sprite; conversion must give it one back.
        Assert.NotNull(current.inventoryItems[0].sprite);

        // The converted character must be playable and keep its 9 coins in the game.
        Play(current);
        Assert.Equal(9, Find<Player>().coins);
        NoErrors();
    }

    [Fact]
    public void ZoneTransitionsSaveFirstAndMusicFollows()
    {
        Play();
        GameManager game = GameManager.Instance;
        Settings settings = Find<Settings>();
        StandIn.Run(1f);
        // Town music is checked after a second, giving the fade time to finish.
        Assert.Equal("TownMusic", Music());

        // Each zone that goes away has been saved over first.
        List<bool> unloads = new List<bool>();
        TimeSpan played = TimeSpan.Zero;
        Action<Scene> unloaded = scene => unloads.Add(Stored().playTime > played);
        SceneManager.sceneUnloaded += unloaded;
        // The finally block detaches the handler from sceneUnloaded even when an assertion fails.
        try
        {
            void Enter(Action transition, Zone zone)
            {
                // DefaultIfEmpty makes this TimeSpan.Zero while no character is stored yet.
                played = MemoryCard.GetCharacters().Select(c => c.playTime).DefaultIfEmpty().First();
                transition();
                // Waits for the zone's scene and for the GameManager to report the zone, since
                // either can come first.
                Assert.True(StandIn.RunUntil(() => Loaded(zone.ToString()) && game.CurrentZone == zone, 10f), zone + " was not entered");
                StandIn.Run(1f);
                // Each zone has its own music clip named after it, for example "DungeonMusic".
                Assert.Equal(zone + "Music", Music());
            }

            void ReturnToTown()
            {
                // Leaves a zone the way the player does: open settings, choose Return to Town,
                // then confirm.
                Find<SettingsButton>().GetComponent<Button>().Click();
                At<Button>(settings, "Window/Panel/ButtonPanel/ReturnToTownButton").Click();
                At<Button>(Find<Confirmation>(), "Window/Panel/ButtonPanel/ConfirmButton").Click();
            }

            DungeonTier tier = new DungeonTier(Tier.Tier1, Element.Nature);
            Enter(() => game.TransitionToDungeon(tier), Zone.Dungeon);
            // The transition overlay names the dungeon world by its element and tier.
            Assert.Equal("World " + tier.ElementTierString, TextOf(Find<TransitionOverlay>(), "Message"));
            Enter(ReturnToTown, Zone.Town);
            Enter(game.TransitionToArena, Zone.Arena);
            Enter(ReturnToTown, Zone.Town);

            // Captured before leaving so that the game scene's own unload is also checked for a
            // prior save.
            played = Stored().playTime;
            Find<SettingsButton>().GetComponent<Button>().Click();
            At<Button>(settings, "Window/Panel/ButtonPanel/MainMenuButton").Click();
            At<Button>(Find<Confirmation>(), "Window/Panel/ButtonPanel/ConfirmButton").Click();
            Assert.True(StandIn.RunUntil(() => Loaded(Scenes.MainMenu), 10f));
        }
        finally
        {
            SceneManager.sceneUnloaded -= unloaded;
        }
        // Town, Dungeon, Town, Arena, Town, then the game scene.
        Assert.Equal(Enumerable.Repeat(true, 6), unloads);
        // Leaving through the settings window, which pauses the game, must restore normal time.
        Assert.Equal(1f, Time.timeScale);
        NoErrors();
    }

    [Fact]
    public void SettingsPauseAskBeforeLeavingAndKeepVsync()
    {
        Play();
        Settings settings = Find<Settings>();
        Find<SettingsButton>().GetComponent<Button>().Click();
        Assert.True(settings.IsOpen());
        // Opening settings pauses the game by setting the time scale to 0.
        Assert.Equal(0f, Time.timeScale);
        Button mainMenu = At<Button>(settings, "Window/Panel/ButtonPanel/MainMenuButton");
        // In Town only the main-menu button is shown; the return-to-town button stays hidden.
        Assert.True(mainMenu.gameObject.activeSelf);
        Assert.False(settings.transform.Find("Window/Panel/ButtonPanel/ReturnToTownButton").gameObject.activeSelf);

        // Leaving asks first; cancel does nothing.
        Confirmation confirmation = Find<Confirmation>();
        mainMenu.Click();
        // One frame lets the confirmation's Animator flag update after the click.
        StandIn.Frame();
        Assert.True(IsOpen(confirmation));
        Assert.Equal("Returning to main menu", TextOf(confirmation, "Window/Panel/TextPanel/CustomText"));
        At<Button>(confirmation, "Window/Panel/ButtonPanel/CancelButton").Click();
        // After cancelling, the game is still in Town and still paused, because the settings
        // window stays open.
        StandIn.Run(0.5f);
        Assert.False(IsOpen(confirmation));
        Assert.True(settings.IsOpen());
        Assert.True(Loaded(Scenes.Town));
        Assert.Equal(0f, Time.timeScale);

        At<Toggle>(settings, "Window/Panel/ButtonPanel/VsyncToggle").Click();
        // The toggle changes vSyncCount at once, without a save or a restart.
        Assert.Equal(0, QualitySettings.vSyncCount);
        At<Button>(settings, "Window/Panel/TopPanel/RightPanel/CloseButton").Click();
        Assert.False(settings.IsOpen());
        // Closing settings resumes time.
        Assert.Equal(1f, Time.timeScale);
        GameManager.Instance.SaveToMemoryCard();

        // A fresh run restores vsync off from the saved character, both in QualitySettings and on
        // the toggle.
        PlayStored();
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.False(At<Toggle>(Find<Settings>(), "Window/Panel/ButtonPanel/VsyncToggle").isOn);
        NoErrors();
    }

    [Fact]
    public void CameraFollowsAndZoomsAndSoundsGoAway()
    {
        Player player = Play();
        // Three seconds let the camera settle on the player before the start position is taken.
        StandIn.Run(3f);
        CameraController camera = CameraController.Instance;
        Rigidbody2D body = player.GetComponent<Rigidbody2D>();
        // With no gravity and no velocity the player stays where it is placed, so only the camera
        // moves.
        body.gravityScale = 0;
        body.velocity = Vector2.zero;
        Vector3 start = camera.transform.position;
        player.transform.position = start + new Vector3(10, 5, 0);
        StandIn.Run(2f);
        // After 2 s the camera must have followed a (10, 5) jump to within the ranges, for example
        // x between start + 8 and start + 11; depth never changes.
        Assert.InRange(camera.transform.position.x, start.x + 8, start.x + 11);
        Assert.InRange(camera.transform.position.y, start.y + 3.5f, start.y + 6);
        Assert.Equal(start.z, camera.transform.position.z);

        // Close-up zoom settles at a 40-degree field of view within 1.5 s.
        camera.Zoom(ZoomLevel.CloseUp);
        StandIn.Run(1.5f);
        Assert.Equal(40f, camera.GetComponent<Camera>().fieldOfView);

        AudioSourceManager sounds = AudioSourceManager.Instance;
        sounds.PlaySound(Make.Clip("Hit", 0.5f), new Vector2(3, 4));
        // The newest AutoDestroyAudioSource under the manager is the one just created for this
        // sound.
        AudioSource source = sounds.GetComponentsInChildren<AutoDestroyAudioSource>().Last().GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        Assert.Equal(new Vector3(3, 4, 0), source.transform.position);
        // The clip lasts 0.5 s; after 0.7 s its source object has destroyed itself.
        StandIn.Run(0.7f);
        Assert.True(source == null);
        NoErrors();
    }
}
