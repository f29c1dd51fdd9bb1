/*
 * Builds the start menu from GameObjects and components, registers it with the build scenes, and
 * drives it through simulated axes, buttons and frames. The tests check selection, panel
 * switching, pausing, sounds and the level each choice loads. MenuScene's helpers are imported
 * statically. Register must run before a scene is loaded, because it resets the static menu flags
 * and the storage repository the menu reads. After each input, a test waits a fixed number of
 * frames so the menu's per-frame code sees both press and release, then inspects the active panels
 * by path, the selected object and the pooled audio clips.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MenuScene;

// Builds the menus as the startup scene holds them and drives them by device input.
public static class MenuScene
{
	/// <summary>
	/// Passing active false lets a caller add components and set their fields before Awake and
	/// OnEnable run. Parenting with worldPositionStays false keeps the child's local coordinates.
	/// </summary>
	public static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Go(name, parent).AddComponent<T>();
	}

	// Clears what the menu scripts keep from one run to the next, then registers the build's scenes.
	public static void Register(Action buildMenu)
	{
		// Static flags survive from one test to the next in the same process, so every run starts
		// unstalled and active, in state 0. The chained assignment sets all three flags to false.
		UIMenu.stalled = GoToMenu.stalled = UIMenu.inactive = false;
		UIMenu.activeState = 0;
		// Progress in these tests goes to PlayerPrefs under base key InBetween and divider _, so
		// HasDied is stored as InBetween_HasDied.
		StorageInspector.repository = new PlayerPrefsRepository("InBetween", "_");
		// The private static flag is set by reflection and is put back to true before each run.
		typeof(UIMenu).GetField("listenFirstTimePressedAction", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
		// Scene 0 builds Startup first and then whatever menu the caller supplies, so a caller can
		// pass a different menu or an empty builder.
		SceneManager.RegisterScene(0, "L_Startup", () => { Go("Startup").AddComponent<Startup>(); buildMenu(); });
		string[] levels = { "L_denial_story_00", "L_denial_01", "L_denial_02_m", "L_bargaining_01", "L_bargaining_02" };
		// Levels get build indices 1 to 5 with no builder, so loading one gives an empty scene
		// whose build index the tests read.
		for (int i = 0; i < levels.Length; i++)
			SceneManager.RegisterScene(i + 1, levels[i], null);
	}

	public static Button Item(string name, Transform panel, UnityEngine.Events.UnityAction onClick = null)
	{
		GameObject go = Go(name, panel);
		Button button = go.AddComponent<Button>();
		// The Animator is handed to MenuManagerItem; the selection test later reads its
		// Highlighted and Normal states.
		go.AddComponent<MenuManagerItem>().animator = go.AddComponent<Animator>();
		EventHelper trigger = new EventHelper(go.AddComponent<EventTrigger>());
		// MenuAudio is looked up from the panel upward only when Select fires, so it finds the one
		// on the menu root; an item needs a MenuAudio above its panel.
		trigger.AddListener(EventTriggerType.Select, e => panel.GetComponentInParent<MenuAudio>().PlaySelect());
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	// The main menu: panels Main, LevelSelection, Options and NewGame (the confirmation) under the UIMenu.
	public static UIMenu BuildMenu()
	{
		// The root stays inactive while it is built, so UIMenu, MenuAudio and the MenuManagers
		// only wake once every panel and item exists.
		GameObject root = Go("Menu", null, false);
		UIMenu menu = root.AddComponent<UIMenu>();
		root.AddComponent<MenuAudio>();
		Transform main = Go("Main", root.transform).transform;
		main.gameObject.AddComponent<MenuManager>();
		// Items in Main run in the order Continue, NewGame, Options, Leave; the selection tests
		// move through this order and wrap at both ends.
		Item("Continue", main).gameObject.AddComponent<ContinueFromMenu>();
		Button newGame = Item("NewGame", main);
		UINewGame create = newGame.gameObject.AddComponent<UINewGame>();
		create.menu = menu;
		// UINewGame either starts a new game at once or opens the NewGame confirmation, depending
		// on the progress reached (see the NewGame theory).
		newGame.onClick.AddListener(create.Submit);
		Item("Options", main, () => menu.SetState((int)UIMenu.States.Options));
		Item("Leave", main).gameObject.AddComponent<LeaveMenu>();
		Go("LevelSelection", root.transform, false);
		Transform options = Go("Options", root.transform, false).transform;
		options.gameObject.AddComponent<MenuManager>();
		Item("Back", options, menu.GoBack);
		Transform confirm = Go("NewGame", root.transform, false).transform;
		// The confirmation panel moves its selection with LeftRight instead of UpDown.
		confirm.gameObject.AddComponent<MenuManager>().useLeftRight = true;
		Item("Yes", confirm, () => create.CreateNewGame(true));
		Item("No", confirm, () => create.CreateNewGame(false));
		root.SetActive(true);
		return menu;
	}

	public static void Frames(int count = 1)
	{
		EngineLoop.RunFrames(count);
	}

	// Holds an axis for one frame, then lets it go.
	public static void Tap(string axis, float value)
	{
		Input.SetAxis(axis, value);
		Frames();
		Input.SetAxis(axis, 0f);
		// Five idle frames after release let the move land before the next tap or check.
		Frames(5);
	}

	public static void Press(string button)
	{
		// One frame down and one frame up, so the menu sees the press and its release once each.
		Input.PressButton(button);
		Frames();
		Input.ReleaseButton(button);
		Frames();
	}

	// Whether a pooled sound source was given that clip since the last ask.
	public static bool Heard(string clip)
	{
		bool heard = false;
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
		{
			// Using |= instead of returning early keeps the loop running, so every source is
			// cleared and a later call only sees clips assigned after this one.
			heard |= source.clip != null && source.clip.name == clip;
			source.clip = null;
		}
		return heard;
	}

	public static string Selected()
	{
		// Needs a current selection in the EventSystem; it returns that object's name.
		return EventSystem.current.currentSelectedGameObject.name;
	}
}

public class MenuTests : GameTest
{
	UIMenu menu;

	/// <summary>
	/// Loads scene 0 with the full menu and waits 30 frames, so startup finishes and Continue is
	/// selected.
	/// </summary>
	void StartMenu()
	{
		Register(() => menu = BuildMenu());
		SceneManager.LoadScene(0);
		Frames(30);
	}

	[Fact]
	public void MainMenuMovesBySelectionAndLeaves()
	{
		StartMenu();
		Assert.Equal("Continue", Selected());
		// Up from the first item wraps to the last one, Leave.
		Tap("UpDown", 1f);
		Assert.Equal("Leave", Selected());
		Press("Submit");
		Assert.True(Application.quitRequested);
	}

	void StartLevel(int level)
	{
		// An empty builder leaves scene 0 without a menu. The level scene builds the menu itself
		// and lets MenuActivator set it up for play, where it starts hidden.
		Register(() => { });
		SceneManager.RegisterScene(level, "Level", () => { menu = BuildMenu(); MenuActivator.Initialize(true); });
		SceneManager.LoadScene(level);
		Frames(2);
	}

	[Fact]
	public void TouchTriggersOpenAndCloseTheMenu()
	{
		Input.touchSupported = true;
		StartLevel(2);
		// Built inactive, so canvas and btn are in place before UITriggerCloseMenu wakes.
		GameObject go = Go("CloseTrigger", null, false);
		UITriggerCloseMenu close = go.AddComponent<UITriggerCloseMenu>();
		close.canvas = Go("Canvas", go.transform);
		close.btn = Add<Button>("Button", close.canvas.transform);
		go.SetActive(true);
		UnityEngine.Object.FindObjectOfType<UITriggerOpenMenu>().btn.onClick.Invoke();
		Frames(30);
		Assert.True(Shown("Main") && close.canvas.activeSelf);
		// From Options, the first close press only steps back to Main. A second press from Main
		// closes the menu and leaves the time scale at 1.
		menu.SetState((int)UIMenu.States.Options);
		close.btn.onClick.Invoke();
		Frames(2);
		Assert.True(Shown("Main"));
		close.btn.onClick.Invoke();
		Frames(2);
		Assert.False(Shown("Main"));
		Assert.Equal(1f, Time.timeScale);
	}

	static bool Shown(string panel)
	{
		// GameObject.Find returns only active objects, so a panel counts as shown only while it
		// and Menu are both active.
		return GameObject.Find("Menu/" + panel) != null;
	}

	[Fact]
	public void BackReturnsToMainAndFromMainLeavesTheMenu()
	{
		StartLevel(2);
		Assert.False(Shown("Main"));
		Press("Menu");
		// Opening the menu pauses the game with time scale 0 until it is closed.
		Assert.True(Shown("Main") && Time.timeScale == 0f);
		GameObject.Find("Menu/Main/Options").GetComponent<Button>().onClick.Invoke();
		Frames();
		Assert.True(Shown("Options") && !Shown("Main"));
		// In a submenu, the Menu button goes back to Main and plays menu-back instead of closing.
		Press("Menu");
		Assert.True(Shown("Main") && !Shown("Options"));
		Assert.True(Heard("menu-back"));
		Press("Menu");
		Assert.False(Shown("Main"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void NothingReactsWhileStalled()
	{
		StartMenu();
		menu.SetState((int)UIMenu.States.Options);
		Frames();
		// While the flag is set, Menu and Submit are ignored and neither panel is found. One frame
		// after the flag is cleared, Main is shown.
		UIMenu.stalled = true;
		Press("Menu");
		Press("Submit");
		Assert.False(Shown("Main") || Shown("Options"));
		Assert.False(Application.quitRequested);
		UIMenu.stalled = false;
		Frames();
		Assert.True(Shown("Main"));
	}

	[Fact]
	public void HeldAxisMovesTenTimesASecondWrapsAndPlaysStates()
	{
		StartMenu();
		// UpDown is held down. From Continue, 7 frames give two steps to Options. Eighteen more
		// frames give three steps: Leave, wrap to Continue, then NewGame.
		Input.SetAxis("UpDown", -1f);
		Frames(7);
		Assert.Equal("Options", Selected());
		Frames(18);
		Assert.Equal("NewGame", Selected());
		Assert.True(Heard("menu-down"));
		// Reads layer 0 of an item's Animator: the selected item plays Highlighted and the item it
		// left is back in Normal.
		Func<string, string, bool> plays = (item, state) => GameObject.Find("Menu/Main/" + item).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
		Assert.True(plays("NewGame", "Highlighted") && plays("Continue", "Normal"));
	}

	[Fact]
	public void FirstSubmitInMainContinuesFromTheFirstLevel()
	{
		StartMenu();
		// Continue is selected at load; with no saved progress, submitting it loads build index 1.
		Press("Submit");
		Assert.True(Heard("menu-select"));
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void ContinueLoadsTheLastPlayedLevel()
	{
		StartMenu();
		ProgressManager.SetLastPlayedLevel(4);
		// Down then up brings the selection back to Continue before submitting.
		Tap("UpDown", -1f);
		Tap("UpDown", 1f);
		Press("Submit");
		Frames(2);
		Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
	}

	[Theory]
	[InlineData(2, true)]
	[InlineData(1, false)]
	public void NewGameResetsProgressAndAsksWhenMoreThanTheFirstLevelIsReached(int reached, bool asks)
	{
		StartMenu();
		// Levels 1 through reached are marked as reached, the last one as last played, and HasDied
		// is set so the reset can be checked.
		for (int id = 1; id <= reached; id++)
			ProgressManager.AddLevel(id);
		ProgressManager.SetLastPlayedLevel(reached);
		StorageInspector.repository.SetString("HasDied", "true");
		Tap("UpDown", -1f);
		Press("Submit");
		Assert.Equal(asks, Shown("NewGame"));
		if (asks)
		{
			// One step right selects No. A second step moves off No before Submit, and the asserts
			// below expect that submit to start the new game.
			Tap("LeftRight", 1f);
			Assert.Equal("No", Selected());
			Tap("LeftRight", 1f);
			Press("Submit");
		}
		Frames(2);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal("false", StorageInspector.repository.GetString("HasDied"));
		// After the reset the progress entry must equal this stored value, and continuing starts
		// from level 1.
		Assert.Equal("88df700eb4d240568ad32a79222fde1f", StorageInspector.repository.GetString("InBetweenProgress"));
		Assert.Equal(1, ProgressManager.ContinueFromLastPlayed(false));
	}
}
