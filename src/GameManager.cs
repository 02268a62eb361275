/*
 * Coordinates zones, scene loading and saving. Awake registers the instance as Instance, finds the
 * Bank, Player, Alchemy and AbilitySelector in the scene, and makes sure a character is loaded.
 * The transition methods check CurrentZone, then run coroutines that switch music, fade the
 * TransitionOverlay, save through SaveToMemoryCard, unload the old scene and load the new one
 * additively. CurrentZone itself only changes through SetZone or Start. Dungeon floor completion
 * is reported to quests and then to subscribed handlers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// When set, Start restores save data and loads startZone on top of the current scene.
    /// </summary>
    public bool loadStartZone;
    public Zone startZone;
    public float transitionWaitTime;
    public RandomAudioClipCollection transitionSounds;

    public static GameManager Instance { get; private set; }
    public Zone CurrentZone { get; private set; }
    public Zone LastZone { get; private set; }
    /// <summary>
    /// Falls back to a Tier1 Nature tier, created once on the first read, when no dungeon tier has
    /// been set.
    /// </summary>
    public DungeonTier CurrentDungeonTier
    {
        get
        {
            if (currentDungeonTier == null)
            {
                currentDungeonTier = new DungeonTier(Tier.Tier1, Element.Nature) { floorInfo = new DungeonTierFloorInfo(1, 100) };
            }
            return currentDungeonTier;
        }
    }

    private DungeonTier currentDungeonTier;
    private Bank bank;
    private Player player;
    private Alchemy alchemy;
    private AbilitySelector abilitySelector;
    private DungeonFloorCompletedEventHandler dungeonFloorCompleted;
    /// <summary>
    /// Seconds played since the last save; SaveSessionTime moves this into the character's play
    /// time.
    /// </summary>
    private float sessionTime;

    private void Awake()
    {
        Instance = this;
        bank = FindObjectOfType<Bank>();
        player = FindObjectOfType<Player>();
        alchemy = FindObjectOfType<Alchemy>();
        abilitySelector = FindObjectOfType<AbilitySelector>();
        // Guarantees LoadedCharacter is non-null for the rest of the session, so later load and
        // save calls have a character to work with.
        if (MemoryCard.LoadedCharacter == null)
        {
            // Create temporary character.
            MemoryCard.LoadCharacter(new CharacterSaveDataV3("NoSave")
            {
                newGame = false,
                coins = 0,
                musicVolume = 0
            });
        }
    }

    private void Start()
    {
        if (loadStartZone)
        {
            LoadFromMemoryCard();
            LastZone = startZone;
            CurrentZone = startZone;
            MusicManager.Instance.PlayMusic(startZone);
            // Shows the overlay at once, before the start zone scene finishes loading.
            StartCoroutine(TransitionOverlay.Instance.SetVisible(true, true));
            StartCoroutine(SceneController.LoadAsync(startZone.ToString(), LoadSceneMode.Additive));
        }
    }

    private void Update()
    {
        sessionTime += Time.deltaTime;
    }

    public void TransitionToDungeon(DungeonTier dungeonTier)
    {
        // Dungeon entry is only allowed from Town. The tier is stored first so that the overlay
        // message names it.
        if (CurrentZone == Zone.Town)
        {
            currentDungeonTier = dungeonTier;
            StartCoroutine(TransitionBetweenZones(Zone.Town, Zone.Dungeon, GetWorldTierString()));
        }
    }

    public void TransitionToArena()
    {
        if (CurrentZone == Zone.Town)
        {
            StartCoroutine(TransitionBetweenZones(Zone.Town, Zone.Arena));
        }
    }

    public void TransitionToTown()
    {
        // Input is disabled even when the current zone is neither Dungeon nor Arena and no
        // transition starts.
        player.ReceiveInput(false);

        if (CurrentZone == Zone.Dungeon)
        {
            StartCoroutine(TransitionBetweenZones(Zone.Dungeon, Zone.Town));
        }
        else if (CurrentZone == Zone.Arena)
        {
            StartCoroutine(TransitionBetweenZones(Zone.Arena, Zone.Town));
        }
    }

    /// <summary>
    /// The caller must run this as a coroutine, and it does nothing unless the current zone is
    /// Town. Loading MainMenu in Single mode replaces all loaded scenes.
    /// </summary>
    public IEnumerator TransitionToMainMenu()
    {
        if (CurrentZone == Zone.Town)
        {
            yield return StartCoroutine(TransitionOverlay.Instance.SetVisible(true, false));
            SaveToMemoryCard();
            StartCoroutine(SceneController.UnloadAsync(Zone.Town.ToString()));
            yield return StartCoroutine(SceneController.LoadAsync("MainMenu", LoadSceneMode.Single, false));
        }
    }

    private IEnumerator TransitionBetweenZones(Zone zoneToUnload, Zone zoneToLoad, string message = null)
    {
        ItemSpawner.Instance.Clear();
        MusicManager.Instance.PlayMusic(zoneToLoad);
        AudioSourceManager.Instance.PlayOneShot(transitionSounds.GetAudioClip(), 0.2f);

        yield return StartCoroutine(TransitionBetweenScenes(zoneToUnload.ToString(), zoneToLoad.ToString(), message));
    }

    private IEnumerator TransitionBetweenScenes(string sceneToUnload, string sceneToLoad, string message = null)
    {
        // Player physics stays off for the whole transition and is turned back on only after the
        // new scene has loaded.
        player.SetRigidBody2DSimulated(false);
        yield return StartCoroutine(TransitionOverlay.Instance.SetVisible(true, false));
        yield return new WaitForSeconds(transitionWaitTime);
        // With a message, the overlay shows it for one extra wait before saving and hides it with
        // another wait afterwards.
        if (!string.IsNullOrEmpty(message))
        {
            yield return StartCoroutine(TransitionOverlay.Instance.ShowMessage(true, message));
            yield return new WaitForSeconds(transitionWaitTime);
        }

        SaveToMemoryCard();
        // The unload is started but not awaited; only the load below is waited on.
        StartCoroutine(SceneController.UnloadAsync(sceneToUnload));

        if (!string.IsNullOrEmpty(message))
        {
            yield return StartCoroutine(TransitionOverlay.Instance.ShowMessage(false, null));
            yield return new WaitForSeconds(transitionWaitTime);
        }

        yield return StartCoroutine(SceneController.LoadAsync(sceneToLoad, LoadSceneMode.Additive));
        player.SetRigidBody2DSimulated(true);
    }

    public void SetZone(Zone zone)
    {
        // Records the previous zone before switching, so LastZone stays one step behind.
        LastZone = CurrentZone;
        CurrentZone = zone;
        ZoneInfo.Instance.SetZone(zone);
    }

    public DungeonTierStatus GetCurrentDungeonTierStatus()
    {
        // Reads the field rather than CurrentDungeonTier, so no default tier is created here.
        // Before any tier exists, the status is Locked.
        if (currentDungeonTier != null)
        {
            return MemoryCard.LoadedCharacter.GetDungeonTierStatus(currentDungeonTier);
        }
        return DungeonTierStatus.Locked;
    }

    public void OnDungeonFloorCompleted(DungeonFloorCompletedEventHandler eventHandler)
    {
        dungeonFloorCompleted += eventHandler;
    }

    public void CompleteDungeonFloor()
    {
        // Reports one completed floor to quests before notifying subscribers.
        Quests.Instance.TriggerQuestEvent(QuestEventType.DungeonFloorCompletion, this, 1);
        if (dungeonFloorCompleted != null)
        {
            dungeonFloorCompleted();
        }
    }

    private void IgnoreLayerCollision(GameLayer layer1, GameLayer layer2, bool ignore = true)
    {
        Physics2D.IgnoreLayerCollision(layer1.ToInt(), layer2.ToInt(), ignore);
    }

    private string GetWorldTierString()
    {
        // Produces "World " followed by the current tier's ElementTierString.
        return string.Format("World {0}", CurrentDungeonTier.ElementTierString);
    }

    private void SaveSessionTime()
    {
        if (MemoryCard.LoadedCharacter != null)
        {
            // Example: after 90 seconds of play, 1 minute 30 seconds is added and the counter
            // restarts, so each save adds only the time since the previous one.
            MemoryCard.LoadedCharacter.playTime += System.TimeSpan.FromSeconds(sessionTime);
            sessionTime = 0;
        }
    }

    private void LoadFromMemoryCard()
    {
        if (MemoryCard.LoadedCharacter != null)
        {
            player.LoadFromMemoryCard();
            bank.LoadFromMemoryCard();
            CostumeFactory.LoadFromMemoryCard();
            alchemy.LoadFromMemoryCard();
            abilitySelector.LoadFromMemoryCard();
            Journal.Instance.LoadFromMemoryCard();
        }
    }

    public void SaveToMemoryCard()
    {
        // Each component writes its state into the loaded character before MemoryCard.Save
        // persists it, so Save has to stay last.
        player.SaveToMemoryCard();
        bank.SaveToMemoryCard();
        CostumeFactory.SaveToMemoryCard();
        alchemy.SaveToMemoryCard();
        abilitySelector.SaveToMemoryCard();
        Journal.Instance.SaveToMemoryCard();

        SaveSessionTime();
        MemoryCard.Save();
    }
}
