/*
 * An item button in the journal's paged grid. It shows the item icon, darkens and overlays
 * undiscovered items, and badges new discoveries. On a click it reports its item, then marks a new
 * discovery as Discovered.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalCategoryItemButton : JournalButton
{
    public JournalCategoryItem JournalCategoryItem { get; private set; }

    private Transform unknownOverlay;
    private JournalCategoryItemButtonClickedEventHandler onClicked;

    protected override void Awake()
    {
        base.Awake();
        unknownOverlay = transform.Find("UnknownOverlay");
        button.onClick.AddListener(ButtonClicked);
    }

    private void ButtonClicked()
    {
        if (onClicked != null)
        {
            // The click handler runs first, so the detail panel is already shown when the state
            // changes. That change reaches Journal, which rebuilds the page and destroys this
            // button.
            onClicked(JournalCategoryItem);
            if (JournalCategoryItem.State == JournalCategoryItemState.NewDiscovery)
            {
                SetNewAlertVisible(false);
                JournalCategoryItem.State = JournalCategoryItemState.Discovered;

            }
        }
    }

    public void OnClicked(JournalCategoryItemButtonClickedEventHandler eventHandler)
    {
        onClicked += eventHandler;
    }

    public void SetUnknownOverlayVisible(bool visible = true)
    {
        // Undiscovered icons are tinted black as a silhouette; white leaves the sprite's own
        // colours.
        iconImage.color = visible ? Color.black : Color.white;
        unknownOverlay.gameObject.SetActive(visible);
    }

    public void SetJournalCategoryItem(JournalCategoryItem journalCategoryItem)
    {
        JournalCategoryItem = journalCategoryItem;
        iconImage.sprite = journalCategoryItem.icon;
        SetUnknownOverlayVisible(journalCategoryItem.State == JournalCategoryItemState.Undiscovered);
        SetNewAlertVisible(journalCategoryItem.State == JournalCategoryItemState.NewDiscovery);
    }
}
