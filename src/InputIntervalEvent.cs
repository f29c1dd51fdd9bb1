/*
 * Throttles a repeating input: Update fires OnEvent only when the given time is past the stored
 * deadline, then pushes that deadline one action interval ahead.
 */
using System;
using UnityEngine.EventSystems;

public class InputIntervalEvent<T>
{
	bool allow = false;
	float nextAction = 0;

	public InputIntervalEvent(Action<T> OnEvent)
	{
		this.OnEvent = OnEvent;
	}

	public Action<T> OnEvent = (T t) => { };

	public void Update(float time, T value)
	{
		allow = time > nextAction;
		if (allow)
		{
			OnEvent(value);
			nextAction = time + 1f / InBetweenInputModule.actionsPerSecond;
		}
	}
}
