using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by build index or name on a persistent object, reports the progress to the
/// loading bar and runs a callback once the new scene is loaded.
/// </summary>
public class SceneLoader : MonoBehaviour
{
	private static SceneLoader loader;


	public static SceneLoader Loader
	{
		get
		{
			if (loader == null)
			{
				GameObject obj = new GameObject("SceneLoader");
				DontDestroyOnLoad(obj);
				loader = obj.AddComponent<SceneLoader>();
			}
			return loader;
		}
	}

	public void Load(int levelId, Action onLoaded)
	{
		StartCoroutine(LoadScene(levelId, null, onLoaded));
	}

	public void Load(string sceneName, Action onLoaded)
	{
		StartCoroutine(LoadScene(-1, sceneName, onLoaded));
	}

	/// <summary>
	/// The bar gets 0 before the load and 1 once the new scene has run its first frame; the
	/// callback runs right after.
	/// </summary>
	private IEnumerator LoadScene(int levelId, string sceneName, Action onLoaded)
	{
		SendProgress(0f);
		yield return null;

		if (sceneName == null)
		{
			SceneManager.LoadScene(levelId);
		}
		else
		{
			SceneManager.LoadScene(sceneName);
		}
		yield return null;

		SendProgress(1f);
		if (onLoaded != null)
		{
			onLoaded();
		}
	}

	private void SendProgress(float progress)
	{
		LoadingBar bar = FindObjectOfType<LoadingBar>();
		if (bar != null)
		{
			bar.gameObject.SendMessage("ProgressUpdate", progress, SendMessageOptions.DontRequireReceiver);
		}
	}
}
