/*
 * Extends an item slot with a second, display-only background item whose icon appears only while
 * the real slot is empty. SetItem and ClearItem switch that icon on and off, SetBackgroundItem and
 * ClearBackgroundItem change what it shows, and hovering an empty slot shows the background item's
 * tooltip instead.
 */
using UnityEngine;

public abstract class BackgroundItemSlot<T>: ItemSlot<T> where T: Item {

    protected T backgroundItem;
    protected ItemIcon backgroundItemIcon;

    protected override void Awake () {
        base.Awake();
        backgroundItemIcon = transform.Find("BackgroundItemIcon").GetComponent<ItemIcon>();
    }

    public override void SetItem (T item) {
        base.SetItem(item);
        // The background icon is visible exactly when the assigned item is null, so any real item
        // hides it.
        backgroundItemIcon.gameObject.SetActive(item == null);
        ItemChanged();
    }

    public virtual void SetBackgroundItem (T backgroundItem) {
        this.backgroundItem = backgroundItem;
        if (backgroundItem == null) {
            // A null background also clears the real item, and the old background's icon.
            ClearItem();
            backgroundItemIcon.ClearItem();
        }
        else {
            backgroundItemIcon.SetItem(backgroundItem);
        }
        ItemChanged();
    }

    public override void ClearItem () {
        base.ClearItem();
        backgroundItemIcon.gameObject.SetActive(true);
    }

    public virtual void ClearBackgroundItem () {
        backgroundItem = null;
        backgroundItemIcon.ClearItem();
    }

    public virtual T GetBackgroundItem () {
        return backgroundItem;
    }

    public bool BackgroundItemIsEmpty () {
        return backgroundItem == null;
    }

    /// <summary>
    /// A real item takes the normal tooltip path; only an empty slot falls back to the background
    /// item, and nothing happens when both are null.
    /// </summary>
    protected override void OnPointerEnter () {
        if (item != null) {
            base.OnPointerEnter();
        }
        else if (backgroundItem != null) {
            cursor.ShowItemTooltip(true);
            cursor.SetHoveredItem(backgroundItem);
        }
    }

}
