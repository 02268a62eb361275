/*
 * Extends Slot with an icon image and a selection outline child, and starts every slot deselected
 * in Awake; SetSelected only shows or hides the outline.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class SelectableSlot : Slot
{
    protected Image icon;
    private Transform selectionOutline;

    private bool selected;

    protected override void Awake()
    {
        base.Awake();

        icon = transform.Find("IconImage").GetComponent<Image>();
        selectionOutline = transform.Find("SelectionOutline");

        SetSelected(false);
    }

    public void SetSelected(bool selected = true)
    {
        this.selected = selected;

        selectionOutline.gameObject.SetActive(selected);
    }
}
