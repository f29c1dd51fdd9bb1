/*
 * Tests the level selection menus by building each UI in a builder that runs when scene 0 loads,
 * then driving it with axis taps, presses, swipes and clicks over frames. Objects placed under a
 * Templates root stand in for prefabs, and ProgressManager calls made before the scene starts
 * decide which levels count as played. Scene names read back after a short wait show which level a
 * selection loaded.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MenuScene;

public class LevelSelectTests : GameTest
{
	/// <summary>
	/// Reassigned by StartScene's builder on each load, so templates are made under the current
	/// scene's root.
	/// </summary>
	static Transform templates;

	public LevelSelectTests()
	{
		// Each test instance points the storage inspector at a PlayerPrefs repository built from
		// these two strings.
		StorageInspector.repository = new PlayerPrefsRepository("InBetween", "_");
	}

	// A prefab stand-in: a live template out of the way, with the components named.
	static GameObject Template(string name, params System.Type[] types)
	{
		GameObject go = Go(name, templates);
		foreach (System.Type type in types)
			go.AddComponent(type);
		return go;
	}

	static void StartScene(System.Action build)
	{
		// The builder makes the Templates root before the test's UI, because Template puts its
		// objects under it; two frames then pass before returning.
		Register(() => { templates = Go("Templates").transform; build(); });
		SceneManager.LoadScene(0);
		Frames(2);
	}

	static string Scene()
	{
		// Three frames let a load requested by the preceding input take effect before the active
		// scene's name is read.
		Frames(3);
		return SceneManager.GetActiveScene().name;
	}

	// A puzzle level's scene holds its LevelManager.
	static void Puzzle(int id, string name)
	{
		SceneManager.RegisterScene(id, name, () => Go("LevelManager").AddComponent<LevelManager>());
	}

	// The loaded level begins with the menu closed and time running.
	static void AssertInPlay(string level)
	{
		Assert.Equal(level, Scene());
		Assert.True(!MenuActivator.isOpen && Time.timeScale == 1f);
	}

	// filler: buttons the grid holds before its levels, so the grids run to more rows.
	LevelSelection BuildGrid(int filler = 0)
	{
		// The chapter panel, grid and button templates are made first; the selection is built
		// inactive at 600 by 400 and activated only after all its fields are set.
		GameObject chapter = Template("Chapter", typeof(RectTransform));
		Add<Text>("Text", chapter.transform);
		GameObject grid = Template("Grid", typeof(RectTransform), typeof(GridLayoutGroup));
		for (int i = 0; i < filler; i++)
			Add<Button>("Filler", grid.transform);
		GameObject button = Template("Button", typeof(RectTransform), typeof(Button), typeof(EventTrigger));
		Add<Text>("Text", button.transform);
		GameObject go = Go("LevelSelection", null, false);
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(600f, 400f);
		LevelSelection selection = go.AddComponent<LevelSelection>();
		selection.scrollRect = go.AddComponent<ScrollRect>();
		selection.chapterPanel = chapter;
		selection.levelGrid = templates.Find("Grid").gameObject;
		selection.levelButton = button;
		go.SetActive(true);
		return selection;
	}

	[Fact]
	public void LevelGridNavigatesAndLoadsTheSubmittedLevel()
	{
		StartScene(() => BuildGrid());
		Puzzle(4, "L_bargaining_01");
		// Selection starts on the first level's button; two right taps and a down tap reach
		// L_bargaining_01, registered as id 4.
		Assert.Equal("L_denial_story_00", EventSystem.current.currentSelectedGameObject.GetComponentInChildren<Text>().text);
		Tap("LeftRight", 1f);
		Tap("LeftRight", 1f);
		Tap("UpDown", -1f);
		Assert.Equal("L_bargaining_01", EventSystem.current.currentSelectedGameObject.GetComponentInChildren<Text>().text);
		Press("Submit");
		AssertInPlay("L_bargaining_01");
	}

	[Fact]
	public void GridCellsFollowTheWidthAndNavigationCrossesGrids()
	{
		LevelSelection selection = null;
		StartScene(() => selection = BuildGrid(9));
		GridLayoutGroup[] grids = selection.GetComponentsInChildren<GridLayoutGroup>();
		// At 600 wide a cell is 100 and at 1200 it is 200, one sixth of the width, matching the
		// six-to-a-row navigation below.
		Assert.Equal(100f, grids[1].cellSize.x);
		selection.GetComponent<RectTransform>().sizeDelta = new Vector2(1200f, 400f);
		Frames();
		Assert.Equal(200f, grids[1].cellSize.x);
		// 12 buttons in the first grid (two full rows), 11 in the second.
		Button[] first = grids[0].GetComponentsInChildren<Button>(), second = grids[1].GetComponentsInChildren<Button>();
		// Rows hold six: first[0] goes down to first[6], and first[6], on the last row, goes down
		// into the second grid. first[11] links right to second[0], which goes back left and up to
		// it; second[5] goes down to second[10], and the two ends have no outer neighbour.
		Assert.Null(first[0].navigation.selectOnLeft);
		Assert.Same(first[11], second[0].navigation.selectOnLeft);
		Assert.Same(first[11], second[0].navigation.selectOnUp);
		Assert.Same(second[0], first[11].navigation.selectOnRight);
		Assert.Same(first[6], first[0].navigation.selectOnDown);
		Assert.Same(first[0], first[6].navigation.selectOnUp);
		Assert.Same(second[0], first[6].navigation.selectOnDown);
		Assert.Same(second[10], second[5].navigation.selectOnDown);
		Assert.Null(second[10].navigation.selectOnRight);
	}

	[Fact]
	public void SpawnButtonLaysOutChaptersAndLevelsFiveToARow()
	{
		RectTransform content = null;
		StartScene(() =>
		{
			GameObject go = Go("Spawn", null, false);
			go.AddComponent<RectTransform>().sizeDelta = new Vector2(1000f, 500f);
			SpawnButton spawn = go.AddComponent<SpawnButton>();
			spawn.prefab = Template("Button", typeof(RectTransform), typeof(Button));
			Add<Text>("Text", spawn.prefab.transform);
			content = Add<RectTransform>("Content", null);
			spawn.scrollView = content.gameObject;
			go.SetActive(true);
		});
		Puzzle(5, "L_bargaining_02");
		Button[] buttons = content.GetComponentsInChildren<Button>();
		// Seven buttons: a chapter label, three levels, the Bargaining label, two levels. At 1000
		// wide, five to a row makes each 200 wide, so the third level, buttons[3], sits at x 2 ×
		// 200 = 400 on row y -100. A chapter label takes a row of its own, so four rows of 100
		// make the content 400 tall.
		Assert.Equal(7, buttons.Length);
		Assert.Equal("Bargaining", buttons[4].GetComponentInChildren<Text>().text);
		Assert.Equal(new Vector3(400f, -100f, 0f), buttons[3].transform.localPosition);
		Assert.Equal(new Vector3(0f, -300f, 0f), buttons[5].transform.localPosition);
		Assert.Equal(200f, buttons[5].GetComponent<RectTransform>().sizeDelta.x);
		Assert.Equal(400f, content.sizeDelta.y);
		buttons[6].onClick.Invoke();
		AssertInPlay("L_bargaining_02");
	}

	static GameObject Selector(string name, System.Type button)
	{
		// The given button type is added last, after the Picture, Glow and Progress children
		// exist.
		GameObject go = Template(name, typeof(Image), typeof(Animator));
		Add<Image>("Picture", go.transform);
		GameObject glow = Add<Image>("Glow", go.transform).gameObject;
		Add<Slider>("Progress", go.transform);
		go.AddComponent(button);
		glow.SetActive(true);
		return go;
	}

	// The chapter carousel: a page per chapter with its selectors and its preview, under the UILevelMenu.
	static GameObject BuildCarousel()
	{
		GameObject level = Selector("Level", typeof(ChapterSelectorButton));
		GameObject story = Selector("Story", typeof(SelectorButton));
		RuntimeAnimatorController slides = new RuntimeAnimatorController();
		// The preview animator has left-in and right-in clips of 0.1 s each and carries a
		// PreviewControllerBehavior.
		slides.animationClips = new[] { new AnimationClip { name = "A_ui_previewLeftIn", length = 0.1f }, new AnimationClip { name = "A_ui_previewRightIn", length = 0.1f } };
		slides.behaviours.Add(ScriptableObject.CreateInstance<PreviewControllerBehavior>());
		GameObject root = Go("Chapters", null, false);
		root.AddComponent<UILevelMenu>();
		GameObject note = Go("Locked", root.transform);
		UILockedNotification notification = note.AddComponent<UILockedNotification>();
		notification.notification = Go("Box", note.transform);
		notification.text = Add<Text>("Text", notification.notification.transform);
		// Two pages, one per chapter, share the same selector templates and animator controller;
		// each preview's Open child holds three Image slots with a PreviewElement.
		for (int i = 0; i < 2; i++)
		{
			Transform page = Go("Page" + i, root.transform).transform;
			UISelectors selectors = Add<UISelectors>("Selectors", page);
			selectors.levelSelector = level;
			selectors.storySelector = selectors.endChapterSelector = story;
			Transform header = Go("Header", page).transform;
			Add<Text>("Text", header);
			header.gameObject.AddComponent<HeaderElement>();
			GameObject preview = Go("Preview", page);
			preview.AddComponent<Animator>().runtimeAnimatorController = slides;
			preview.AddComponent<MenuAudio>();
			preview.AddComponent<PreviewController>();
			GameObject open = Go("Open", preview.transform);
			Go("Closed", preview.transform);
			for (int p = 0; p < 3; p++)
				Go("Slot" + p, open.transform).AddComponent<Image>().gameObject.AddComponent<PreviewElement>();
		}
		root.SetActive(true);
		return root;
	}

	static PreviewController Preview(int page)
	{
		return GameObject.Find("Chapters/Page" + page + "/Preview").GetComponent<PreviewController>();
	}

	static string Selected(int page)
	{
		return Preview(page).GetSelectedButton().level.name;
	}

	static string LevelsLeft()
	{
		return GameObject.Find("Chapters/Locked/Box/Text").GetComponent<Text>().text;
	}

	[Fact]
	public void CarouselMovesWithWrapAndLoadsOnlyPlayableLevels()
	{
		ProgressManager.AddLevel(1);
		StartScene(() => BuildCarousel());
		// With only level 1 recorded, the first chapter's preview is the enabled one; a left tap
		// from its first entry wraps to its last, L_denial_02_m.
		Assert.True(Preview(0).IsActive && Preview(0).IsEnabled && !Preview(1).IsEnabled);
		Tap("LeftRight", -1f);
		Assert.Equal("L_denial_02_m", Selected(0));
		// Fire on a level not yet playable plays menu-error and shows the locked box with 1 as its
		// text; moving off hides it, and GameObject.Find does not return inactive objects.
		Press("Fire");
		Assert.True(Heard("menu-error"));
		Assert.Equal("1", LevelsLeft());
		Tap("LeftRight", 1f);
		Assert.Equal("L_denial_story_00", Selected(0));
		Assert.Null(GameObject.Find("Chapters/Locked/Box"));
		Press("Fire");
		Assert.Equal("L_denial_story_00", Scene());
	}

	static string Header(int page)
	{
		return GameObject.Find("Chapters/Page" + page + "/Header/Text").GetComponent<Text>().text;
	}

	[Fact]
	public void ChapterHeadersShowTheLocalizedChapterNames()
	{
		StartScene(() => BuildCarousel());
		// Headers read the English chapter names, then the German ones after the language change;
		// finally restores English even when an assertion fails, so later tests start in English.
		Assert.True(Header(0) == "DENIAL" && Header(1) == "BARGAINING");
		try
		{
			SmartLocalization.LanguageSystem.Instance.ChangeLanguage("de");
			Assert.True(Header(0) == "VERLEUGNUNG" && Header(1) == "VERHANDELN");
		}
		finally
		{
			SmartLocalization.LanguageSystem.Instance.ChangeLanguage("en");
		}
	}

	[Fact]
	public void UpDownMovesBetweenChaptersAndTheSecondChaptersLevelLoads()
	{
		foreach (int id in new[] { 1, 2, 4 })
			ProgressManager.AddLevel(id);
		// Level 2, L_denial_01, is in the first chapter, unlike level 4 in the swipe test, which
		// opens on page 1.
		ProgressManager.SetLastPlayedLevel(2);
		Button load = null;
		StartScene(() => { BuildCarousel(); load = Go("Load").AddComponent<Button>(); load.gameObject.AddComponent<LoadLevelFromSelected>(); });
		Tap("UpDown", -1f);
		Tap("UpDown", -1f);
		Assert.True(Preview(1).IsActive && !Preview(0).IsActive);
		Tap("UpDown", 1f);
		Assert.True(Preview(0).IsActive && !Preview(1).IsActive);
		// Back on page 1, the load button loads its selected level, L_bargaining_01.
		Tap("UpDown", -1f);
		load.onClick.Invoke();
		Assert.Equal("L_bargaining_01", Scene());
	}

	static void Swipe(GameObject receiver, float x)
	{
		// Sends a horizontal swipe of x from the origin, then waits eight frames for the preview
		// to move.
		receiver.SendMessage("OnSwipe", new SwipeGesture.Info(Vector2.zero, new Vector2(x, 0f), new Vector2(x, 0f), 0f, 0));
		Frames(8);
	}

	[Fact]
	public void SwipesMoveTheLastPlayedChapterAndTheSelectedLevelLoadsOnClick()
	{
		foreach (int id in new[] { 1, 2, 4 })
			ProgressManager.AddLevel(id);
		ProgressManager.SetLastPlayedLevel(4);
		GameObject root = null;
		Button load = null;
		StartScene(() => { root = BuildCarousel(); load = Go("Load").AddComponent<Button>(); load.gameObject.AddComponent<LoadLevelFromSelected>(); });
		Assert.True(Preview(1).IsActive && !Preview(0).IsActive);
		// Level 4 was last played, so page 1 opens on a playable level. Swiping right selects
		// L_bargaining_02, id 5, which was never recorded, so the click only shows the locked
		// count of 1.
		Assert.True(((ChapterSelectorButton)Preview(1).GetSelectedButton()).isPlayable);
		Swipe(Preview(1).gameObject, 100f);
		Assert.Equal("L_bargaining_02", Selected(1));
		load.onClick.Invoke();
		Assert.Equal("1", LevelsLeft());
		Swipe(Preview(1).gameObject, -100f);
		Assert.Equal("L_bargaining_01", Selected(1));
		// While the root is told swipes are being handled, the load button leads to L_Startup;
		// once told they are not, the same click loads the selected level.
		root.SendMessage("OnHandlingSwipes");
		load.onClick.Invoke();
		Assert.Equal("L_Startup", Scene());
		root.SendMessage("OnNotHandlingSwipes");
		load.onClick.Invoke();
		Assert.Equal("L_bargaining_01", Scene());
	}

	[Fact]
	public void ChapterControllerWrapsItsIndicators()
	{
		ChapterController chapters = null;
		StartScene(() =>
		{
			GameObject go = Go("Chapters", null, false);
			for (int i = 0; i < 3; i++)
				Go("Indicator" + i, go.transform).AddComponent<Animator>().gameObject.AddComponent<V2DemoBtn>();
			chapters = go.AddComponent<ChapterController>();
			go.SetActive(true);
		});
		// shows checks which Animator state indicator i is in on layer 0; a left tap from the
		// first indicator wraps to the last, index 2, and a right tap wraps back to 0.
		System.Func<int, string, bool> shows = (i, state) => chapters.indicators[i].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
		Tap("LeftRight", -1f);
		Assert.True(shows(2, "Highlighted") && shows(0, "Normal"));
		Tap("LeftRight", 1f);
		Assert.True(shows(0, "Highlighted"));
	}

	[Fact]
	public void PreviewSliderFollowsTheSelectedButtonAndTheScrollerStaysCentred()
	{
		RectTransform slide = null;
		ScrollRect scroll = null;
		StartScene(() =>
		{
			GameObject root = Go("Preview", null, false);
			for (int i = 0; i < 3; i++)
				Add<Image>("Button" + i, root.transform).gameObject.AddComponent<Button>().gameObject.AddComponent<SelectorButton>();
			scroll = Add<ScrollRect>("View", root.transform);
			scroll.gameObject.AddComponent<PreviewScroller>();
			slide = Add<RectTransform>("Slider", scroll.transform);
			PreviewSlider slider = slide.gameObject.AddComponent<PreviewSlider>();
			slider.eventSystem = EventSystemInstance.instance;
			slider.curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f), new Keyframe(0.5f, 1f));
			root.SetActive(true);
		});
		GameObject.Find("Preview/Button2").GetComponent<Button>().Select();
		scroll.horizontalNormalizedPosition = 0.9f;
		// Slide targets are -100 per button index, so Button2 heads for -200 and is partway after
		// five frames, following the curve that rises to 1 by 0.2 and holds there; the scroller
		// pulls its position back to 0.5 from the 0.9 set.
		Frames(5);
		Assert.InRange(slide.anchoredPosition.x, -150f, -50f);
		Assert.Equal(0.5f, scroll.horizontalNormalizedPosition);
		// Another button mid-slide: the slide turns from where it is.
		GameObject.Find("Preview/Button0").GetComponent<Button>().Select();
		Frames(1);
		Assert.InRange(slide.anchoredPosition.x, -150f, -50f);
		GameObject.Find("Preview/Button2").GetComponent<Button>().Select();
		Frames(30);
		Assert.Equal(-200f, slide.anchoredPosition.x, 3);
		GameObject.Find("Preview/Button1").GetComponent<Button>().Select();
		Frames(30);
		Assert.Equal(-100f, slide.anchoredPosition.x, 3);
	}

	static LoadingBar Bar()
	{
		GameObject go = Go("LoadingBar", null, false);
		// DontDestroyOnLoad keeps the bar alive when a load replaces scene 0.
		UnityEngine.Object.DontDestroyOnLoad(go);
		go.AddComponent<CanvasGroup>();
		LoadingBar bar = go.AddComponent<LoadingBar>();
		bar.slider = Add<Slider>("Slider", go.transform);
		go.SetActive(true);
		return bar;
	}

	[Fact]
	public void LoadingBarStaysHiddenForAQuickLoad()
	{
		LoadingBar bar = null;
		StartScene(() => bar = Bar());
		// Level 2, L_denial_01, loads without the bar's alpha leaving 0 on any of the 60 frames.
		SceneLoader.Loader.Load(2, null);
		for (int i = 0; i < 60; i++)
		{
			Frames();
			Assert.Equal(0f, bar.GetComponent<CanvasGroup>().alpha);
		}
		Assert.Equal("L_denial_01", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void LoadingBarFadesInFollowsProgressAndFadesOutAtOne()
	{
		LoadingBar bar = null;
		StartScene(() => bar = Bar());
		CanvasGroup group = bar.GetComponent<CanvasGroup>();
		bar.SendMessage("ProgressUpdate", 0.3f);
		// Progress 0.3 fades the bar in only after a delay: alpha is still 0 at frame 18, midway
		// at 32 and full at 52, with the slider at 0.3.
		Frames(18);
		Assert.Equal(0f, group.alpha);
		Frames(14);
		Assert.InRange(group.alpha, 0.3f, 0.7f);
		Frames(20);
		Assert.Equal(1f, group.alpha);
		Assert.Equal(0.3f, bar.slider.normalizedValue, 4);
		bar.SendMessage("ProgressUpdate", 1f);
		// Progress 1 fades it out: midway after 14 frames, 0 after 34.
		Frames(14);
		Assert.InRange(group.alpha, 0.3f, 0.7f);
		Frames(20);
		Assert.Equal(0f, group.alpha);
	}

	[Fact]
	public void LoadingRoomAddsUnderItsContainerAndKeepsItUnderTheParent()
	{
		UILoadingRoom room = Go("Room").AddComponent<UILoadingRoom>();
		room.parent = Go("Parent").transform;
		room.mainContainer = Go("Main").transform;
		room.container = Go("Container");
		room.story = Go("Story");
		room.level = Go("Level");
		// AddContainer puts a copy under mainContainer, AddStoryButton appends a Story clone as
		// mainContainer's second child, and AddLevelButton parents under the container given.
		Transform container = room.AddContainer().transform;
		Assert.Same(room.mainContainer, container.parent);
		room.AddStoryButton();
		Assert.Equal("Story(Clone)", room.mainContainer.GetChild(1).name);
		Assert.Same(container, room.AddLevelButton(container).transform.parent);
		room.parent.position = new Vector3(7f, 1f, 0f);
		Frames();
		// After one frame, mainContainer's x follows the parent's move to 7.
		Assert.Equal(7f, room.mainContainer.position.x);
	}
}
