using UnityEngine;
using UnityEngine.UI;

// Tells how many levels are still to be reached before a locked one.
public class UILockedNotification : MonoBehaviour
{
	static UILockedNotification instance;

	public GameObject notification;
	public Text text;

	void Awake()
	{
		instance = this;
		notification.SetActive(false);
	}

	public static void Show(int levelsLeft)
	{
		if (instance != null)
		{
			instance.text.text = levelsLeft.ToString();
			instance.notification.SetActive(true);
		}
	}

	public static void Hide()
	{
		if (instance != null)
		{
			instance.notification.SetActive(false);
		}
	}
}
