/*
 * Binds a Toggle to fullscreen mode. It starts from Screen.fullScreen, and each change stores the
 * flag UIResolutionSelector reads, then reapplies the resolution selector's active size with the
 * new mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UIWindowedSelector : MonoBehaviour
{
	private Toggle toggle;

	public bool fullScreen;
	public UIResolutionSelector resolutionSelector;
	public MenuManager menuManager;

	void OnDisable()
	{
	}

	void Awake()
	{

		fullScreen = Screen.fullScreen;
		toggle = GetComponent<Toggle>();
		toggle.isOn = fullScreen;
		toggle.onValueChanged.AddListener((eventData) =>
		{
			menuManager.Select(gameObject);
			fullScreen = toggle.isOn;

			int[] ren = resolutionSelector.GetActiveResolution();
			Screen.SetResolution(ren[0], ren[1], fullScreen);
		});
	}

	void Select(BaseEventData e = null)
	{
	}

	void Deselect(BaseEventData e = null)
	{
	}

	void Submit(BaseEventData e = null)
	{
	}

	void Update()
	{
	}
}
