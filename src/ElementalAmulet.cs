/*
 * Drives the amulet scene. On load it rebuilds the amulet from saved progress, placing a gem in
 * each completed element and tier slot and spawning keys still owed, then runs scripted sequences
 * on top. IntroSequence is the new-game cutscene that clears the gems, closes and locks the
 * dungeon doors and hands out the first key. AbsorbGem flies a won gem from the player into its
 * slot, marks the tier complete and may spawn the next key or open the boss door. gemTransforms,
 * built once in Awake, is the slot lookup all gem placement uses, and collectedGems holds placed
 * gems so they can be cleared together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ElementalAmulet : MonoBehaviour
{
    /// <summary>
    /// Added to the player's position to place a newly absorbed gem before it flies to its slot.
    /// </summary>
    private Vector2 playerGemOffset = new Vector2(0.14f, 0.765f);
    /// <summary>
    /// Elements whose Tier2 slot is the child named Right; see FindGemTransforms.
    /// </summary>
    private readonly Element[] leftElements = new Element[] { Element.Nature, Element.Water };
    /// <summary>
    /// Elements whose Tier3 slot is the child named Right; the other corner elements use Left.
    /// </summary>
    private readonly Element[] rightElements = new Element[] { Element.Spirit, Element.Fire };

    /// <summary>
    /// Force magnitude applied every physics step while an absorbed gem homes in on its slot;
    /// passed to MoveToPosition.
    /// </summary>
    public float gemAbsorbSpeed;
    /// <summary>
    /// Distance to the slot below which the homing gem counts as arrived and is swapped for a fixed
    /// gem.
    /// </summary>
    public float gemAbsorbDistance;

    /// <summary>
    /// Random one-off force given to an absorbed gem before it starts homing.
    /// </summary>
    public RandomVector2Range gemAbsorbPop;

    public ElementalAmuletGem gem;
    public ElementalAmuletKey key;

    public GameObject baseCrackParticles;
    public GameObject baseBreakParticles;
    /// <summary>
    /// Per-element burst prefabs; GetBurstParticles takes the first entry whose element matches.
    /// </summary>
    public ElementGameObject[] burstParticles;

    public FireworkParticleSystem firework;
    /// <summary>
    /// Per-element firework particles; an element with no entry spawns no firework.
    /// </summary>
    public ElementFireworkEffect[] fireworkEffects;

    /// <summary>
    /// Number of fireworks fired after each absorbed gem.
    /// </summary>
    public RandomIntRange fireworkSpawnCount;
    /// <summary>
    /// Delay drawn after every firework, including the last, so one SpawnFireworks run lasts count
    /// delays.
    /// </summary>
    public RandomFloatRange fireworkSpawnDelay;

    public ElementalAmuletSounds sounds;


    private Animator animator;
    private Town town;
    private BossVortexDoor bossVortexDoor;

    /// <summary>
    /// Slot lookup from element, then tier, to the child transform where that gem sits; filled by
    /// FindAllGemTransforms before any gem is placed.
    /// </summary>
    private Dictionary<Element, Dictionary<Tier, Transform>> gemTransforms;
    private Transform keysTransform;
    private Transform amuletTransform;

    /// <summary>
    /// Gem objects placed in slots, kept so ClearCollectedGems can destroy them together; null
    /// until InstantiateCollectedGems first runs.
    /// </summary>
    private List<GameObject> collectedGems;

    /// <summary>
    /// Particle systems under Particles/Boss, played and stopped together by EnableBossParticles.
    /// </summary>
    private ParticleSystem[] bossParticleSystems;

    private const Element centerElement = Element.Shadow;
    private const float soundVolume = 0.75f;

    /// <summary>
    /// The last amulet to run Awake; set there and never cleared.
    /// </summary>
    public static ElementalAmulet Instance { get; private set; }

    private void Awake()
    {
        Instance = this;

        animator = GetComponent<Animator>();
        town = FindObjectOfType<Town>();
        bossVortexDoor = FindObjectOfType<BossVortexDoor>();

        keysTransform = transform.Find("Keys");
        amuletTransform = transform.Find("Amulet");

        bossParticleSystems = GetBossParticles();

        // Slots must be found first, because placing collected gems indexes gemTransforms.
        FindAllGemTransforms();
        InstantiateCollectedGems();
        InstantiateDislodgedGems();

        // On a continued game, respawn every key the save marks as due; a new game gets its first
        // key from IntroSequence instead.
        foreach(Element element in Enum.GetValues(typeof(Element)))
        {
            if (MemoryCard.LoadedCharacter.ShouldSpawnDungeonKey(element) && !MemoryCard.LoadedCharacter.newGame)
            {
                InstantiateKey(element);
            }
        }
    }

    /// <summary>
    /// New-game cutscene, run as a coroutine. Each yield on a dialog or WaitForTrigger pauses until
    /// that step finishes, so steps play strictly in order. The camera is freed to look at the
    /// keys, then the base opens, the boss comes out, the starting gems are cleared, the doors
    /// close and lock, the keys are absorbed and the boss returns. It ends by spawning the Nature
    /// key and giving the camera back to the player.
    /// </summary>
    public IEnumerator IntroSequence(Player player)
    {
        Wisp.Instance.SetTargetPosition(WispIdlePosition);

        CameraController.Instance.SetTargetPosition(keysTransform.position);
        CameraController.Instance.SetTarget(CameraTarget.FreeTarget);

        yield return new WaitForSeconds(1f);

        yield return StartCoroutine(Dialog.Instance.OpenWaitToClose(DialogProfileType.Wispy,
        "Ahh, the Elemental Amulet... binding the elemental stones in harmony, providing balance to the world.",
        "So symmetrical... and shiny... but most importantly so very balanced.",
        "Bask in its glorious balance with me for a moment.",
        "You see the beauty of balance is... okay, okay i'm done."));

        player.SpawnCombatText("!", CombatTextType.Info);

        yield return StartCoroutine(animator.WaitForTrigger("BaseOpen", (int)ElementalAmuletAnimationLayer.Base, 0.1f, 2));
        yield return new WaitForSeconds(1.25f);

        yield return StartCoroutine(Dialog.Instance.OpenWaitToClose(DialogProfileType.Wispy,
        "Uh oh!!! That can't be good... for the balance!!!",
        "The elemental planes have remained closed since the end of the dark times.",
        "They should never open, unless....." +
        " oh no!"));

        yield return StartCoroutine(bossVortexDoor.EnableVortexParticles(true));

        player.SpawnCombatText("!!", CombatTextType.Info);

        yield return StartCoroutine(animator.WaitForTrigger("BossExitBase", (int)ElementalAmuletAnimationLayer.Boss, 0.1f, 2));
        yield return new WaitForSeconds(2.75f);
        yield return StartCoroutine(Dialog.Instance.OpenWaitToClose(DialogProfileType.Wispy,
        "Hey uh, that thing looks a lot like you... do you two know each other?",
        "Could you ask it to settle down?!? The balance is extremely delicate.",
        "So far the damage is... pretty freakin bad. b-bu-but nothing that can't be fixed!"));

        animator.SetBool("Open", false);
        player.SpawnCombatText("!!!", CombatTextType.Info);

        EnableBossParticles();

        yield return new WaitForSeconds(10.83f);

        // Removes the gems that a new game placed in every slot (see InstantiateCollectedGems),
        // after the fixed wait above.
        ClearCollectedGems();

        yield return new WaitForSeconds(1f);

        yield return StartCoroutine(Dialog.Instance.OpenWaitToClose(DialogProfileType.Wispy,
        ".................not.....like.....this.....",
        "The elemental stones... scattered back into their elemental planes once again.",
        "Perfect balance... shattered into chaos..."));

        yield return StartCoroutine(CloseAndLockAllDungeonDoors());

        yield return StartCoroutine(Dialog.Instance.OpenWaitToClose(DialogProfileType.Wispy,
        "Those keys are the only way to open the elemental planes. They must not fall into the wrong hands!",
        "Quickly, try and get them!!! They cannot be lost!"));

        // The keys vanish from the doors just before the absorb animation plays.
        HideDungeonDoorKeys();

        player.SpawnCombatText("!!!!", CombatTextType.Info);

        yield return StartCoroutine(animator.WaitForTrigger("AbsorbKeys", (int)ElementalAmuletAnimationLayer.Keys, 0.1f, 2));

        yield return StartCoroutine(Dialog.Instance.OpenWaitToClose(DialogProfileType.Wispy,
        "Noooo... not the keys!?!? This can't be..."));

        // Turning the boss particles off still fires a Void burst, as EnableBossParticles does in
        // both cases.
        EnableBossParticles(false);

        yield return StartCoroutine(animator.WaitForTrigger("BossEnterBase", (int)ElementalAmuletAnimationLayer.Boss, 0.1f, 2));
        yield return StartCoroutine(bossVortexDoor.EnableVortexParticles(false));
        yield return new WaitForSeconds(1f);

        yield return StartCoroutine(Dialog.Instance.OpenWaitToClose(DialogProfileType.Wispy,
        "All that ruckus and he just... leaves?",
        "What a... bad, bad guy. Very bad stuff right there.",
        "I can already feel my powers growing weak.... gahhhh...",
        "Without the balance provided by the elemental stones the world as we know it will crumble out of existence."));

        animator.SetBool("Open", true);

        yield return new WaitForSeconds(1.5f);

        // The only key spawned in the intro; later keys come from AbsorbGem as tiers are
        // completed.
        InstantiateKey(Element.Nature);

        yield return new WaitForSeconds(2f);

        yield return StartCoroutine(Dialog.Instance.OpenWaitToClose(DialogProfileType.Wispy,
        "Is that.... one of the precious keys?!?!?",
        "It... It can't be.... I thought they were lost...",
        "Then there is still hope... We might be able to restore balance!",
        "Hurry, go get the key before it's too late!",
        "Use it to collect the elemental stones and restore balance to the world!"));

        // Returns the camera to following the player, ending the free look set at the start.
        CameraController.Instance.SetTarget(CameraTarget.Player);
    }

    /// <summary>
    /// Coroutine that plays a won gem's return and records it. The gem appears at the player plus
    /// playerGemOffset, shows its collectable sprite, gets a random pop and then homes on its slot.
    /// Only after it arrives is it replaced by a fixed gem and the tier saved as Complete.
    /// Follow-ups then run in order: a key for the next element, the boss door, and for a
    /// final-boss tier an animator state refresh.
    /// </summary>
    public IEnumerator AbsorbGem(Vector2 playerPosition, DungeonTier dungeonTier)
    {
        ElementalAmuletGem newGem = Instantiate(gem, playerPosition + playerGemOffset, Quaternion.identity, transform);

        newGem.SetElement(dungeonTier.element);
        newGem.SetCollectableVisible();
        newGem.AddForce(gemAbsorbPop.Next());

        // Waits until the gem is within gemAbsorbDistance of its slot; see
        // ElementalAmuletGem.MoveToPosition.
        yield return StartCoroutine(newGem.MoveToPosition(GetGemPosition(dungeonTier), gemAbsorbSpeed, gemAbsorbDistance));

        Destroy(newGem.gameObject);

        SpawnBurstParticles(dungeonTier.element);

        AudioSourceManager.Instance.PlaySound(sounds.absorbGem, transform.position);

        // The fireworks run alongside instead of being awaited, so the spin below starts at once.
        StartCoroutine(SpawnFireworks(fireworkSpawnCount.Next(), dungeonTier.element, amuletTransform.position));

        InstantiateCollectedGem(dungeonTier.element, dungeonTier.tier);

        // Saved only after the gem has landed and the fixed gem is placed, so the slot and the
        // saved status change together.
        MemoryCard.LoadedCharacter.SetDungeonTierStatus(dungeonTier, DungeonTierStatus.Complete);

        yield return StartCoroutine(animator.WaitForTrigger("Spin", (int)ElementalAmuletAnimationLayer.AmuletIdle, 0.1f, 2));

        if (dungeonTier.ShouldSpawnKey)
        {
            // Example: finishing a Nature tier whose ShouldSpawnKey is true spawns a Water key;
            // from Fire the next element is Void.
            InstantiateKey(dungeonTier.element.GetNextElement());
            yield return new WaitForSeconds(1.5f);
        }

        if (dungeonTier.ShouldOpenFinalBossDoor)
        {
            // The door's opening is not awaited; the fixed 1.5 second pause covers it instead.
            StartCoroutine(bossVortexDoor.SetOpen(true));
            yield return new WaitForSeconds(1.5f);
        }

        if (dungeonTier.FinalBoss)
        {
            // Refreshes the base animation from the Void tiers now saved, using non-instant
            // triggers.
            SetState(false);
        }
    }

    /// <summary>
    /// Spawns a key under Keys, wires its pickup to save that key, and marks the spawn with a burst
    /// and a sound. IgnoreStartVelocity is left false, so the key's own Start gives it a random
    /// push.
    /// </summary>
    private void InstantiateKey(Element element)
    {
        ElementalAmuletKey newKey = Instantiate(key, keysTransform);

        newKey.SetElement(element);
        newKey.OnCollected(OnCollectKey);

        SpawnBurstParticles(element);

        AudioSourceManager.Instance.PlaySound(sounds.spawnKey, transform.position);
    }

    private void OnCollectKey(ElementalAmuletCollectable key)
    {
        // Runs only after the collect coroutine has finished the player's pickup interaction.
        MemoryCard.LoadedCharacter.CollectDungeonKey(key.Element);
    }

    /// <summary>
    /// Builds gemTransforms from the hierarchy. The five standard elements use fixed corner or
    /// center children under Amulet/OpenCenter, while Void's slots sit on Base. Each of the six
    /// elements named here gets an entry, so lookups for them succeed as long as the child names
    /// exist.
    /// </summary>
    private void FindAllGemTransforms()
    {
        Transform baseTransform = transform.Find("Base");
        Transform centerPlane = transform.Find("Amulet").Find("OpenCenter");

        gemTransforms = new Dictionary<Element, Dictionary<Tier, Transform>>();

        FindGemTransforms(Element.Water, centerPlane, "TopLeft");
        FindGemTransforms(Element.Spirit, centerPlane, "TopRight");
        FindGemTransforms(Element.Fire, centerPlane, "BottomRight");
        FindGemTransforms(Element.Shadow, centerPlane, "OuterCenter");
        FindGemTransforms(Element.Nature, centerPlane, "BottomLeft");
        FindGemTransforms(Element.Void, baseTransform, "Gem");
    }

    /// <summary>
    /// Fills one element's tier-to-slot map; Void, the center element Shadow and the four corner
    /// elements each use a different child layout.
    /// </summary>
    private void FindGemTransforms(Element element, Transform parentTransform, string name)
    {
        if (element == Element.Void)
        {
            gemTransforms.Add(element, new Dictionary<Tier, Transform>());

            foreach(Tier tier in Enum.GetValues(typeof(Tier)))
            {
                // Void slots are children named name followed by tier.ToInt(), one for each Tier
                // value.
                gemTransforms[element].Add(tier, parentTransform.Find($"{name}{tier.ToInt()}"));
            }
        }
        else if (element == Element.Shadow)
        {
            Transform centerTransform = parentTransform.Find(name);

            // Shadow's first tier sits on OpenCenter's own Gem child; the other three sit on
            // OuterCenter's left, right and top gems.
            gemTransforms.Add(element, new Dictionary<Tier, Transform>()
            {
                { Tier.Tier1, parentTransform.Find("Gem") },
                { Tier.Tier2, centerTransform.Find("LeftGem") },
                { Tier.Tier3, centerTransform.Find("RightGem") },
                { Tier.Tier4, centerTransform.Find("TopGem") }
            });
        }
        else
        {
            Transform elementTransform = parentTransform.Find(name);

            // Side names mirror across the amulet. Water, which is in leftElements only, takes
            // Tier2 from Right and Tier3 from Left. Fire, which is in rightElements only, takes
            // Tier2 from Left and Tier3 from Right. Nature matches Water and Spirit matches Fire.
            string leftSideString = leftElements.Contains(element) ? "Right" : "Left";
            string rightSideString = rightElements.Contains(element) ? "Right" : "Left";

            gemTransforms.Add(element, new Dictionary<Tier, Transform>()
            {
                { Tier.Tier1, elementTransform.Find("Gem") },
                { Tier.Tier2, elementTransform.Find(leftSideString).Find("Gem") },
                { Tier.Tier3, elementTransform.Find(rightSideString).Find("Gem") },
                { Tier.Tier4, elementTransform.Find("Center").Find("Gem") },
            });
        }
    }

    /// <summary>
    /// Places a fixed gem in every slot whose tier is saved Complete. On a new game it fills every
    /// slot, and IntroSequence later clears them.
    /// </summary>
    private void InstantiateCollectedGems()
    {
        // Clearing first makes repeat calls replace the gems rather than duplicate them; it does
        // nothing before the list exists.
        ClearCollectedGems();

        collectedGems = new List<GameObject>();

        foreach (Element element in Enum.GetValues(typeof(Element)))
        {
            foreach (Tier tier in Enum.GetValues(typeof(Tier)))
            {
                if (MemoryCard.LoadedCharacter.newGame || MemoryCard.LoadedCharacter.GetDungeonTierStatus(element, tier) == DungeonTierStatus.Complete)
                {
                    InstantiateCollectedGem(element, tier);
                }
            }
        }
    }

    /// <summary>
    /// On a new game only, puts a Tier1 gem on each child of DislodgedGems whose name contains an
    /// element's name (case-sensitive). A name containing two element names gets two gems. These
    /// gems are not added to collectedGems, so ClearCollectedGems leaves them.
    /// </summary>
    private void InstantiateDislodgedGems()
    {
        if (MemoryCard.LoadedCharacter.newGame)
        {
            foreach (Transform dislodgedGem in transform.Find("DislodgedGems"))
            {
                foreach (Element element in Enum.GetValues(typeof(Element)))
                {
                    if (dislodgedGem.name.Contains(element.ToString()))
                    {
                        InstantiateGem(element, Tier.Tier1, dislodgedGem);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places a fixed gem in its gemTransforms slot, layers it with GetSortingOrder and tracks it
    /// for clearing.
    /// </summary>
    private void InstantiateCollectedGem(Element element, Tier tier)
    {
        ElementalAmuletGem gem = InstantiateGem(element, tier, gemTransforms[element][tier]);
        gem.SetSortingOrder(GetSortingOrder(element, tier));
        collectedGems.Add(gem.gameObject);
    }

    private ElementalAmuletGem InstantiateGem(Element element, Tier tier, Transform transform)
    {
        ElementalAmuletGem gem = Instantiate(this.gem, transform);
        gem.SetElement(element);
        // Set straight after Instantiate and before Unity calls Start, so the gem skips its random
        // start force and stays in its slot.
        gem.IgnoreStartVelocity = true;

        return gem;
    }

    /// <summary>
    /// Layers slot gems. Void gems and Shadow's Tier1 get 0, and other Shadow tiers get -4. For
    /// corner elements, Tier1 gets -2, Tier2 and Tier3 get -4 and Tier4 gets -6, so later tiers
    /// draw further back.
    /// </summary>
    private int GetSortingOrder(Element element, Tier tier)
    {
        if (element.IsFinalBoss())
        {
            return 0;
        }

        if (element == Element.Shadow)
        {
            if (tier == Tier.Tier1)
            {
                return 0;
            }
        }
        else
        {
            if (tier == Tier.Tier1)
            {
                return -2;
            }

            if (tier == Tier.Tier4)
            {
                return -6;
            }
        }

        return -4;
    }

    /// <summary>
    /// World position of the slot the dungeon tier's gem flies to.
    /// </summary>
    private Vector2 GetGemPosition(DungeonTier dungeonTier)
    {
        return gemTransforms[dungeonTier.element][dungeonTier.tier].position;
    }

    /// <summary>
    /// Chooses the Open trigger from saved Void progress. It starts from Open1, then each Void tier
    /// saved Complete overwrites it in the order Enum.GetValues gives: Tier1 gives Open2, Tier2
    /// gives Open3, and any other tier gives an empty name. With instant true each name gets the
    /// Instant prefix. An empty name sets no Open trigger, while BaseInstantOpen is set in every
    /// case.
    /// </summary>
    public void SetState(bool instant = false)
    {
        string instantAnimatorState = GetAnimatorStateString(1, instant);

        // Example: with only Tier1 Complete the result is Open2; with no Void tier Complete it
        // stays Open1.
        foreach (Tier tier in Enum.GetValues(typeof(Tier)))
        {
            if (MemoryCard.LoadedCharacter.GetDungeonTierStatus(Element.Void, tier) == DungeonTierStatus.Complete)
            {
                instantAnimatorState = GetAnimatorStateName(tier, instant);
            }
        }

        if (!string.IsNullOrEmpty(instantAnimatorState))
        {
            animator.SetTrigger(instantAnimatorState);
        }

        animator.SetTrigger($"BaseInstantOpen");
    }

    private string GetAnimatorStateName(Tier tier, bool instant)
    {
        switch (tier)
        {
            case Tier.Tier1: return GetAnimatorStateString(2, instant);
            case Tier.Tier2: return GetAnimatorStateString(3, instant);
        }

        return string.Empty;
    }

    /// <summary>
    /// Builds trigger names such as InstantOpen2 for (2, true) or Open1 for (1, false).
    /// </summary>
    private string GetAnimatorStateString(int openState, bool instant)
    {
        return $"{(instant ? "Instant" : string.Empty)}Open{openState}";
    }

    /// <summary>
    /// Crack effect for one element: a burst, the crack prefab and a break sound on the amulet,
    /// then the element's town door is opened instantly if the town has one.
    /// </summary>
    public void SpawnBaseCrackParticles(Element element)
    {
        SpawnBurstParticles(element);

        Instantiate(baseCrackParticles, transform);

        AudioSourceManager.Instance.PlaySound(sounds.baseBreak.GetAudioClip(), transform.position);

        DungeonPortalDoor dungeonPortalDoor = town.GetDungeonDoor(element);

        if (dungeonPortalDoor != null)
        {
            dungeonPortalDoor.SetOpenInstant(true, false, true);
        }
    }

    /// <summary>
    /// Full-break variant with the break prefab and sound, but no burst and no door change.
    /// </summary>
    public void SpawnBaseBreakParticles()
    {
        Instantiate(baseBreakParticles, transform);

        AudioSourceManager.Instance.PlaySound(sounds.baseBreak.GetAudioClip(), transform.position);
    }

    /// <summary>
    /// Closes and locks the doors one after another in reverse standard order, Fire first and
    /// Nature last. Each door gets a burst and three fireworks and closes at once. After 1.4
    /// seconds its locking starts without being awaited. Elements without a door are skipped with
    /// no pause.
    /// </summary>
    private IEnumerator CloseAndLockAllDungeonDoors()
    {
        List<DungeonPortalDoor> dungeonDoors = new List<DungeonPortalDoor>();

        // ToArray copies, so reversing leaves the shared standardElements in its order.
        Element[] reversedStandardElements = ElementExtensionMethods.standardElements.ToArray();

        Array.Reverse(reversedStandardElements);

        foreach (Element element in reversedStandardElements)
        {
            DungeonPortalDoor dungeonDoor = town.GetDungeonDoor(element);

            if (dungeonDoor != null)
            {
                SpawnBurstParticles(element);
                StartCoroutine(SpawnFireworks(3, element, dungeonDoor.transform.position));

                dungeonDoor.SetOpenInstant(false, false, false);

                yield return new WaitForSeconds(1.4f);

                StartCoroutine(dungeonDoor.SetLocked(true));
                dungeonDoors.Add(dungeonDoor);
            }
        }
    }

    /// <summary>
    /// Calls HideKey on the town door of each of the five standard elements.
    /// </summary>
    private void HideDungeonDoorKeys()
    {
        foreach (Element element in ElementExtensionMethods.standardElements)
        {
            town.GetDungeonDoor(element).HideKey();
        }
    }

    /// <summary>
    /// Destroys every tracked slot gem and empties the list, keeping the list for reuse; does
    /// nothing before the list exists.
    /// </summary>
    private void ClearCollectedGems()
    {
        if (collectedGems != null)
        {
            foreach (GameObject gemGameObject in collectedGems)
            {
                Destroy(gemGameObject);
            }

            collectedGems.Clear();
        }
    }

    public void FinalBossExitBase()
    {
        animator.SetTrigger("BossExitBaseDefeat");
    }

    /// <summary>
    /// Plays the boss returning into the base, with the defeat animation when finalTier is true and
    /// the revive one otherwise. On the final tier it then announces the win and spins and fires
    /// eight fireworks for each standard element, one element at a time. It then waits for two more
    /// notifications in turn.
    /// </summary>
    public IEnumerator FinalBossEnterBase(bool finalTier)
    {
        yield return StartCoroutine(animator.WaitForTrigger(finalTier ? "BossEnterBaseDefeat" : "BossEnterBaseRevive", (int)ElementalAmuletAnimationLayer.Boss, 0.1f, 2));

        if (finalTier)
        {
            Notification.Instance.Show("Balance is restored!");

            foreach (Element element in ElementExtensionMethods.standardElements)
            {
                animator.SetTrigger("Spin");

                yield return StartCoroutine(SpawnFireworks(8, element, amuletTransform.position));
            }

            yield return StartCoroutine(Notification.Instance.WaitForShow("Congratulations, you win!"));
            yield return StartCoroutine(Notification.Instance.WaitForShow("Thanks for playing!"));
        }
    }

    /// <summary>
    /// Spawns the element's burst prefab under the amulet.
    /// </summary>
    private void SpawnBurstParticles(Element element)
    {
        Instantiate(GetBurstParticles(element), amuletTransform);
    }

    /// <summary>
    /// First burstParticles entry for the element, or null when none matches.
    /// </summary>
    private GameObject GetBurstParticles(Element element)
    {
        foreach (ElementGameObject gameObject in burstParticles)
        {
            if (gameObject.element == element)
            {
                return gameObject.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Collects the direct children of Particles/Boss that carry a ParticleSystem; children without
    /// one are skipped.
    /// </summary>
    private ParticleSystem[] GetBossParticles()
    {
        List<ParticleSystem> systems = new List<ParticleSystem>();

        foreach (Transform childTransform in transform.Find("Particles").Find("Boss"))
        {
            ParticleSystem system = childTransform.GetComponent<ParticleSystem>();

            if (system != null)
            {
                systems.Add(system);
            }
        }

        return systems.ToArray();
    }

    /// <summary>
    /// Plays or stops every boss system, children included through the true argument, and fires a
    /// Void burst in both cases.
    /// </summary>
    private void EnableBossParticles(bool enabled = true)
    {
        SpawnBurstParticles(Element.Void);

        foreach (ParticleSystem system in bossParticleSystems)
        {
            if (enabled)
            {
                system.Play(true);
            }
            else
            {
                system.Stop(true);
            }
        }
    }

    /// <summary>
    /// Single-element overload that wraps the element in an array, so every firework uses that
    /// element.
    /// </summary>
    private IEnumerator SpawnFireworks(int count, Element element, Vector2 position)
    {
        yield return StartCoroutine(SpawnFireworks(count, new Element[] { element }, position));
    }

    /// <summary>
    /// Fires count fireworks at position, each of a random element from elements, waiting
    /// fireworkSpawnDelay after each one; a count of 0 spawns none and waits none.
    /// </summary>
    private IEnumerator SpawnFireworks(int count, Element[] elements, Vector2 position)
    {
        for (int n = 0; n < count; n++)
        {
            Element element = elements[UnityEngine.Random.Range(0, elements.Length)];

            SpawnFirework(element, position);

            yield return new WaitForSeconds(fireworkSpawnDelay.Next());
        }
    }

    /// <summary>
    /// A point 2.25 units left of the amulet and 0.5 above it. For example, an amulet at (10, 3)
    /// gives (7.75, 3.5). The Vector3 result drops its z when converted to Vector2.
    /// </summary>
    public Vector2 WispIdlePosition => amuletTransform.position - new Vector3(2.25f, -0.5f);

    /// <summary>
    /// Spawns a firework with the element's trail and burst particles; an element with no
    /// fireworkEffects entry spawns nothing.
    /// </summary>
    private void SpawnFirework(Element element, Vector2 position)
    {
        ElementFireworkEffect fireworkEffect = GetFireworkEffect(element);

        if (fireworkEffect != null)
        {
            FireworkParticleSystem newFirework = Instantiate(firework, position, Quaternion.identity, transform);

            newFirework.SetTrailParticles(fireworkEffect.trailParticles);
            newFirework.SetBurstParticles(fireworkEffect.burstParticles);
        }
    }

    /// <summary>
    /// First fireworkEffects entry for the element, or null.
    /// </summary>
    private ElementFireworkEffect GetFireworkEffect(Element element)
    {
        foreach (ElementFireworkEffect fireworkEffect in fireworkEffects)
        {
            if (fireworkEffect.element == element)
            {
                return fireworkEffect;
            }
        }

        return null;
    }

    /// <summary>
    /// Plays a clip at the amulet at the fixed soundVolume of 0.75.
    /// </summary>
    private void PlaySound(AudioClip audioClip)
    {
        AudioSourceManager.Instance.PlaySound(audioClip, transform.position, soundVolume);
    }
}
