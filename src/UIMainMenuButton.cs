using UnityEngine;

// An option of the menu, named by the localization key of the text it shows.
public class UIMainMenuButton : MonoBehaviour
{
	public string key;
}
