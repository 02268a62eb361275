/*
 * A door whose look and key depend on an element chosen by SetElement. SetElement picks the
 * matching parameters entry and builds the key sprite, element symbol and portal particles; later
 * steps read that entry. Unlocking needs the element's key on the loaded character. It plays the
 * key animations and particle bursts, records the door as open on the character and starts the
 * portal particles. Entering warps the player and opens the tier selector for the element.
 */
using System.Collections;

using UnityEngine;

public class DungeonPortalDoor : Door
{
    /// <summary>
    /// SetElement uses the first entry whose element matches.
    /// </summary>
    public DungeonPortalDoorParameters[] elementParameters;

    public RandomAudioClipCollection enterSounds;

    public Element Element
    {
        get; private set;
    }

    /// <summary>
    /// This is assigned by SetElement; Unlock, EnterInteract, ExitInteract and
    /// EnablePortalParticles(true) all read it.
    /// </summary>
    private DungeonPortalDoorParameters parameters;

    private ParticleSystem portalParticles;
    private ParticleSystem activeParticles;
    
    protected override void Awake()
    {
        base.Awake();

        // Looks up the child named "ActiveParticles" once, on Awake.
        activeParticles = transform.Find("ActiveParticles").GetComponent<ParticleSystem>();
    }

    protected override CharacterAnimationLayer CharacterAnimationLayer
    {
        get { return CharacterAnimationLayer.DungeonPortalDoor; }
    }

    protected override string GetCharacterAnimationName(string baseName)
    {
        // Example: "GrabLock" becomes "PortalDoorGrabLock".
        return string.Format("PortalDoor{0}", baseName);
    }

    protected override bool CanUnlock()
    {
        // The key is checked for this door's element only.
        return MemoryCard.LoadedCharacter.HasDungeonKey(Element);
    }

    protected override IEnumerator Unlock(Player player)
    {
        // Set held key
        player.SetHeldObject(parameters.keySprite);

        // Play grab lock animation
        yield return StartCoroutine(WaitForPlayerAnimation(player, "GrabLock"));

        // Play insert key animation
        yield return StartCoroutine(WaitForPlayerAnimation(player, "InsertKey"));

        // Spawn particles
        EnableActiveParticles(true);
        // The first burst goes with the insert; the player's watch animation runs without waiting,
        // while the door's Unlock animation on the lock layer sets the pace.
        Instantiate(parameters.insertKeyParticles, transform);
        StartCoroutine(WaitForPlayerAnimation(player, "WatchOpen"));
        yield return StartCoroutine(WaitForAnimation("Unlock", DoorAnimationLayer.Lock));

        // Spawn particles
        Instantiate(parameters.insertKeyParticles, transform);

        // Marks the door open on the loaded character; Door.TryUnlock then clears locked, and
        // TryOpen plays the Open animation.
        MemoryCard.LoadedCharacter.SetDungeonDoorOpen(Element);

        EnablePortalParticles(true);
    }

    protected override IEnumerator EnterInteract(Player player)
    {
        // Spawn particles
        Instantiate(parameters.enterParticles, transform);

        AudioSourceManager.Instance.PlaySound(enterSounds.GetAudioClip(), transform.position, 0.2f);

        // Play player animation
        yield return StartCoroutine(player.WaitForAnimation("Warp", CharacterAnimationLayer.DungeonVortexDoor));

        DungeonTierSelector.Instance.Open(Element);
        // Polls once per frame until the selector closes.
        while (DungeonTierSelector.Instance.IsOpen())
        {
            yield return null;
        }

        // The selector closed without a dungeon load, so wait the selector's delay and end the
        // interaction.
        if (!DungeonTierSelector.Instance.LoadingDungeon)
        {
            yield return new WaitForSeconds(DungeonTierSelector.waitTime);
            yield return StartCoroutine(StopInteract(player));
        }
    }

    protected override IEnumerator ExitInteract(Player player)
    {
        // Spawn particles
        Instantiate(parameters.enterParticles, transform);

        AudioSourceManager.Instance.PlaySound(enterSounds.GetAudioClip(), transform.position, 0.2f);

        // Play player animation
        yield return StartCoroutine(player.WaitForAnimation("Spawn", CharacterAnimationLayer.DungeonVortexDoor));
    }

    public void SetElement(Element element)
    {
        Element = element;
        // GetParameters returns null when no entry matches the element.
        parameters = GetParameters(element);

        SetKeySprite(parameters.keySprite);
        SetElementSymbol(parameters.elementSymbol);
        // The portal particles are created stopped and start only when the door opens.
        SetPortalParticles(parameters.portalParticles);
    }

    private DungeonPortalDoorParameters GetParameters(Element element)
    {
        foreach (DungeonPortalDoorParameters parameters in elementParameters)
        {
            if (parameters.element == element)
            {
                return parameters;
            }
        }
        return null;
    }

    private void SetKeySprite(Sprite sprite)
    {
        transform.Find("Frame").Find("RightPanel").Find("Lock").Find("Key").GetComponent<SpriteRenderer>().sprite = sprite;
    }

    private void SetElementSymbol(GameObject elementSymbol)
    {
        Transform parent = transform.Find("Frame").Find("ElementSymbol");
        Instantiate(elementSymbol, parent);
    }

    private void SetPortalParticles(ParticleSystem particleSystem)
    {
        Transform parent = transform.Find("Frame").Find("Particles");
        portalParticles = Instantiate(particleSystem, parent);
        EnablePortalParticles(false);
    }

    private void EnablePortalParticles(bool enable = true)
    {
        if (enable)
        {
            // Each enable also spawns a new copy of the open burst prefab under the door, besides
            // resuming the portal particles.
            Instantiate(parameters.openParticles, transform);
            portalParticles.Play();
        }
        else
        {
            portalParticles.Stop();
        }
    }

    public void EnableActiveParticles(bool enable = true)
    {
        if (enable)
        {
            activeParticles.Play();
        }
        else
        {
            activeParticles.Stop();
        }
    }

    public void SetOpenInstant(bool open = true, bool instant = true, bool visualOnly = false)
    {
        // The trigger name is built from both flags: open and instant give "InstantOpen", closed
        // and not instant give "Close".
        animator.SetTrigger(string.Format("{0}{1}", instant ? "Instant" : string.Empty, GetAnimationName(open)));
        EnablePortalParticles(open);
        // With visualOnly set, only the animation and particles change, and the open flag that
        // StartInteract checks keeps its value.
        if (!visualOnly)
        {
            this.open = open;
        }
    }

    public void HideKey()
    {
        animator.SetTrigger("HideKey");
    }
}
