using UnityEngine;
using UnityEngine.SceneManagement;

// Opens and closes the menu. While it is open over a level, the level's time stands still.
public static class MenuActivator
{
	// Set by the on-screen menu button; the runner opens the menu and clears it.
	public static bool triggerOpenMenu;
	// True from a close until the next frame, so the press that closed the menu opens nothing.
	public static bool inClosingState;

	static bool open;
	static int closedAt;
	static Runner runner;

	// The menu is open only while its runner lives.
	public static bool isOpen { get { return open && runner != null; } }

	// inLevel: the game runs in the loaded scene, so the menu starts closed.
	public static void Initialize(bool inLevel)
	{
		EventSystemInstance.Create();
		if (runner == null)
		{
			GameObject go = new GameObject("MenuActivator");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		if (Input.touchSupported)
			UITriggerOpenMenu.Initialize();
		if (inLevel && open)
			CloseMenu(true);
	}

	public static void OpenMenu()
	{
		open = true;
		if (SceneManager.GetActiveScene().buildIndex != 0)
			Time.timeScale = 0f;
		UIMenu.activeState = (int)UIMenu.States.Main;
		Startup.SetMouseCursor(true);
	}

	// resume: back to the level that is loaded; otherwise a scene load follows.
	public static void CloseMenu(bool resume)
	{
		if (resume && SceneManager.GetActiveScene().buildIndex == 0)
			return;

		open = false;
		inClosingState = true;
		closedAt = Time.frameCount;
		Time.timeScale = 1f;
		if (resume)
			Startup.SetMouseCursor(false);
	}

	class Runner : MonoBehaviour
	{
		// Late, so the menu's own Update doesn't read the opening press as "back".
		void LateUpdate()
		{
			if (inClosingState)
			{
				inClosingState = Time.frameCount == closedAt;
				return;
			}
			// Not while the press that closed the LeaveGame overlay may still be read.
			if ((InputManager.GetButtonDown("Menu") || triggerOpenMenu) && !GoToMenu.IsInMenuMode() && !GoToMenu.stalled && (LeaveGame.instance == null || LeaveGame.inactive))
				OpenMenu();
			triggerOpenMenu = false;
		}
	}
}
