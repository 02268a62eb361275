/*
 * Inventory window over a set of item slots. Inserting merges stackable items into matching stacks
 * up to Item.maxStackCount before it uses the first empty slot. Removing draws a requested count
 * across matching slots, and counting adds up matching stacks. Every slot change re-checks free
 * space and raises the window alert when no slot is empty.
 */
using UnityEngine;

public class Inventory : ItemSlotWindow {

    public InventorySlot inventorySlot;

    private void Start () {
        SetOpen(false);
        OnItemSlotChanged(ItemSlotChanged);
    }

    protected override ItemSlot<Item> ItemSlot {
        get {
            return inventorySlot;
        }
    }

    public bool TryInsertItem (Item item) {
        ItemSlot<Item> firstEmptySlot = null;
        foreach (ItemSlot<Item> itemSlot in itemSlots) {
            if (itemSlot.IsEmpty()) {
                // The first empty slot is remembered even when matching stacks come after it, and
                // any stackable leftover lands there.
                if (firstEmptySlot == null) {
                    firstEmptySlot = itemSlot;
                }
                if (!item.stackable) {
                    ItemCollection.Instance.AddItemCollectionNotification(item);
                    itemSlot.SetItem(item);
                    return true;
                }
            }
            else if (item.stackable && itemSlot.canStack && itemSlot.GetItem().CanStack(item)) {
                if (itemSlot.GetItem().stackCount + item.stackCount <= Item.maxStackCount) {
                    ItemCollection.Instance.AddItemCollectionNotification(item);
                    itemSlot.IncrementItemStackCount(item.stackCount);
                    return true;
                }
                else {
                    // Overflow fills this stack to the maximum and carries the rest on: a slot at
                    // the maximum minus 3, given an item of 5, takes 3 and leaves the item at 2.
                    int stackable = Item.maxStackCount - itemSlot.GetItem().stackCount;
                    ItemCollection.Instance.AddItemCollectionNotification(item, stackable);
                    itemSlot.IncrementItemStackCount(stackable);
                    item.stackCount -= stackable;
                }
            }
        }
        // A false result can still follow partial merges, with item.stackCount already lowered by
        // what was placed.
        if (item.stackable && firstEmptySlot != null) {
            ItemCollection.Instance.AddItemCollectionNotification(item);
            firstEmptySlot.SetItem(item);
            return true;
        }
        return false;
    }

    private bool TryRemoveItem (Item item) {
        // The remainder stays negative and is added to each matching stack. A stack that drops to
        // zero or below is cleared and its negative count is carried on. Removing 5 from stacks of
        // 3 and 4 takes the first to -2, clears it, and leaves the second at 2.
        int remainder = -item.stackCount;
        foreach (ItemSlot<Item> itemSlot in itemSlots) {
            if (!itemSlot.IsEmpty() && itemSlot.GetItem().CanStack(item, true)) {
                itemSlot.IncrementItemStackCount(remainder);
                if (itemSlot.GetItem().stackCount <= 0) {
                    remainder = itemSlot.GetItem().stackCount;
                    itemSlot.ClearItem();
                    if (remainder == 0) {
                        return true;
                    }
                }
                else {
                    return true;
                }
            }
        }
        return false;
    }

    public bool TryRemoveItems (Item[] items) {
        bool removedAll = true;
        foreach (Item item in items) {
            // Because &= does not short-circuit, every item's removal is still attempted after one
            // fails.
            removedAll &= TryRemoveItem(item);
        }
        return removedAll;
    }

    private int GetAvailableCapacity() {
        int availableCapacity = 0;
        foreach (ItemSlot<Item> itemSlot in itemSlots) {
            if (itemSlot.IsEmpty()) {
                ++availableCapacity;
            }
        }
        return availableCapacity;
    }

    public bool Contains (Item[] items) {
        bool contains = true;
        foreach (Item item in items) {
            contains &= Contains(item);
        }
        return contains;
    }

    private bool Contains(Item item) {
        // True only when the matching stacks together hold at least the item's own stackCount.
        return GetStackCount(item) >= item.stackCount; 
    }

    public int GetStackCount(Item item) {  
        int stackCount = 0;
        foreach (ItemSlot<Item> itemSlot in itemSlots) { 
            if (!itemSlot.IsEmpty() && itemSlot.GetItem().CanStack(item, true)) {
                stackCount += itemSlot.GetItem().stackCount;
            }
        }
        return stackCount;
    }

    private void ItemSlotChanged () {
        WindowAlert(GetAvailableCapacity() == 0); 
    }

}
