/*
 * A per-category item collection. It subscribes to every item's state and tracks whether any item
 * is a new discovery and how many are undiscovered. It passes each item change on to its own
 * subscribers and converts item state to and from save data. Subclasses supply the item array
 * through GetItems.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public abstract class JournalCategoryItems : MonoBehaviour
{
    public bool HasNewDiscovery { get; private set; }

    private int undiscoveredItems;

    private JournalCategoryItemStateChangedEventHandler onStateChanged;
    
    public void Initialize()
    {
        var items = GetItems();
        foreach (var item in items)
        {
            item.OnStateChanged(StateChanged);
            item.InitializeSaveData();
        }
        HasNewDiscovery = GetHasNewDiscovery(items);
        // undiscoveredItems only lets TriggerJournalEvent skip the search; it is recounted after
        // loading and after each discovery.
        undiscoveredItems = GetUndiscoveredItemCount(items);
    }

    public JournalCategoryItemData[] GetItemData()
    {
        var items = GetItems();
        var data = new JournalCategoryItemData[items.Length];
        for (int i = 0; i < items.Length; ++i)
        {
            data[i] = items[i].SaveData;
        }
        return data;
    }

    public void SetItemData(JournalCategoryItemData[] itemData)
    {
        var items = GetItems();
        foreach (var data in itemData)
        {
            foreach (var item in items)
            {
                // Every item that matches a saved entry takes that entry; items with no matching
                // entry keep their current data.
                if (item.IsMatch(data))
                {
                    item.SaveData = data;
                }
            }
        }
        undiscoveredItems = GetUndiscoveredItemCount(items);
        // Swapping SaveData bypasses the State setter and fires no per-item callbacks, so
        // subscribers are notified once here with the default Undiscovered argument.
        StateChanged();
    }

    public void TriggerJournalEvent(UnityEngine.Object payload)
    {
        if (undiscoveredItems > 0)
        {
            var items = GetItems();
            foreach (var item in items)
            {
                if (item.State == JournalCategoryItemState.Undiscovered && item.IsMatch(payload))
                {
                    item.State = JournalCategoryItemState.NewDiscovery;
                    undiscoveredItems = GetUndiscoveredItemCount(items);
                    JournalAlerts.Instance.AddAlert(item);
                    // At most one item is discovered per event, the first match in array order.
                    break;
                }
            }
        }
    }

    public void OnStateChanged(JournalCategoryItemStateChangedEventHandler eventHandler)
    {
        onStateChanged += eventHandler;
    }

    public abstract JournalCategoryItem[] GetItems();
    
    /// <summary>
    /// Also serves as the per-item handler, so HasNewDiscovery is recomputed before subscribers
    /// hear of the change.
    /// </summary>
    private void StateChanged(JournalCategoryItemState state = JournalCategoryItemState.Undiscovered)
    {
        HasNewDiscovery = GetHasNewDiscovery(GetItems());
        if (onStateChanged != null)
        {
            onStateChanged(state);
        }
    }
    
    private int GetUndiscoveredItemCount(JournalCategoryItem[] items)
    {
        return items.Where(item => item.State == JournalCategoryItemState.Undiscovered).Count();
    }

    private bool GetHasNewDiscovery(JournalCategoryItem[] items)
    {
        return items.Any(item => item.State == JournalCategoryItemState.NewDiscovery);
    }
}
