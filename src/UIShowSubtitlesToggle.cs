/*
 * Binds a Toggle to the global SubtitlesCore.showSubtitles flag. The toggle starts from the flag
 * and writes back each change, selecting itself in the MenuManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIShowSubtitlesToggle : MonoBehaviour
{
	private Toggle toggle;
	public MenuManager menuManager;

	void Awake()
	{
		toggle = GetComponent<Toggle>();
		toggle.isOn = SubtitlesCore.showSubtitles;
		toggle.onValueChanged.AddListener((eventData) =>
		{
			menuManager.Select(gameObject);
			SubtitlesCore.showSubtitles = toggle.isOn;
		});
	}
}
