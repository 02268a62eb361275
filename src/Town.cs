/*
 * Sets up and runs the town scene. Awake marks the zone and collects the tutorial objects and the
 * ten interactables. It then loads the grid, optionally spawns signs and one dungeon door per
 * standard element, and subscribes to player level changes. Start runs EnterTown, which applies
 * saved state (doors, tutorial visibility, unlocked interactables) and then either plays the
 * new-game intro or places the player according to the last zone. After that it hands back a
 * collected amulet gem and reveals newly unlocked interactables. A level-up replays that reveal
 * with input locked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Town : MonoBehaviour
{
    public bool skipTutorial;

    public bool generateSigns;
    public bool generateDoors;

    public Sign sign;
    public DungeonPortalDoor dungeonDoor;

    public GameObject interactableSpawnParticles;
    public AudioClip interactableSpawnSound;

    /// <summary>
    /// Height above an interactable at which the wisp hovers while that interactable is being
    /// revealed.
    /// </summary>
    public float wispInteractableOffset;

    public Vector2 wispIntroStartPosition;
    public Vector2 wispIntroEndPosition;

    public Vector2 tutorialStartPosition;

    public SignPosition[] signPositions;
    public ElementPosition[] dungeonDoorPositions;

    /// <summary>
    /// Captured in Awake and used as the spawn point when returning from the arena.
    /// </summary>
    private Vector2 arenaDoorPosition;

    Player player;
    GridGenerator gridGenerator;

    /// <summary>
    /// Objects that are active only for a new game; SetTutorialState toggles them.
    /// </summary>
    private List<GameObject> tutorialGameObjects;
    /// <summary>
    /// The order of this list is the order in which newly unlocked interactables are revealed.
    /// </summary>
    private List<TownInteractable> interactables;

    private BossVortexDoor bossDoor;
    private List<DungeonPortalDoor> dungeonDoors = new List<DungeonPortalDoor>();

    private void Awake()
    {
        GameManager.Instance.SetZone(Zone.Town);

        player = FindObjectOfType<Player>();
        gridGenerator = FindObjectOfType<GridGenerator>();

        tutorialGameObjects = new List<GameObject>()
        {
            FindObjectOfType<TutorialGate>().gameObject,
            FindObjectOfType<IntroductionTrigger>().gameObject,
            transform.Find("Tutorial").Find("Arrows").gameObject,
            transform.Find("Tutorial").Find("Collectables").gameObject,
            FindObjectOfType<WispWaypointManager>().gameObject
        };

        // FindObjectOfType skips inactive objects, so this list must be built here, before
        // SetInteractableStates deactivates locked interactables.
        interactables = new List<TownInteractable>()
        {
            FindObjectOfType<VendorStand>(),
            FindObjectOfType<BankChest>(),
            FindObjectOfType<GemCrafterAnvil>(),
            FindObjectOfType<QuestBulletin>(),
            FindObjectOfType<AbilitySelectorOrb>(),
            FindObjectOfType<TransmuterCauldron>(),
            FindObjectOfType<CostumeWardrobe>(),
            FindObjectOfType<ArenaDoor>(),
            FindObjectOfType<SlotMachine>(),
            FindObjectOfType<AlchemyTable>()
        };

        arenaDoorPosition = FindObjectOfType<ArenaDoor>().transform.position;
        // The boss door is part of the scene, generated doors or not.
        bossDoor = FindObjectOfType<BossVortexDoor>();

        gridGenerator.Load(Zone.Town);

        if (generateSigns)
        {
            GenerateSigns();
        }

        // With generateDoors off the dungeon door list stays empty.
        if (generateDoors)
        {
            GenerateDoors();
        }

        // OnPlayerLevelChanged checks whether the town still exists before acting, since this
        // registration outlives nothing in this class.
        player.OnLevelChanged(OnPlayerLevelChanged);
    }

    private void Start()
    {
        StartCoroutine(EnterTown());
    }

    private void GenerateSigns()
    {
        Transform signsTransform = transform.Find("Tutorial").Find("Signs");
        foreach (var signPosition in signPositions)
        {
            var sign = Instantiate(this.sign, signPosition.position, Quaternion.identity, signsTransform);
            // The message is set on the spawned copy, not on the prefab held in the sign field.
            sign.message = signPosition.message;
        }
    }

    private void GenerateDoors()
    {
        Transform doorsTransform = transform.Find("Doors");

        // Each standard element gets one door, placed by GetDoorPosition; an element with no entry
        // in dungeonDoorPositions gets its door at the origin.
        dungeonDoors = new List<DungeonPortalDoor>();
        foreach (Element element in ElementExtensionMethods.standardElements)
        {
            var dungeonDoor = Instantiate(this.dungeonDoor, GetDoorPosition(element), Quaternion.identity, doorsTransform);
            dungeonDoor.SetElement(element);
            dungeonDoors.Add(dungeonDoor);
        }
    }

    private IEnumerator EnterTown()
    {
        // State is applied before any movement or fade, so doors, tutorial objects and locked
        // interactables are already set when the screen appears.
        SetTownState();

        if (!player.Alive)
        {
            player.Respawn();
        }

        // New characters get the intro sequence unless skipTutorial is set; everyone else is
        // placed according to the zone they came from.
        if (MemoryCard.LoadedCharacter.newGame && !skipTutorial)
        {
            yield return StartCoroutine(IntroSequence());
        }
        else
        {
            // Coming from a dungeon or from the town itself, the player appears at the door for
            // the current tier's element. With no current tier, or coming from any other zone, the
            // position is left as it is.
            if (GameManager.Instance.LastZone == Zone.Dungeon || GameManager.Instance.LastZone == Zone.Town)
            {
                if (GameManager.Instance.CurrentDungeonTier != null)
                {
                    player.transform.position = GetDoorPosition(GameManager.Instance.CurrentDungeonTier.element);
                }
            }
            else if (GameManager.Instance.LastZone == Zone.Arena)
            {
                player.transform.position = arenaDoorPosition;
            }

            // The warp and the camera snap happen before the overlay fades out, so the jump is not
            // seen.
            player.TriggerAnimation("InstantWarp");
            CameraController.Instance.SnapToPlayer();
            Wisp.Instance.SetTargetPosition(ElementalAmulet.Instance.WispIdlePosition);
            yield return StartCoroutine(TransitionOverlay.Instance.SetVisible(false, false));
            CameraController.Instance.Zoom(ZoomLevel.Default);
            yield return StartCoroutine(player.WaitForAnimation("Spawn", CharacterAnimationLayer.DungeonVortexDoor));
        }

        // When the current tier's gem is collected, the camera frees itself to frame a point 1
        // unit above the amulet and the player hands the gem over. Final-boss tiers also call
        // FinalBossExitBase before the hand-over and FinalBossEnterBase after the absorb.
        if (GameManager.Instance.GetCurrentDungeonTierStatus() == DungeonTierStatus.Collected)
        {
            if (GameManager.Instance.CurrentDungeonTier.FinalBoss)
            {
                ElementalAmulet.Instance.FinalBossExitBase();
            }

            CameraController.Instance.SetTarget(CameraTarget.FreeTarget);
            CameraController.Instance.SetTargetPosition(ElementalAmulet.Instance.transform.position + new Vector3(0f, 1f));

            yield return StartCoroutine(player.WaitForAnimation("ReturnAmuletGem", CharacterAnimationLayer.ElementalAmulet));

            // Not awaited: the drop animation plays alongside AbsorbGem, and only AbsorbGem's
            // completion gates the next step.
            StartCoroutine(player.WaitForAnimation("DropAmuletGem", CharacterAnimationLayer.ElementalAmulet));
            yield return StartCoroutine(ElementalAmulet.Instance.AbsorbGem(player.transform.position, GameManager.Instance.CurrentDungeonTier));

            if (GameManager.Instance.CurrentDungeonTier.FinalBoss)
            {
                yield return StartCoroutine(ElementalAmulet.Instance.FinalBossEnterBase(GameManager.Instance.CurrentDungeonTier.FinalTier));
            }

            CameraController.Instance.SetTarget(CameraTarget.Player);
        }
        else
        {
            yield return StartCoroutine(player.WaitForAnimation("DustShoulders", CharacterAnimationLayer.Behavior));
        }

        yield return StartCoroutine(UnlockNewInteractables());

        if (!MemoryCard.LoadedCharacter.newGame)
        {
            player.ReceiveInput(true);
        }
    }

    private IEnumerator UnlockNewInteractables()
    {
        // Tracks whether any reveal panned the camera, so it is sent back to the player only in
        // that case.
        bool cameraMoved = false;

        CameraController.Instance.SetTarget(CameraTarget.FreeTarget);

        foreach (var interactable in interactables)
        {
            // Each newly unlocked interactable is revealed in turn. The camera pans to it and
            // waits 1.25 s, then the wisp moves above it and particles and sound play. The
            // interactable is then activated and recorded with SetUnlocked, and after 2.5 s its
            // unlock messages show until the dialog closes.
            if (player.HasNewlyUnlocked(interactable))
            {
                CameraController.Instance.SetTargetPosition(interactable.transform.position);

                yield return new WaitForSeconds(1.25f);

                Wisp.Instance.SetTargetPosition(interactable.transform.position + new Vector3(0f, wispInteractableOffset));

                Instantiate(interactableSpawnParticles, interactable.transform);
                AudioSourceManager.Instance.PlayOneShot(interactableSpawnSound, 0.4f);
                // SetInteractableStates may have deactivated it before it was unlocked, so it is
                // switched on here.
                interactable.gameObject.SetActive(true);

                player.SetUnlocked(interactable);

                cameraMoved = true;

                yield return new WaitForSeconds(2.5f);

                yield return StartCoroutine(Dialog.Instance.OpenWaitToClose(DialogProfileType.Wispy, interactable.unlockMessages));
            }
        }

        if (cameraMoved)
        {
            CameraController.Instance.SetTargetPosition(player.transform.position);
            // Gives the camera a second to travel back before it reattaches to the player.
            yield return new WaitForSeconds(1f);
        }

        // Reached even when nothing was revealed, so the FreeTarget set at the start is always
        // undone.
        CameraController.Instance.SetTarget(CameraTarget.Player);
    }

    private IEnumerator IntroSequence()
    {
        player.transform.position = new Vector3(175f, 3f);
        Wisp.Instance.SetPosition(wispIntroStartPosition);
        CameraController.Instance.Zoom(ZoomLevel.FarAway);
        CameraController.Instance.SetTarget(CameraTarget.FreeTarget);
        // The camera starts 15 units above the wisp's start point and pans down to it once the
        // overlay fades.
        CameraController.Instance.SnapToPosition(wispIntroStartPosition + new Vector2(0f, 15f));
        CameraController.Instance.SetTargetPosition(wispIntroStartPosition);

        yield return StartCoroutine(TransitionOverlay.Instance.SetVisible(false, false));

        yield return new WaitForSeconds(1f);

        yield return StartCoroutine(Wisp.Instance.WaitForAnimation(WispAnimation.Meteor));

        yield return StartCoroutine(Notification.Instance.WaitForShow("After all this time..."));

        yield return StartCoroutine(Notification.Instance.WaitForShow("...It Begins..."));

        CameraController.Instance.Zoom(ZoomLevel.Default);

        // Not awaited: keeps the camera on the wisp each frame until the camera target is switched
        // to the player further down.
        StartCoroutine(CameraFollowWisp());

        Wisp.Instance.TriggerAnimation(WispAnimation.Introduction);
        yield return new WaitForSeconds(32.75f);

        Notification.Instance.Show(string.Format("Wake Up, {0}...", player.playerName));

        yield return new WaitForSeconds(2.98f);

        player.TriggerAnimation("InstantWarp");

        yield return new WaitForSeconds(.1f);

        // The player is moved 0.1 s into the instant-warp animation.
        player.transform.position = tutorialStartPosition;

        CameraController.Instance.SetTarget(CameraTarget.Player);

        yield return StartCoroutine(player.WaitForAnimation("Spawn", CharacterAnimationLayer.DungeonVortexDoor));

        Wisp.Instance.SetPosition(wispIntroEndPosition);
    }

    private IEnumerator CameraFollowWisp()
    {
        // Ends by itself once anything sets the camera target away from FreeTarget.
        while (CameraController.Instance.Target == CameraTarget.FreeTarget)
        {
            CameraController.Instance.SetTargetPosition(Wisp.Instance.BodyPosition);
            yield return null;
        }
    }

    private void SetTownState()
    {
        SetDoorStates();
        SetTutorialState();
        SetInteractableStates();
    }

    private void SetDoorStates()
    {
        // Only generated doors are visited; with none, only the boss door is set.
        foreach (var dungeonDoor in dungeonDoors)
        {
            if (MemoryCard.LoadedCharacter.HasOpenedDungeonDoor(dungeonDoor.Element))
            {
                // Doors this character has already opened are set open instantly.
                dungeonDoor.SetOpenInstant(true, true);
            }

            // Active-element particles are set on every door, whether it is open or not.
            dungeonDoor.EnableActiveParticles(MemoryCard.LoadedCharacter.IsActiveElement(dungeonDoor.Element));
        }

        // Started but not awaited, so the boss door animates while EnterTown carries on.
        StartCoroutine(bossDoor.SetOpen(MemoryCard.LoadedCharacter.HasOpenedFinalBossDoor()));
    }

    private void SetTutorialState()
    {
        foreach (var tutorialGameObject in tutorialGameObjects)
        {
            tutorialGameObject.SetActive(MemoryCard.LoadedCharacter.newGame);
        }
    }

    private void SetInteractableStates()
    {
        SetElementalAmuletState();

        foreach (var interactable in interactables)
        {
            interactable.gameObject.SetActive(player.HasUnlocked(interactable));
        }
    }

    private void SetElementalAmuletState()
    {
        // Skipped when no character is loaded; for a new game the amulet state is left untouched.
        if (MemoryCard.LoadedCharacter != null && !MemoryCard.LoadedCharacter.newGame)
        {
            ElementalAmulet.Instance.SetState(true);
        }
    }

    /// <summary>
    /// Returns the first configured position for the element, or Vector3.zero if it has none.
    /// </summary>
    private Vector3 GetDoorPosition(Element element)
    {
        foreach (var elementPosition in dungeonDoorPositions)
        {
            if (elementPosition.element == element)
            {
                return elementPosition.position;
            }
        }

        return Vector3.zero;
    }

    public DungeonPortalDoor GetDungeonDoor(Element element)
    {
        // Only generated doors are searched, so this returns null whenever no door matches.
        foreach (var dungeonDoor in dungeonDoors)
        {
            if (dungeonDoor.Element == element)
            {
                return dungeonDoor;
            }
        }

        return null;
    }

    private void OnPlayerLevelChanged(int level)
    {
        // Unity's overloaded equality makes a destroyed town compare equal to null, so a callback
        // arriving after destruction only logs and starts no coroutine.
        if (this != null)
        {
            StartCoroutine(PlayerLevelChanged());
        }
        else
        {
            Debug.Log("There is something wrong here. Unhook this properly");
        }
    }

    private IEnumerator PlayerLevelChanged()
    {
        // Input stays off for the whole reveal and is restored afterwards, even if nothing new was
        // unlocked.
        player.ReceiveInput(false);
        yield return StartCoroutine(UnlockNewInteractables());
        player.ReceiveInput(true);
    }
}
