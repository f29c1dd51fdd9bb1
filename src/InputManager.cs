using System.Collections.Generic;
using UnityEngine;

// The game's input: Unity's Input axes and buttons, or the on-screen joysticks while they are in use
// (left TouchJoystick: LeftRight/UpDown, right SwipeJoystick: GravityLeftRight/GravityUpDown).
public static class InputManager
{
	class AxisState
	{
		public int frame = -1;
		public float previous;
		public float current;
	}

	static TouchJoystick moveStick;
	static SwipeJoystick gravityStick;
	static Dictionary<string, AxisState> axisStates = new Dictionary<string, AxisState>();

	public static float GetAxis(string name)
	{
		float value;
		return GetStick(name, out value) ? value : Input.GetAxis(name);
	}

	public static float GetAxisRaw(string name)
	{
		float value;
		return GetStick(name, out value) ? value : Input.GetAxisRaw(name);
	}

	// For an axis this is true on the frame it leaves zero, so a held direction counts once.
	public static bool GetButtonDown(string name)
	{
		AxisState state;
		if (!axisStates.TryGetValue(name, out state))
			axisStates[name] = state = new AxisState();

		if (state.frame != Time.frameCount)
		{
			state.frame = Time.frameCount;
			state.previous = state.current;
			state.current = GetAxisRaw(name);
		}
		return Input.GetButtonDown(name) || (state.previous == 0f && state.current != 0f);
	}

	// A joystick counts only while it gives a value, so the keys and pads keep working beside it.
	static bool GetStick(string name, out float value)
	{
		value = 0f;
		ScreenJoystick stick = null;
		if (name == "LeftRight" || name == "UpDown")
		{
			if (moveStick == null)
				moveStick = Object.FindObjectOfType<TouchJoystick>();
			stick = moveStick;
		}
		else if (name == "GravityLeftRight" || name == "GravityUpDown")
		{
			if (gravityStick == null)
				gravityStick = Object.FindObjectOfType<SwipeJoystick>();
			stick = gravityStick;
		}
		if (stick == null)
			return false;

		value = name.EndsWith("LeftRight") ? stick.output.x : stick.output.y;
		return value != 0f;
	}
}
