using UnityEngine;

public static class QuitGameManager
{
	// Settings are written before leaving, since some platforms save them only on a clean quit.
	public static void QuitGame()
	{
		PlayerPrefs.Save();
		Application.Quit();
	}
}
