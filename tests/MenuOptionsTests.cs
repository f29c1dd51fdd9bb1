/*
 * Builds the options panel on the menu from BuildMenu with sound, resolution and windowed items,
 * loads scene 0 with it and opens the Options state, then drives the items by axis input, arrow
 * clicks or direct slider values. The fields keep the built components so tests can reach them
 * after the load; the last test builds a UIOptions list by itself.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MenuScene;

public class MenuOptionsTests : GameTest
{
	UIMenu menu;
	Slider sound;
	UIResolutionSelector resolution;
	Toggle windowed;

	static void Arrows(Transform item)
	{
		Add<Button>("positive", item);
		Add<Button>("negative", item);
	}

	// The options panel: sound volume, resolution and full screen, as the menu scene holds them.
	void BuildOptions()
	{
		menu = BuildMenu();
		// The menu is kept inactive while the items are added and the selectors linked to one
		// another, and is reactivated last.
		menu.gameObject.SetActive(false);
		Transform panel = menu.transform.Find("Options");
		MenuManager manager = panel.GetComponent<MenuManager>();
		MenuAudio audio = menu.GetComponent<MenuAudio>();

		GameObject go = Go("Sound", panel);
		go.AddComponent<MenuManagerItem>();
		sound = go.AddComponent<Slider>();
		Arrows(go.transform);
		UISoundVolume volume = go.AddComponent<UISoundVolume>();
		volume.menuAudio = audio;
		volume.menuManager = manager;

		go = Go("Resolution", panel);
		go.AddComponent<MenuManagerItem>();
		go.AddComponent<EventTrigger>();
		Arrows(go.transform);
		Add<Text>("text", go.transform);
		resolution = go.AddComponent<UIResolutionSelector>();
		resolution.menuAudio = audio;
		resolution.menuManager = manager;
		resolution.resolutionFix = go.AddComponent<MeshRenderer>();
		resolution.resolutionFix.enabled = false;

		go = Go("Windowed", panel);
		go.AddComponent<MenuManagerItem>();
		windowed = go.AddComponent<Toggle>();
		UIWindowedSelector selector = go.AddComponent<UIWindowedSelector>();
		selector.menuManager = manager;
		selector.resolutionSelector = resolution;
		resolution.windowedSelector = selector;
		// Back is moved after the new items so it stays last in the panel's order.
		panel.Find("Back").SetAsLastSibling();
		menu.gameObject.SetActive(true);
	}

	void StartOptions()
	{
		Register(BuildOptions);
		SceneManager.LoadScene(0);
		// Thirty frames pass before the menu switches to its Options state.
		Frames(30);
		menu.SetState((int)UIMenu.States.Options);
		Frames(2);
	}

	[Fact]
	public void OptionsSetVolumeAndResolutionByInput()
	{
		StartOptions();
		Assert.Equal("Sound", Selected());
		Tap("LeftRight", -1f);
		Tap("LeftRight", -1f);
		Assert.Equal(0.9f, AudioManager.Instance().userSoundVolume, 4);
		Assert.True(Heard("menu-down"));
		Tap("UpDown", -1f);
		Assert.Equal("Resolution", Selected());
		// A right tap only shows the next resolution: width stays 1920 until Submit applies 1280
		// by 720.
		Tap("LeftRight", 1f);
		Assert.Equal(1920, Screen.width);
		Press("Submit");
		Assert.Equal(1280, Screen.width);
		Assert.Equal(720, Screen.height);
	}

	[Fact]
	public void ArrowClickStepsWrapsAndAppliesAtOnce()
	{
		StartOptions();
		// An arrow click applies at once: it shows and sets 1280x720 and moves the selection to
		// Resolution; negative steps back to 1920 and plays menu-down.
		resolution.positive.onClick.Invoke();
		Frames();
		Assert.Equal("Resolution", Selected());
		Assert.Equal("1280x720", resolution.GetComponentInChildren<Text>().text);
		Assert.Equal(1280, Screen.width);
		Frames(10);
		resolution.negative.onClick.Invoke();
		Frames(10);
		Assert.Equal(1920, Screen.width);
		Assert.True(Heard("menu-down"));
	}

	[Fact]
	public void WindowedSwitchesFullScreenAtTheSelectedSize()
	{
		StartOptions();
		Assert.True(windowed.isOn);
		Tap("UpDown", -1f);
		// Two left taps on Resolution choose 1366 without applying it; Submit on Windowed turns
		// full screen off at that width.
		Tap("LeftRight", -1f);
		Tap("LeftRight", -1f);
		Tap("UpDown", -1f);
		Assert.Equal("Windowed", Selected());
		Press("Submit");
		Assert.False(Screen.fullScreen);
		Assert.Equal(1366, Screen.width);
	}

	[Theory]
	[InlineData(0.5f, 0.45f, null)]
	[InlineData(0.5f, 0.6f, "menu-up")]
	[InlineData(0.5f, 0.3f, "menu-down")]
	public void VolumeTicksOnlyForLargerStepsAndIsKept(float from, float to, string tick)
	{
		PlayerPrefs.SetFloat("SoundVolume", from);
		StartOptions();
		Assert.Equal(from, sound.normalizedValue);
		sound.normalizedValue = to;
		// Finds the first audio source whose clip is menu-up or menu-down, or null when none is.
		Assert.Equal(tick, Object.FindObjectsOfType<AudioSource>().Select(s => s.clip != null ? s.clip.name : null).FirstOrDefault(n => n == "menu-up" || n == "menu-down"));
		Assert.Equal(to, AudioManager.Instance().userSoundVolume, 4);
	}

	[Fact]
	public void OptionsHideTheListedItems()
	{
		GameObject go = Go("Options", null, false);
		UIOptions options = go.AddComponent<UIOptions>();
		options.layoutGroup = go.AddComponent<VerticalLayoutGroup>();
		Add<Text>("heading", go.transform).text = "VIDEO";
		foreach (string key in new[] { "menu.options.video.resolution", "menu.options.sound", "menu.options.controls.keyboard" })
		{
			GameObject item = Go(key, go.transform);
			item.AddComponent<UIMainMenuButton>().key = key;
			item.AddComponent<LayoutElement>();
			Go("label", item.transform).AddComponent<RectTransform>();
		}
		go.SetActive(true);
		Assert.False(go.transform.Find("heading").gameObject.activeSelf);
		// Only the sound item stays visible; the resolution and keyboard items are hidden, as is
		// the heading. The true argument also returns inactive buttons, so all three are counted.
		// The visible item gets minHeight 100 and the group spacing 5.
		Assert.Equal(new[] { false, true, false }, System.Array.ConvertAll(go.GetComponentsInChildren<UIMainMenuButton>(true), b => b.gameObject.activeSelf));
		Assert.Equal(100f, go.transform.Find("menu.options.sound").GetComponent<LayoutElement>().minHeight);
		Assert.Equal(5f, options.layoutGroup.spacing);
	}
}
