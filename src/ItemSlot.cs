/*
 * Base for slots that each hold one item of type T, moved through the shared cursor. Clicks and
 * drops both go through OnPointerClick. If the cursor holds an item the slot accepts, the slot
 * places it when empty, merges it into a stackable match, or swaps. If the cursor is empty, the
 * slot's item is picked up. Dragging picks up at BeginDrag, and at EndDrag an item still held goes
 * back into this slot if the slot is empty. canPick, canPlace and canStack gate each move, and
 * every content change raises itemChanged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class ItemSlot<T> : Slot where T : Item
{
    public bool canPick;
    public bool canPlace;
    public bool canStack;

    protected T item;

    protected ItemIcon itemIcon;

    private ItemSlotChangedEventHandler itemChanged;

    protected override void Awake()
    {
        base.Awake();

        itemIcon = transform.Find("ItemIcon").GetComponent<ItemIcon>();

        eventTrigger.AddTrigger(EventTriggerType.BeginDrag, OnBeginDrag);
        eventTrigger.AddTrigger(EventTriggerType.EndDrag, OnEndDrag);
        eventTrigger.AddTrigger(EventTriggerType.Drop, OnDrop);

        // Subscribes the virtual no-argument hook, so subclasses that override OnItemChanged()
        // hear every change.
        OnItemChanged(OnItemChanged);
    }

    protected virtual void PickItem()
    {
        if (canPick)
        {
            Debug.Log("Pick " + item);

            cursor.SetSelectedItem(item);
            ClearItem();
        }
    }

    protected virtual void PlaceItem()
    {
        if (canPlace)
        {
            Debug.Log("Place " + cursor.GetSelectedItem());

            Item selectedItem = cursor.GetSelectedItem();
            // Without stacking, only one unit is placed; a cursor stack of 5 leaves a copy of 1 in
            // the slot and 4 on the cursor.
            if (!canStack && cursor.GetSelectedItem().stackCount > 1)
            {
                selectedItem = selectedItem.ShallowCopy();
                selectedItem.stackCount = 1;
                cursor.IncrementSelectedItemStackCount(-1);
            }
            else
            {
                cursor.ClearSelectedItem();
            }
            SetItem((T)selectedItem);
        }
    }

    protected virtual void StackItem()
    {
        Item selectedItem = cursor.GetSelectedItem();
        if (canStack && item.CanStack(selectedItem))
        {
            // Moves as much as fits under Item.maxStackCount. With a cap of 10, slot 7 and cursor
            // 5, 3 units move and 2 stay. Had the cursor held 2, it would empty and be cleared.
            int transferAmount = Mathf.Min(Item.maxStackCount - item.stackCount, selectedItem.stackCount);
            IncrementItemStackCount(transferAmount);
            cursor.IncrementSelectedItemStackCount(-transferAmount);

            if (selectedItem.stackCount <= 0)
            {
                cursor.ClearSelectedItem();
            }
        }
    }

    protected virtual void SwapItem()
    {
        if (canPick && canPlace)
        {
            Debug.Log("Swap " + cursor.GetSelectedItem() + " with " + item);

            T oldItem = item;
            Item newItem = cursor.GetSelectedItem();

            if (newItem.stackCount > 1 && !canStack)
            {
                // In this branch the cursor keeps the rest of its stack, so the slot's old item
                // cannot go onto the cursor and is handed to the player instead.
                if (!item.CanStack(cursor.GetSelectedItem()))
                {
                    Item shallowCopy = newItem.ShallowCopy();
                    cursor.IncrementSelectedItemStackCount(-1);
                    shallowCopy.stackCount = 1;
                    SetItem((T)shallowCopy);
                    cursor.TryGiveItemToPlayer(oldItem);
                    Debug.Log("Drop " + oldItem);
                }
            }
            else
            {
                // Plain swap: the slot takes the cursor's item and the cursor takes the old one.
                SetItem((T)newItem);
                cursor.SetSelectedItem(oldItem);
            }
        }
    }

    public T GetItem()
    {
        return item;
    }

    public virtual void SetItem(T item)
    {
        this.item = item;

        // A null item is routed through ClearItem, which raises ItemChanged itself.
        if (item == null)
        {
            ClearItem();
            return;
        }

        itemIcon.SetItem(item);

        ItemChanged();
    }

    public virtual void ClearItem()
    {
        item = null;
        itemIcon.ClearItem();

        ItemChanged();
    }

    public bool IsEmpty()
    {
        return item == null;
    }

    public void IncrementItemStackCount(int amount = 1)
    {
        if (!IsEmpty() && item.stackable)
        {
            item.stackCount += amount;
            itemIcon.SetStackCount(item.stackCount);

            ItemChanged();
        }
    }

    private bool CanPlace(Item item)
    {
        // Rejects null and any item not of type T before asking the subclass hook.
        return item is T && CanPlaceItem((T)item);
    }

    protected virtual bool CanPlaceItem(T item)
    {
        return true;
    }

    protected override void OnPointerEnter()
    {
        if (item != null)
        {
            cursor.ShowItemTooltip(true);
            cursor.SetHoveredItem(item);
        }
    }

    protected override void OnPointerExit()
    {
        // Hides the tooltip unconditionally, including over empty slots.
        cursor.ShowItemTooltip(false);
        cursor.ClearEquipmentComparer();
    }

    protected override void OnPointerClick()
    {
        base.OnPointerClick();

        if (cursor.HasSelectedItem())
        {
            Item selectedItem = cursor.GetSelectedItem();
            if (CanPlace(selectedItem))
            {
                if (IsEmpty())
                {
                    PlaceItem();
                }
                else if (canStack && item.CanStack(selectedItem))
                {
                    StackItem();
                }
                else
                {
                    SwapItem();
                }
            }
        }
        else if (!IsEmpty())
        {
            PickItem();
        }
    }

    private void OnBeginDrag()
    {
        if (!IsEmpty())
        {
            if (!cursor.HasSelectedItem())
            {
                PickItem();
            }
            else if (CanPlace(cursor.GetSelectedItem()))
            {
                SwapItem();
            }
        }
    }

    private void OnEndDrag()
    {
        if (IsEmpty() && cursor.HasSelectedItem() && CanPlace(cursor.GetSelectedItem()))
        {
            PlaceItem();
        }
    }

    private void OnDrop()
    {
        // Dropping onto a slot behaves exactly like clicking it with the dragged item on the
        // cursor.
        OnPointerClick();
    }

    public void OnItemChanged(ItemSlotChangedEventHandler itemChanged)
    {
        this.itemChanged += itemChanged;
    }

    protected virtual void OnItemChanged() { }

    protected void ItemChanged()
    {
        if (itemChanged != null)
        {
            itemChanged();
        }
    }
}
