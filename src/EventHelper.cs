/*
 * For each callback, builds an entry with its own TriggerEvent and appends it to the wrapped
 * trigger's list, so two callbacks for one event become two entries.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;

// Adds callbacks to an EventTrigger, one entry per call.
public class EventHelper
{
	EventTrigger trigger;

	public EventHelper(EventTrigger trigger)
	{
		this.trigger = trigger;
	}

	public void AddListener(EventTriggerType type, UnityAction<BaseEventData> callback)
	{
		EventTrigger.Entry entry = new EventTrigger.Entry();
		entry.eventID = type;
		entry.callback = new EventTrigger.TriggerEvent();
		entry.callback.AddListener(callback);
		trigger.triggers.Add(entry);
	}
}
