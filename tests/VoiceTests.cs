/*
 * Tests voice-over playback, subtitle timing, localized headers, the subtitles option toggle and
 * the debug helpers by building small scenes and stepping a simulated engine loop. WalkIntoVoice
 * builds the story level, optionally switches language, and walks the player right until a voice
 * clip starts. SubtitleAt then advances the loop in 0.02 s frames to sample the subtitle text at
 * chosen times. Tests share static state: showSubtitles, the current culture, the active language
 * and Debug.isDebugBuild. Most tests that change the language or culture put them back in finally
 * blocks.
 */
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Voice-over, subtitles, localized headers and the debug helpers. The data ships for L_denial_story_00
// (voice 0: three sentences, the second split in two; en and de) and L_denial_01 (start and death voices).
public class VoiceTests : GameTest
{
	/// <summary>
	/// Key under which the active language holds voice 0's subtitle text; overwriting it lets a
	/// test feed text whose sentences don't fit the markers.
	/// </summary>
	const string Clip = "L_denial_story_00_0";

	static AudioSource Voice()
	{
		// Matches the voice by its playing clip's name ending in "_0". It returns null until the
		// trigger fires, which lets WalkIntoVoice poll it.
		return Object.FindObjectsOfType<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip != null && s.clip.name.EndsWith("_0"));
	}

	static string Subtitle()
	{
		// Find returns null when no active SubtitlesCore exists, so this would throw; the mismatch
		// test checks for the object first.
		return GameObject.Find("SubtitlesCore").GetComponentInChildren<Text>().text;
	}

	// The story level with a voice trigger at x 3; the player walks in until the voice starts.
	static AudioSource WalkIntoVoice(string language = null)
	{
		StoryTests.StoryLevel(() =>
		{
			StoryTests.Ground();
			StoryTests.Zone<VoiceOverTrigger>(3f, 1f);
			StoryTests.Player(0f);
		});
		if (language != null)
		{
			// The language is set before the walk, so the trigger plays that language's clip, such
			// as the 8 s German one.
			LanguageSystem.Instance.ChangeLanguage(language);
		}
		Input.SetAxis("LeftRight", 1f);
		// The 100-frame cap ends the loop with a null voice if the trigger never fires, instead of
		// spinning forever.
		for (int i = 0; i < 100 && Voice() == null; i++)
		{
			EngineLoop.RunFrame();
		}
		// Releasing the axis stops the walk so later frames only advance time.
		Input.SetAxis("LeftRight", 0f);
		return Voice();
	}

	// Runs frames until the subtitle timer (started with the voice) reaches the given time.
	static string SubtitleAt(ref float now, float time)
	{
		// Each frame is 0.02 s; for example, now 0.02 and time 0.3 give round(0.28 / 0.02) = 14
		// frames, and rounding absorbs float error.
		EngineLoop.RunFrames(Mathf.RoundToInt((time - now) / 0.02f));
		now = time;
		return Subtitle();
	}

	[Fact]
	public void VoiceOverTriggerPlaysOnceWithSubtitlesAtTheirMarkers()
	{
		SubtitlesCore.showSubtitles = true;
		AudioSource voice = WalkIntoVoice();
		Assert.Equal(7f, voice.clip.length);
		float now = 0.02f;
		// Blank before the first marker and again at 1.8 s, the gap between sentences; the split
		// second sentence shows each half at its own marker.
		Assert.Equal("", SubtitleAt(ref now, 0.3f));
		Assert.Equal("Where am I?", SubtitleAt(ref now, 1f));
		Assert.Equal("", SubtitleAt(ref now, 1.8f));
		Assert.Equal(" This road goes on and on, and every step I take", SubtitleAt(ref now, 2.7f));
		Assert.Equal(" carries me further from the house where we lived.", SubtitleAt(ref now, 4.2f));
		Assert.Equal(" Who is there?", SubtitleAt(ref now, 6f));
		// The audio position near 6 s shows the subtitle clock stays in step with the clip.
		Assert.InRange(voice.time, 5.9f, 6.1f);
		// At 9 s the 7 s clip has ended, so the text is cleared.
		Assert.Equal("", SubtitleAt(ref now, 9f));
	}

	[Theory]
	[InlineData(true, "One. Two.")]
	[InlineData(false, null)]
	public void NoSubtitleShowsWhenOffOrMarkersMismatch(bool show, string text)
	{
		SubtitlesCore.showSubtitles = show;
		// "One. Two." gives two sentences, fewer than voice 0's markers; the false case instead
		// has subtitles switched off.
		if (text != null)
		{
			LanguageSystem.Instance.languageValues[Clip] = text;
		}
		try
		{
			Assert.NotNull(WalkIntoVoice());
			EngineLoop.RunFrames(50);
			// 50 frames are 1 s, so the voice keeps playing even though no subtitle is shown.
			Assert.InRange(Voice().time, 0.9f, 1.1f);
			Assert.True(GameObject.Find("SubtitlesCore") == null || Subtitle() == "");
		}
		finally
		{
			LanguageSystem.Instance.ChangeLanguage("en");
		}
	}

	// The player's culture writes numbers with a comma; the markers are read as written.
	[Fact]
	public void VoiceAndSubtitlesFollowTheActiveLanguage()
	{
		SubtitlesCore.showSubtitles = true;
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// In de-DE the comma is the decimal separator, so a marker like 1.5 parsed with the
		// current culture would give a different time.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			AudioSource voice = WalkIntoVoice("de");
			Assert.Equal(8f, voice.clip.length);
			float now = 0.02f;
			Assert.Equal("Wo bin ich?", SubtitleAt(ref now, 1f));
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
			LanguageSystem.Instance.ChangeLanguage("en");
		}
	}

	[Fact]
	public void AMarkerTimeThatIsNotANumberGivesNoSubtitles()
	{
		// One unparsable time empties the whole marker list, not just its own entry.
		Assert.Empty(new SubtitlesCore.SubtitleData("One. Two.", "0.5-1.5\n2-x").marker);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SubtitlesToggleShowsAndWritesThePreference(bool stored)
	{
		SubtitlesCore.showSubtitles = stored;
		GameObject menu = new GameObject("Options");
		// Both objects stay inactive while they are wired, so menuManager is set before the
		// toggle's Awake and OnEnable run.
		menu.SetActive(false);
		new GameObject("Volume", typeof(MenuManagerItem)).transform.SetParent(menu.transform, false);
		GameObject item = new GameObject("Subtitles", typeof(MenuManagerItem), typeof(Toggle));
		item.transform.SetParent(menu.transform, false);
		item.SetActive(false);
		item.AddComponent<UIShowSubtitlesToggle>().menuManager = menu.AddComponent<MenuManager>();
		item.SetActive(true);
		menu.SetActive(true);
		Assert.Equal(stored, item.GetComponent<Toggle>().isOn);

		ExecuteEvents.Execute(item, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
		// The -1 default tells an unwritten preference apart; a click flips the stored value and
		// writes 1 or 0.
		Assert.Equal(stored ? 0 : 1, PlayerPrefs.GetInt("ShowSubtitles", -1));
		Assert.Equal(!stored, SubtitlesCore.showSubtitles);
	}

	static bool Says(string clip)
	{
		return Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip);
	}

	[Fact]
	public void MainPlayerSaysItsStartVoiceAndItsFirstDeathVoice()
	{
		MainPlayer player = null;
		SceneManager.RegisterScene(2, "L_denial_01", () =>
		{
			new GameObject("LevelManager").AddComponent<LevelManager>();
			GameObject floor = new GameObject("Floor");
			floor.layer = LayerMask.NameToLayer("Static Level");
			floor.transform.position = new Vector3(0f, -0.5f, 0f);
			floor.AddComponent<BoxCollider2D>().size = new Vector2(40f, 1f);
			GameObject go = new GameObject("MainPlayer");
			go.SetActive(false);
			go.layer = LayerMask.NameToLayer("Player");
			go.transform.position = new Vector3(0f, 2f, 0f);
			go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 3f);
			go.AddComponent<Rigidbody2D>();
			new GameObject("Listener", typeof(AudioListener)).transform.SetParent(go.transform, false);
			player = go.AddComponent<MainPlayer>();
			player.visualsPrefab = Resources.Load<GameObject>("Prefabs/PlayerVisuals").GetComponent<Animator>();
			go.SetActive(true);
		});
		SceneManager.LoadScene(2);
		// At 0.02 s per frame, the start voice begins between 1.4 s and 1.6 s after the load.
		EngineLoop.RunFrames(70);
		Assert.False(Says("L_denial_01_start"));
		EngineLoop.RunFrames(10);
		Assert.True(Says("L_denial_01_start"));

		for (int death = 0; death < 2; death++)
		{
			GameObject spikes = new GameObject("Spikes");
			spikes.tag = "DeathTrigger";
			// A trigger tagged DeathTrigger placed on the player kills it within 3 frames; 110
			// frames later it has respawned.
			spikes.transform.position = player.transform.position;
			spikes.AddComponent<BoxCollider2D>().isTrigger = true;
			EngineLoop.RunFrames(3);
			Assert.True(player.IsDead());
			Object.Destroy(spikes);
			EngineLoop.RunFrames(110);
			Assert.False(player.IsDead());
			// The death voice plays only after the first of the two deaths.
			Assert.Equal(death == 0, Says("L_denial_01_death"));
			EngineLoop.RunFrames(110);
		}
	}

	[Theory]
	[InlineData(true, "DENIAL", "VERLEUGNUNG")]
	[InlineData(false, "Denial", "Denial")]
	public void HeaderShowsLocalizedUpperCaseTextAndFollowsTheLanguage(bool localized, string english, string german)
	{
		GameObject go = new GameObject("Header");
		// The header is kept inactive so useLocalizationSystem is set before its Awake.
		go.SetActive(false);
		new GameObject("Text", typeof(Text)).transform.SetParent(go.transform, false);
		HeaderElement header = go.AddComponent<HeaderElement>();
		header.useLocalizationSystem = localized;
		go.SetActive(true);
		try
		{
			// When localized, the header shows the upper-cased translation and updates when the
			// language changes; otherwise the raw text stays unchanged.
			header.StartUpHeader("Denial");
			Assert.Equal(english, go.GetComponentInChildren<Text>().text);
			LanguageSystem.Instance.ChangeLanguage("de");
			Assert.Equal(german, go.GetComponentInChildren<Text>().text);
		}
		finally
		{
			LanguageSystem.Instance.ChangeLanguage("en");
		}
	}

	// Startup shows the info in development builds only; it then follows the active scene.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DevelopmentBuildShowsTheActiveScene(bool debugBuild)
	{
		Debug.isDebugBuild = debugBuild;
		SceneManager.RegisterScene(0, "L_Startup", () => new GameObject("Startup").AddComponent<Startup>());
		SceneManager.RegisterScene(2, "L_denial_01", () => { });
		SceneManager.LoadScene(0);
		EngineLoop.RunFrame();
		Assert.Equal(debugBuild, Object.FindObjectOfType<DebugBuildInfo>() != null);
		if (debugBuild)
		{
			Assert.Equal("L_Startup", Object.FindObjectOfType<DebugBuildInfo>().GetComponentInChildren<Text>().text);
			SceneManager.LoadScene("L_denial_01");
			EngineLoop.RunFrame();
			// Exactly one info object remains after the scene change, so it carries over rather
			// than being recreated.
			Assert.Single(Object.FindObjectsOfType<DebugBuildInfo>());
			Assert.Equal("L_denial_01", Object.FindObjectOfType<DebugBuildInfo>().GetComponentInChildren<Text>().text);
		}
	}

	[Fact]
	public void ListenForDebugLoadsTheDebugMenuOnF12()
	{
		StoryTests.StoryLevel(() => new GameObject("Debug").AddComponent<ListenForDebug>());
		SceneManager.RegisterScene(3, "L_menuDebug", () => { });
		// Two frames let ListenForDebug start before the key press.
		EngineLoop.RunFrames(2);
		Assert.Equal("L_denial_story_00", SceneManager.GetActiveScene().name);
		Input.PressButton("f12");
		EngineLoop.RunFrames(2);
		Assert.Equal("L_menuDebug", SceneManager.GetActiveScene().name);
	}
}
