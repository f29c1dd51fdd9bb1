using UnityEngine;

namespace UnityEngine.EventSystems
{
	// The game's input module: a NoPointerInputModule driven by the InputManager, plus the axis and
	// button names the menus read together.
	public class InBetweenInputModule : NoPointerInputModule
	{
		public static float actionsPerSecond = 10f;
		public static string[] hAxes = { "LeftRight", "GravityLeftRight" };
		public static string[] vAxes = { "UpDown", "GravityUpDown" };
		public static string[] sButtons = { "Submit" };

		// The module takes over on the first input only: that press is the menu's own first action
		// (UIMenu), so the module doesn't send it a second time.
		bool inputSeen;

		protected override void Awake()
		{
			base.Awake();
			driver = Driver.InputManager;
			allowActivationOnMobileDevice = true;
			horizontalAxis = hAxes[0];
			verticalAxis = vAxes[0];
			submitButton = sButtons[0];
			inputActionsPerSecond = actionsPerSecond;
		}

		public override void UpdateModule()
		{
			if (!inputSeen)
				inputSeen = base.ShouldActivateModule();
		}

		public override bool IsModuleSupported()
		{
			return inputSeen && base.IsModuleSupported();
		}

		// The first axis that is off zero, e.g. the gravity stick when the move stick rests.
		public static float GetAxesRaw(string[] axes)
		{
			foreach (string axis in axes)
			{
				float value = global::InputManager.GetAxisRaw(axis);
				if (value != 0f)
					return value;
			}
			return 0f;
		}

		// Every name is asked, so each one's axis state keeps up frame by frame.
		public static bool GetButtonsDown(string[] buttons)
		{
			bool down = false;
			foreach (string button in buttons)
				down |= global::InputManager.GetButtonDown(button);
			return down;
		}
	}
}
