/*
 * A category tab that shows the category icon and passes its category to click handlers. It also
 * shows or hides its new-discovery badge whenever any item in the category changes state.
 */
using UnityEngine;

public class JournalCategoryButton : JournalButton
{
    public JournalCategory JournalCategory { get; private set; }
    
    private JournalCategoryButtonClickedEventHandler onClicked;

    protected override void Awake()
    {
        base.Awake();
        // Clicks that arrive before any handler is registered are ignored.
        button.onClick.AddListener(() =>
        {
            if (onClicked != null)
            {
                onClicked(JournalCategory);
            }
        });
    }

    public void OnClicked(JournalCategoryButtonClickedEventHandler eventHandler)
    {
        onClicked += eventHandler;
    }

    public void SetJournalCategory(JournalCategory journalCategory)
    {
        iconImage.sprite = journalCategory.icon;
        JournalCategory = journalCategory;
        if (journalCategory.items != null)
        {
            journalCategory.items.OnStateChanged(JournalCategoryItemStateChanged);
        }
    }

    private void JournalCategoryItemStateChanged(JournalCategoryItemState state)
    {
        if (JournalCategory != null && JournalCategory.items != null)
        {
            // HasNewDiscovery is recomputed by JournalCategoryItems before this handler runs, so
            // the badge reflects the change.
            SetNewAlertVisible(JournalCategory.items.HasNewDiscovery);
        }
    }
}
