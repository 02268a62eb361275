/*
 * Adds a lock state on top of the selectable slot. A LockOverlay child with a lock image and text
 * is shown while the slot is locked, and locking also clears the selection. SetLockVisible lets
 * subclasses toggle the lock icon separately from the overlay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class LockableSlot : SelectableSlot
{
    protected Transform lockedOverlay;

    // references
    private Image lockImage;
    private ShadowText lockText;

    protected bool locked;

    protected override void Awake()
    {
        base.Awake();

        // Runs after base Awake so the selection outline exists before SetLocked can deselect.
        // Needs a LockOverlay child that holds LockImage and LockText.
        lockedOverlay = transform.Find("LockOverlay");
        lockImage = lockedOverlay.Find("LockImage").GetComponent<Image>();
        lockText = lockedOverlay.Find("LockText").GetComponent<ShadowText>();
    }

    public virtual void SetLocked(bool locked = true)
    {
        this.locked = locked;

        // no more deselecting the current free spins
        if (locked)
            SetSelected(false);

        lockedOverlay.gameObject.SetActive(locked);
        SetLockVisible(locked);
    }

    public void SetLockText(string text)
    {
        lockText.SetText(text);
    }

    protected void SetLockVisible(bool visible = true, bool includeLockText = true)
    {
        lockImage.gameObject.SetActive(visible);

        // With includeLockText false, only the image changes and the text keeps its current state.
        if (includeLockText)
            lockText.gameObject.SetActive(visible);
    }

    public bool IsLocked => locked;
}
