/*
 * Shows one child panel of this object at a time, chosen by the static activeState index, whose
 * values follow the States order. Menu input is handled only while GoToMenu reports menu mode.
 * Static fields let other code switch panels through activeState or freeze the menu through
 * stalled. Each Update either hides everything, when stalled or outside menu mode, or it restores
 * the panel, handles the first input and back presses, and then lets CheckActiveState swap panels
 * if the index changed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

public class UIMenu : MonoBehaviour

{
	public enum States
	{
		Main,
		LevelSelection,
		Options,
		NewGame
	}

	public MenuAudio menuAudio;

	public static int activeState;
	public EventSystem eventsystemReference;
	public static EventSystem eventsystem;
	public static bool inactive = false;
	[HideInInspector]
	public bool back = false;
	/// <summary>
	/// This is the index last actually shown; -1 forces the first CheckActiveState to activate a
	/// panel.
	/// </summary>
	private int _activeState = -1;
	public static bool stalled = false;

	public void GoBack()
	{
		back = true;
	}

	void Awake()
	{
		if (eventsystemReference == null)
		{
			if (EventSystemInstance.instance == null)
			{
				EventSystemInstance.Create();
			}
			eventsystemReference = EventSystemInstance.instance;
		}
		eventsystem = eventsystemReference;

		if (menuAudio == null)
		{
			menuAudio = transform.GetComponent<MenuAudio>();
		}

	}

	public void SetState(int index)
	{
		activeState = index;
	}

	private void CheckActiveState()
	{
		if (_activeState != activeState)
		{
			_activeState = activeState;
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}
			// activeState is used directly as a child index, so it must stay below childCount.
			transform.GetChild(activeState).gameObject.SetActive(true);
		}
	}

	private void DeactivateAll()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
		activeState = (int)States.Main;
		_activeState = (int)States.Main;
		inactive = true;
	}

	/// <summary>
	/// Because this is static and never set back to true here, the first-input handling runs only
	/// once for all instances.
	/// </summary>
	static bool listenFirstTimePressedAction = true;

	private void Update()
	{

		if (stalled)
		{
			if (!inactive)
			{
				DeactivateAll();
			}

			return;
		}

		if (GoToMenu.IsInMenuMode())
		{
			if (inactive)
			{
				// Re-shows the panel that was hidden while inactive. Both hiding paths reset
				// activeState to Main, so this is normally the main panel.
				transform.GetChild(activeState).gameObject.SetActive(true);
				inactive = false;
			}

			if (listenFirstTimePressedAction)
			{
				//only play when on MAIN menu!
				if (activeState == (int)States.Main)
				{

					// Vertical movement ends the first-input check without doing anything else. A
					// submit press instead clicks the first MenuManagerItem's button and plays the
					// submit sound.
					if (InBetweenInputModule.GetAxesRaw(InBetweenInputModule.vAxes) != 0f)
					{
						listenFirstTimePressedAction = false;
					}
					else if (InBetweenInputModule.GetButtonsDown(InBetweenInputModule.sButtons))
					{
						listenFirstTimePressedAction = false;

						//special action. USER INPUT must exist before sound can be played.
						var items = transform.GetChild(activeState).GetComponentsInChildren<MenuManagerItem>();
						if (items.Length > 0)
						{
							var button = items[0].transform.GetComponentInChildren<UnityEngine.UI.Button>();
							if (button == null)
							{
								button = items[0].transform.GetComponent<UnityEngine.UI.Button>();
							}

							if (button != null)
							{
								menuAudio.PlaySubmit();
								button.onClick.Invoke();
							}
						}
					}
				}
				else
				{
					listenFirstTimePressedAction = false;
				}
			}

			//special case, only in main
			if (activeState == (int)States.Main && InBetweenInputModule.GetButtonsDown(InBetweenInputModule.hAxes) && InBetweenInputModule.GetAxesRaw(InBetweenInputModule.hAxes) < 0)
			{
				GoToMenu.Reactivate(true);
			}

			// Back from a sub-panel returns to Main, while back on Main hands control to
			// GoToMenu.Reactivate.
			if (InputManager.GetButtonDown("Menu") || back)
			{
				back = false;
				if (!MenuActivator.inClosingState)
				{
					menuAudio.PlayBack();
				}
				if (activeState > (int)States.Main)
				{
					activeState = (int)States.Main;
				}
				else
				{
					GoToMenu.Reactivate(true);
				}
			}
			CheckActiveState();
		}
		else
		{
			// This is the same reset as DeactivateAll. The inactive flag makes it run once instead
			// of every frame.
			if (!inactive)
			{
				for (int i = 0; i < transform.childCount; i++)
				{
					transform.GetChild(i).gameObject.SetActive(false);
				}
				activeState = (int)States.Main;
				_activeState = (int)States.Main;
				inactive = true;
			}
		}
	}
}
