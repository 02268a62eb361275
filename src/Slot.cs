/*
 * Base for clickable UI slots. Awake finds the scene's Cursor and registers pointer enter, exit
 * and click on the object's EventTrigger, and clicks are passed to subscribed handlers when
 * CanClick allows them.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class Slot : MonoBehaviour
{
    protected Cursor cursor;
    protected EventTrigger eventTrigger;

    private SlotClickedEventHandler onClicked;

    // virtual methods

    protected abstract void OnPointerEnter();

    protected abstract void OnPointerExit();

    // lifecycle methods

    protected virtual void Awake()
    {
        cursor = FindObjectOfType<Cursor>();

        eventTrigger = GetComponent<EventTrigger>();
        eventTrigger.AddTrigger(EventTriggerType.PointerEnter, OnPointerEnter);
        eventTrigger.AddTrigger(EventTriggerType.PointerExit, OnPointerExit);
        eventTrigger.AddTrigger(EventTriggerType.PointerClick, OnPointerClick);
    }

    // event subscribers

    public void OnClicked(SlotClickedEventHandler onClicked)
    {
        // Handlers accumulate with +=, so subscribing the same handler twice makes it run twice
        // per click.
        this.onClicked += onClicked;
    }

    // slot events

    protected virtual void OnPointerClick()
    {
        // Subclasses override CanClick to block clicks; the base version always allows them.
        if (CanClick())
        {
            if (onClicked != null)
                onClicked(this);
        }
    }

    protected virtual bool CanClick() { return true; }
}
