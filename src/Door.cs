/*
 * Interaction flow shared by every door. StartInteract turns off the player's physics, then tries
 * to open a closed door through TryOpen. TryOpen first tries TryUnlock if the door is locked, and
 * TryUnlock asks the subclass's CanUnlock and Unlock. Only if the door ends up open does the
 * subclass's EnterInteract run and the entered handlers fire; otherwise the interaction is
 * stopped. Subclasses also supply the player animation layer and may prefix player animation
 * names.
 */
using System.Collections;

using UnityEngine;

public abstract class Door : Interactable
{
    public bool open;
    public bool locked;

    private DoorEnteredEventHandler onEnter;

    protected override IEnumerator StartInteract(Player player)
    {
        Debug.Log(string.Format("Start Interact: {0} ({1}) - {2}", open ? "Open" : "Closed", locked ? "Locked" : "Unlocked", this));

        // Physics stays off for the whole attempt, including the failed-lock path.
        player.SetRigidBody2DSimulated(false);
        if (!open)
        {
            yield return StartCoroutine(TryOpen(player));
        }

        // This is checked again rather than using else, because TryOpen may have just set open to
        // true.
        if (open)
        {
            interacting = true;
            yield return StartCoroutine(EnterInteract(player));
            OnEnter();
        }

        // The door is still closed only when the lock held, so the attempt ends here.
        if (!open)
        {
            interacting = false;
            yield return StartCoroutine(StopInteract(player));
        }
    }

    private IEnumerator TryOpen(Player player)
    {
        Debug.Log("Try open " + this);

        if (locked)
        {
            yield return StartCoroutine(TryUnlock(player));
        }

        // This is checked again because TryUnlock clears locked only when CanUnlock succeeds; a
        // door that is still locked skips the open animation and stays closed.
        if (!locked)
        {
            yield return StartCoroutine(WaitForAnimation("Open"));
            open = true;
        }
    }

    private IEnumerator TryUnlock(Player player)
    {
        Debug.Log("Try unlock " + this);

        if (CanUnlock())
        {
            yield return StartCoroutine(Unlock(player));
            locked = false;
        }
        else
        {
            // Play grab lock animation
            yield return StartCoroutine(WaitForPlayerAnimation(player, "GrabLock"));

            // Play jiggle animation
            StartCoroutine(WaitForPlayerAnimation(player, "JiggleLock"));
            // The player's jiggle is started without waiting, so the door's lock-layer jiggle
            // alone sets how long this step lasts.
            yield return StartCoroutine(WaitForAnimation("JiggleLock", DoorAnimationLayer.Lock));
        }
    }

    protected abstract bool CanUnlock();
    protected abstract IEnumerator Unlock(Player player);

    public void OnEnter(DoorEnteredEventHandler onEnter)
    {
        // Handlers add up; registering the same handler twice makes it fire twice on each entry.
        this.onEnter += onEnter;
    }

    private void OnEnter()
    {
        if (onEnter != null)
        {
            onEnter(this);
        }
    }

    public IEnumerator SetLocked(bool locked = true)
    {
        // The flag changes before the animation plays, so it already reads as set during the wait.
        this.locked = locked;
        yield return StartCoroutine(WaitForAnimation(locked ? "Lock" : "Unlock", DoorAnimationLayer.Lock));
    }

    public virtual IEnumerator SetOpen(bool open = true)
    {
        yield return StartCoroutine(WaitForAnimation(GetAnimationName(open)));
        // Unlike SetLocked, open changes only after the animation has finished.
        this.open = open;
    }

    protected virtual string GetCharacterAnimationName(string baseName)
    {
        return baseName;
    }

    protected IEnumerator WaitForAnimation(string animationName, DoorAnimationLayer animationLayer = DoorAnimationLayer.Base)
    {
        yield return StartCoroutine(animator.WaitForTrigger(animationName, (int)animationLayer));
    }

    protected IEnumerator WaitForPlayerAnimation(Player player, string animationName)
    {
        // The name goes through the subclass hook, so for example a portal door plays
        // "PortalDoorGrabLock" for "GrabLock".
        yield return StartCoroutine(player.WaitForAnimation(GetCharacterAnimationName(animationName), CharacterAnimationLayer));
    }

    protected abstract CharacterAnimationLayer CharacterAnimationLayer { get; }

    protected string GetAnimationName(bool open)
    {
        return open ? "Open" : "Close";
    }

    private void PlayAudioClip(AudioClip audioClip)
    {
        AudioSourceManager.Instance.PlaySound(audioClip, transform.position, 0.2f);
    }

    private void PlayRandomAudioClip(RandomAudioClipCollection randomAudioClipCollection)
    {
        PlayAudioClip(randomAudioClipCollection.GetAudioClip());
    }
}
