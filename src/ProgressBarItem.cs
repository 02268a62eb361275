/*
 * Shows an item's icon with a current/total bar, and shows that item's tooltip through the shared
 * Cursor while the pointer is over it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ProgressBarItem : ProgressBarText, IPointerEnterHandler, IPointerExitHandler
{
    private Image itemIcon;
    private Item item;

    protected override void Awake()
    {
        base.Awake();
        itemIcon = transform.Find("ItemIcon").GetComponent<Image>();
    }

    public void SetItem(Item item)
    {
        this.item = item;
        itemIcon.sprite = item.sprite;
    }

    public void SetValues(int currentValue, int totalValue)
    {
        // Displayed counts above 999 are capped. For example, 1200 of 50 reads "999+/50", and the
        // fill is 24, which the base SetPercent clamps to full.
        SetText(string.Format("{0}/{1}", currentValue > 999 ? string.Format("{0}+", 999) : currentValue.ToString(), totalValue));
        SetPercent((float)currentValue / totalValue);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Cursor.Instance.ShowItemTooltip(true);
        // Leaving the bar only hides the tooltip. The hovered item stays set until the next hover
        // changes it.
        Cursor.Instance.SetHoveredItem(item);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Cursor.Instance.ShowItemTooltip(false);
    }
}
