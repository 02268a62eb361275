/*
 * Adds an EventTrigger entry that runs a parameterless action for the given event type, discarding
 * the event data.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class EventTriggerExtensionMethods
{
	public static void AddTrigger( this EventTrigger eventTrigger, EventTriggerType type, System.Action action )
	{
		EventTrigger.Entry trigger = new EventTrigger.Entry();
		trigger.eventID = type;
		trigger.callback.AddListener( ( data ) => { action(); } );
		eventTrigger.triggers.Add( trigger );
	}
}
