using UnityEngine.SceneManagement;

// Menu mode: the menu scene (build index 0) or the menu opened over a level.
public static class GoToMenu
{
	// Set while an overlay is up; it holds the menu back until the overlay closes.
	public static bool stalled;

	public static bool IsInMenuMode()
	{
		return !stalled && (MenuActivator.isOpen || SceneManager.GetActiveScene().buildIndex == 0);
	}

	// Leaves the menu back to the game; in the menu scene there is no game to go back to.
	public static void Reactivate(bool resume)
	{
		if (!stalled)
			MenuActivator.CloseMenu(resume);
	}
}
