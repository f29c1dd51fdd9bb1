using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hides unused items in the options menu and sets spacing and sizes of the remaining items
/// </summary>
public class UIOptions : MonoBehaviour
{
	public HorizontalOrVerticalLayoutGroup layoutGroup;

	void OnEnable()
	{
	}

	void Awake()
	{
		var btns = GetComponentsInChildren<UIMainMenuButton>();
		var texts = GetComponentsInChildren<UnityEngine.UI.Text>();

		//hides all headings (not in use right now)
		foreach (var itm in texts)
		{
			// Headings are matched by their displayed text, so renaming or translating them stops
			// this from hiding them.
			if (itm.text.Contains("VIDEO"))
			{
				itm.gameObject.SetActive(false);
			}
		}

		//hides all items that we don't want in options
		foreach (var itm in btns)
		{
			// Buttons are matched by substring of their key, so any key containing one of these
			// strings is hidden as well.
			if (
				itm.key.Contains("menu.options.video.resolution") ||
				itm.key.Contains("menu.options.video.fullscreen") ||
				itm.key.Contains("menu.options.controls.keyboard")
			)
			{
				itm.gameObject.SetActive(false);
			}
		}

		//sets spacing
		layoutGroup.spacing = 5;

		//sets sizes and positions of items
		foreach (var itm in btns)
		{
			itm.GetComponent<LayoutElement>().minHeight = 100;
			// Each button needs a RectTransform child at index 0.
			var rect = itm.transform.GetChild(0).GetComponent<RectTransform>();
			rect.anchoredPosition = new Vector2(25, rect.anchoredPosition.y);
		}
	}

	void OnApplicationFocus(bool focusStatus)
	{
	}
	void OnApplicationPause(bool pauseStatus)
	{
	}

	// Update is called once per frame
	void Update()
	{

	}
}
