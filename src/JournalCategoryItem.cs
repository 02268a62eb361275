/*
 * One journal entry whose state lives in its SaveData, so saving and loading work by swapping that
 * data object. The State setter notifies subscribers only when the value actually changes.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class JournalCategoryItem
{
    public Sprite icon;

    private JournalCategoryItemStateChangedEventHandler onStateChanged;

    public abstract void InitializeSaveData();
    
    public abstract JournalCategoryItemData SaveData { get; set; }

    public abstract bool IsMatch(UnityEngine.Object payload);

    public abstract bool IsMatch(JournalCategoryItemData journalCategoryItemData);
    
    public JournalCategoryItemState State {
        get
        {
            return SaveData.state;
        }
        set
        {
            // Assigning the current state again fires no callbacks.
            if (SaveData.state != value)
            {
                SaveData.state = value;
                if (onStateChanged != null)
                {
                    onStateChanged(value);
                }
            }
        }
    }

    public void OnStateChanged(JournalCategoryItemStateChangedEventHandler eventHandler)
    {
        onStateChanged += eventHandler;
    }

    public bool TryDiscover()
    {
        // Only Undiscovered items move to NewDiscovery and raise an alert; any other state returns
        // false and changes nothing.
        if (State == JournalCategoryItemState.Undiscovered)
        {
            State = JournalCategoryItemState.NewDiscovery;
            JournalAlerts.Instance.AddAlert(this);
            return true;
        }
        return false;
    }
}
