/*
 * Polls the raw horizontal axis, the vertical axis and the configured action buttons each time
 * Update is called. Each non-zero reading goes through its own InputIntervalEvent, so every
 * channel is throttled independently before it reaches the public callbacks. The wrappers built in
 * the constructor read the delegate fields at fire time, so callers can replace OnLeftRightPressed
 * and the others after construction.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
public class InputIntervalManager
{
	public string[] actionPressedButtons = new string[] { "Fire" };

	public Action OnActionPressed = () => { };
	public Action<float> OnUpDownPressed = (float d) => { };
	public Action<float> OnLeftRightPressed = (float d) => { };


	InputIntervalEvent<float> UpDownEvent;
	InputIntervalEvent<float> LeftRightEvent;
	InputIntervalEvent<bool> ActionPressedEvent;

	public InputIntervalManager()
	{
		UpDownEvent = new InputIntervalEvent<float>((float v) =>
		{
			OnUpDownPressed(v);
		});

		LeftRightEvent = new InputIntervalEvent<float>((float v) =>
		{
			OnLeftRightPressed(v);
		});

		ActionPressedEvent = new InputIntervalEvent<bool>((bool v) =>
		{
			OnActionPressed();
		});
	}

	public void Update()
	{

		float valX = InBetweenInputModule.GetAxesRaw(InBetweenInputModule.hAxes);
		float valY = InBetweenInputModule.GetAxesRaw(InBetweenInputModule.vAxes);

		// Unscaled time keeps the throttle independent of Time.timeScale.
		float time = Time.unscaledTime;
		bool buttonPressed = InBetweenInputModule.GetButtonsDown(actionPressedButtons);
		if (valX != 0)
		{
			LeftRightEvent.Update(time, valX);
		}
		if (valY != 0)
		{
			UpDownEvent.Update(time, valY);
		}
		if (buttonPressed)
		{
			ActionPressedEvent.Update(time, buttonPressed);
		}

	}
}
