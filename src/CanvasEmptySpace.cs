/*
 * Catches pointer events on the canvas's empty area. A click or drop there drops the item the
 * cursor is holding, and a click with nothing held fires onClicked. It also tracks whether the
 * Attack button is held down over this area. Instance is the last one to run Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CanvasEmptySpace : MonoBehaviour
{
	public CanvasEmptySpaceClicked onClicked;

	private Cursor cursor;
	private EventTrigger eventTrigger;

	public static CanvasEmptySpace Instance { get; private set; }
	public bool PointerHeldDown { get; private set; }

	private void Awake()
	{
		Instance = this;
		cursor = FindObjectOfType<Cursor>();
		eventTrigger = GetComponent<EventTrigger>();

		eventTrigger.AddTrigger( EventTriggerType.PointerClick, OnPointerClick );
		eventTrigger.AddTrigger( EventTriggerType.PointerDown, OnPointerDown );
		eventTrigger.AddTrigger( EventTriggerType.PointerUp, OnPointerUp );
		eventTrigger.AddTrigger( EventTriggerType.Drop, OnDrop );
	}

	public void OnPointerClick()
	{
		// Short-circuits, so onClicked fires only when no item was dropped.
		if( !TryDropSelectedItem() && onClicked != null )
		{
			onClicked();
		}
	}

	public void OnPointerDown()
	{
		// Only the Attack button changes the held flag, and other pointer buttons leave it as it
		// is.
		if( Input.GetButtonDown( "Attack" ) )
		{
			PointerHeldDown = true;
		}
	}

	public void OnPointerUp()
	{
		if( Input.GetButtonUp( "Attack" ) )
		{
			PointerHeldDown = false;
		}
	}
	
	public void OnDrop()
	{
		TryDropSelectedItem();
	}

	private bool TryDropSelectedItem()
	{
		if( cursor != null && cursor.HasSelectedItem() )
		{
			cursor.DropSelectedItem();
			return true;
		}

		return false;
	}
}
