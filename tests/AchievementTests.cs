/*
 * Tests the game's achievements: the counting and checklist rules, the level scripts that unlock
 * or advance them, and the cloud agent that saves and syncs them. xUnit runs AchievementTest's
 * constructor anew for each test. It puts every shared static achievement back to locked with no
 * progress or flags, and does the same through reflection for the cloud-side achievement
 * properties. It then installs a Recorder as Achievement.Agent, so a test can assert the exact
 * order of show and unlock calls. Helpers build objects inactive and set their fields before
 * activation, because Unity runs Awake only when an object turns active. Cloud tests swap in a
 * CloudOnceAgent and run EngineLoop frames so the delayed saves land, then read them back with
 * Saved.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Trollpants.CloudOnce.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Achievements start locked; a recording agent shows what the game would show.
public abstract class AchievementTest : StorageTest
{
	protected class Recorder : AchievementAgent
	{
		public readonly List<string> calls = new List<string>();
		/// <summary>
		/// Besides logging, it sets wasUnlocked, which several tests assert after an unlock.
		/// </summary>
		public override void Unlock(Achievement a) { calls.Add("unlock " + a); a.wasUnlocked = true; }
		public override void IndicateProgress(Achievement a, int shown) { calls.Add("show " + shown); }
	}

	protected readonly Recorder recorder = new Recorder();

	protected AchievementTest()
	{
		InBetween.Achievements.Setup();
		foreach (Achievement a in Achievement.List)
		{
			a.wasUnlocked = false;
			a.currentProgress = 0;
			a.flags = new Flags();
		}
		foreach (PropertyInfo p in typeof(Trollpants.CloudOnce.Achievements).GetProperties())
		{
			// GetValue(null) reads each property as static, one UnifiedAchievement apiece.
			// IsUnlocked and Progress are written through reflection so the cloud side starts
			// clean as well.
			UnifiedAchievement u = (UnifiedAchievement)p.GetValue(null);
			typeof(UnifiedAchievement).GetProperty("IsUnlocked").SetValue(u, false);
			typeof(UnifiedAchievement).GetProperty("Progress").SetValue(u, 0.0);
		}
		Achievement.Agent = recorder;
		EventSystemInstance.Create();
	}

	// The other side of a trigger message: a box on a sleeping object that holds a T (its Awake never runs).
	protected static Collider2D Other<T>() where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.AddComponent<T>();
		// The collider is returned because OnTriggerEnter2D receives the other side's Collider2D.
		// The scripts then tell a player from anything else by the T on that object.
		return go.AddComponent<BoxCollider2D>();
	}

	protected static T Zone<T>() where T : Component
	{
		// The object is already active when the component is added, so any Awake runs at once,
		// beside a box that is not a trigger.
		return new GameObject("Zone", typeof(BoxCollider2D)).AddComponent<T>();
	}

	protected static GoldenSpirit Spirit(float x, bool hidden = false, int id = 0)
	{
		// The AudioSource, the trigger box and the Particles and dyn_hopeLight children exist, and
		// isHidden and goldenSpiritID are set, before SetActive(true). The spirit's Awake
		// therefore sees the final setup.
		GameObject go = new GameObject("Spirit", typeof(AudioSource), typeof(BoxCollider2D));
		go.SetActive(false);
		go.transform.position = new Vector3(x, 0, 0);
		go.GetComponent<BoxCollider2D>().isTrigger = true;
		new GameObject("Particles", typeof(ParticleSystem)).transform.SetParent(go.transform, false);
		new GameObject("dyn_hopeLight").transform.SetParent(go.transform, false);
		GoldenSpirit spirit = go.AddComponent<GoldenSpirit>();
		spirit.isHidden = hidden;
		spirit.goldenSpiritID = id;
		go.SetActive(true);
		return spirit;
	}

	protected static MainPlayer Player(float x)
	{
		// The 1 by 3 box has a child AudioListener, and visualsPrefab is filled before activation
		// so the MainPlayer's Awake finds it.
		GameObject go = new GameObject("Player", typeof(Rigidbody2D), typeof(BoxCollider2D));
		go.SetActive(false);
		go.transform.position = new Vector3(x, 0, 0);
		go.GetComponent<BoxCollider2D>().size = new Vector2(1, 3);
		new GameObject("Listener", typeof(AudioListener)).transform.SetParent(go.transform, false);
		MainPlayer player = go.AddComponent<MainPlayer>();
		player.visualsPrefab = new GameObject("Visuals").AddComponent<Animator>();
		go.SetActive(true);
		return player;
	}
}

public class AchievementJobTests : AchievementTest
{
	// From the start: Startup on a phone binds the agent; a player who meets a golden spirit checks its item on
	// "hope", hears it and hides it, and the cloud gets the checklist no sooner than 0.5 s later.
	[Fact]
	public void GoldenSpiritCaughtInALevelReachesTheCloud()
	{
		StartGame(true);
		GoldenSpirit spirit = null;
		SceneManager.RegisterScene(2, "L_denial_01", () =>
		{
			new GameObject("LevelManager").AddComponent<LevelManager>();
			Player(0);
			// At x 0.5 the spirit overlaps the player's box at x 0, so the catch needs no
			// movement.
			spirit = Spirit(0.5f, id: 3);
		});
		SceneManager.LoadScene(2);
		EngineLoop.RunFrames(20);

		Assert.True(spirit.isHidden);
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip != null && s.clip.name == "catch-golden-spirit");
		Assert.Equal(20.0, Trollpants.CloudOnce.Achievements.hope.Progress);
		// The checklist is saved as a bitmask: item 3 is 1 << 3 = 8. It is still unsaved 20 frames
		// in and saved 10 frames later.
		Assert.NotEqual("8", Saved("hope_stat"));
		EngineLoop.RunFrames(10);
		Assert.Equal("8", Saved("hope_stat"));
	}
}

public class AchievementRuleTests : AchievementTest
{
	static readonly Achievement counted = new Achievement("counted", 20, 4);

	[Fact]
	public void ProgressIgnoresAmountsBelowOneShowsEachCrossedIntervalAndUnlocksAtTheMaximum()
	{
		// 0 and -3 change nothing. 7 brings the count to 7, crossing 4; 2 brings 9, crossing 8; 1
		// brings 10 with no new interval. 30 caps the count at 20 and unlocks, with no show for 12
		// or 16.
		foreach (int amount in new[] { 0, -3, 7, 2, 1, 30 })
			counted.Progress(amount);

		Assert.Equal(new[] { "show 4", "show 8", "unlock counted" }, recorder.calls);
		Assert.Equal(20, counted.currentProgress);
	}

	[Fact]
	public void CheckItemCountsEachItemOnceAndUnlocksWhenAllAreChecked()
	{
		Achievement hope = InBetween.Achievements.A15_GoldenSpirits;
		// The first 3 shows 1 and the second 3 is ignored. Items 0, 1 and 2 show 2 to 4, and 4
		// completes the fifth item and unlocks. Item 7, after the unlock, leaves no call and no
		// bit, so the flags are 31, bits 0 to 4.
		foreach (int item in new[] { 3, 3, 0, 1, 2, 4, 7 })
			hope.CheckItem(item);

		Assert.Equal(new[] { "show 1", "show 2", "show 3", "show 4", "unlock hope" }, recorder.calls);
		Assert.Equal(31, hope.flags.Int);
	}

	[Fact]
	public void UnlockHappensOnce()
	{
		InBetween.Achievements.A11_Credits.Unlock();
		InBetween.Achievements.A11_Credits.Unlock();
		Assert.Equal(new[] { "unlock thanks" }, recorder.calls);
	}

	[Fact]
	public void AcceptanceLoopsCountOnlyPlayers()
	{
		AchievementAcceptanceLoops loop = Zone<AchievementAcceptanceLoops>();
		// The Rigidbody2D visitor is not counted; only the MainPlayer's entry raises progress to
		// 1.
		loop.SendMessage("OnTriggerEnter2D", Other<Rigidbody2D>());
		loop.SendMessage("OnTriggerEnter2D", Other<MainPlayer>());
		Assert.Equal(1, InBetween.Achievements.A12_AcceptanceLoops.currentProgress);
	}

	[Theory]
	[InlineData(null, true)]
	[InlineData("false", true)]
	[InlineData("true", false)]
	public void DeathlessUnlocksYodoOnlyWhileNoDeathIsRecorded(string hasDied, bool yodo)
	{
		// A missing HasDied and "false" both count as no death recorded.
		if (hasDied != null)
			StorageInspector.repository.SetString("HasDied", hasDied);
		AchievementDeathless end = Zone<AchievementDeathless>();
		// A MainPlayer reaching the end unlocks nothing; only the StoryPlayer's entry does.
		end.SendMessage("OnTriggerEnter2D", Other<MainPlayer>());
		Assert.Empty(recorder.calls);

		end.SendMessage("OnTriggerEnter2D", Other<StoryPlayer>());
		Assert.True(InBetween.Achievements.A06_Acceptance.wasUnlocked);
		Assert.Equal(yodo, InBetween.Achievements.A07_Deathless.wasUnlocked);
	}

	[Theory]
	[InlineData(-1, 0, AchievementDefyGravity.Direction.Left, true)]
	[InlineData(1, 0, AchievementDefyGravity.Direction.Left, false)]
	[InlineData(0, 1, AchievementDefyGravity.Direction.Up, true)]
	public void DefyGravityUnlocksAtItsGravityAngle(float x, float y, AchievementDefyGravity.Direction direction, bool unlocked)
	{
		// The unlock happens when the zone's direction matches the level gravity: (-1, 0) matches
		// Left and (0, 1) matches Up, while (1, 0) does not match Left.
		new GameObject("LevelManager").AddComponent<LevelManager>().gravityVector = new Vector2(x, y);
		AchievementDefyGravity zone = Zone<AchievementDefyGravity>();
		zone.direction = direction;
		zone.SendMessage("OnTriggerEnter2D", Other<MainPlayer>());
		Assert.Equal(unlocked, InBetween.Achievements.A10_GravityZoneJump.wasUnlocked);
	}

	[Theory]
	[InlineData(UnlockAchievement.UnlockCondition.OnLoad, 0)]
	[InlineData(UnlockAchievement.UnlockCondition.OnTriggered, 1)]
	[InlineData(UnlockAchievement.UnlockCondition.OnTriggerZoneEnter, 2)]
	public void UnlockAchievementUnlocksOnItsConditionOnly(UnlockAchievement.UnlockCondition condition, int step)
	{
		UnlockAchievement unlock = Zone<UnlockAchievement>();
		unlock.achievementID = "shortcut";
		unlock.unlockCondition = condition;
		Switch plate = Zone<Switch>();
		plate.targets = new[] { unlock.gameObject };
		// The steps run in order: one engine frame, then the Switch pressed (it targets the unlock
		// object), then a player entering the unlock zone. For step 1, OnTriggered, the flag is
		// false after the frame and true after both the press and the entry. An unlock is never
		// undone by a later step.
		System.Action[] steps = { EngineLoop.RunFrame, () => plate.SendMessage("OnTriggerEnter2D", Other<MainPlayer>()), () => unlock.SendMessage("OnTriggerEnter2D", Other<MainPlayer>()) };
		for (int i = 0; i < steps.Length; i++)
		{
			steps[i]();
			Assert.Equal(i >= step, InBetween.Achievements.A14_Denial07Shortcut.wasUnlocked);
		}
	}

	[Fact]
	public void GoldenSpiritIsCollectedOnceAndOnlyByAPlayerWhileVisible()
	{
		GoldenSpirit hidden = Spirit(5, hidden: true, id: 1);
		GoldenSpirit spirit = Spirit(0, id: 2);
		// The spirit with id 1 is hidden, so the player's touch is ignored, and the Rigidbody2D
		// visitor is no player.
		hidden.SendMessage("OnTriggerEnter2D", Other<MainPlayer>());
		spirit.SendMessage("OnTriggerEnter2D", Other<Rigidbody2D>());
		Assert.Empty(recorder.calls);

		spirit.SendMessage("OnTriggerEnter2D", Other<MainPlayer>());
		// Showing the spirit again and re-entering adds no second show, so one spirit counts once.
		// Flags 4 is bit 2, for id 2, and the particles stop after the catch.
		spirit.SetHidden(false);
		spirit.SendMessage("OnTriggerEnter2D", Other<MainPlayer>());
		Assert.Equal(new[] { "show 1" }, recorder.calls);
		Assert.Equal(4, InBetween.Achievements.A15_GoldenSpirits.flags.Int);
		Assert.False(spirit.GetComponentInChildren<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void SpiritShowsByDistanceAndOnTriggerForItsRevealTime()
	{
		GoldenSpirit spirit = Spirit(0, hidden: true);
		HideSpiritByProximity near = new GameObject("Near").AddComponent<HideSpiritByProximity>();
		near.spirit = spirit;
		// With a reveal distance of 2 the spirit shows while the object is 3 away and hides at 1,
		// so it hides only when close. The script is disabled before the trigger half below.
		near.minRevealDistance = 2;
		near.transform.position = new Vector3(3, 0, 0);
		EngineLoop.RunFrame();
		Assert.False(spirit.isHidden);
		near.transform.position = new Vector3(1, 0, 0);
		EngineLoop.RunFrame();
		Assert.True(spirit.isHidden);
		near.enabled = false;

		ShowSpiritOnTrigger show = new GameObject("Switch").AddComponent<ShowSpiritOnTrigger>();
		show.spirit = spirit;
		show.revealTime = 1;
		Switch plate = Zone<Switch>();
		plate.targets = new[] { show.gameObject };
		Collider2D crate = Other<MainPlayer>();
		// Enter then exit presses and releases the plate at once. 45 frames later the spirit still
		// shows and by 55 it hides, bracketing the reveal time of 1.
		plate.SendMessage("OnTriggerEnter2D", crate);
		plate.SendMessage("OnTriggerExit2D", crate);
		EngineLoop.RunFrames(45);
		Assert.False(spirit.isHidden);
		EngineLoop.RunFrames(10);
		Assert.True(spirit.isHidden);
	}

	[Fact]
	public void SpiritShowsForAPlayerAndHidesWhenItsMarkerMoves()
	{
		GoldenSpirit spirit = Spirit(0, hidden: true);
		ShowSpirit show = Zone<ShowSpirit>();
		show.spirit = spirit;
		// A non-player visitor leaves the spirit hidden.
		show.SendMessage("OnTriggerEnter2D", Other<Rigidbody2D>());
		Assert.True(spirit.isHidden);
		show.SendMessage("OnTriggerEnter2D", Other<MainPlayer>());
		Assert.False(spirit.isHidden);

		DisableSpiritOnMovement marker = new GameObject("Marker").AddComponent<DisableSpiritOnMovement>();
		marker.spirit = spirit;
		// This frame runs the marker at its start position. After it, a move of 0.05 keeps the
		// spirit shown, while a move of 0.2 hides it and disables the marker.
		EngineLoop.RunFrame();
		marker.transform.position = new Vector3(0.05f, 0, 0);
		EngineLoop.RunFrame();
		Assert.False(spirit.isHidden);
		marker.transform.position = new Vector3(0.2f, 0, 0);
		EngineLoop.RunFrame();
		Assert.True(spirit.isHidden);
		Assert.False(marker.enabled);
	}
}

public class AchievementCloudTests : AchievementTest
{
	[Fact]
	public void AgentUnlocksAndStoresProgressAndFlagsInTheGeneratedClasses()
	{
		// CloudOnceAgent replaces the recorder, so calls reach the generated cloud achievements,
		// and 30 frames give the delayed save time to land.
		Achievement.Agent = new CloudOnceAgent();
		InBetween.Achievements.A02_Denial.Unlock();
		InBetween.Achievements.A13_DeathCount.Progress(40);
		InBetween.Achievements.A09_AllMindImages.CheckItem(1);
		InBetween.Achievements.A09_AllMindImages.CheckItem(6);
		EngineLoop.RunFrames(30);

		Assert.True(Trollpants.CloudOnce.Achievements.denial.IsUnlocked);
		Assert.True(InBetween.Achievements.A02_Denial.wasUnlocked);
		Assert.Equal(40.0, Trollpants.CloudOnce.Achievements.fate.Progress);
		Assert.Equal(10.0, Trollpants.CloudOnce.Achievements.memories.Progress);
		// fate stores its count as text. memories stores its checked items as a bitmask: items 1
		// and 6 give 2 + 64 = 66.
		Assert.Equal("40", Saved("fate_stat"));
		Assert.Equal("66", Saved("memories_stat"));
	}

	// Unscaled time: a paused game (time scale 0) saves as well.
	[Fact]
	public void CloudPushWaitsHalfASecondAndThenTenSecondsBetweenSaves()
	{
		Achievement.Agent = new CloudOnceAgent();
		Time.timeScale = 0;
		InBetween.Achievements.A13_DeathCount.Progress();
		// The first save lands between 24 and 26 frames after the change. The next two changes are
		// still unsaved 490 frames later and are saved as "3" within 20 more, so both land in one
		// save.
		EngineLoop.RunFrames(24);
		Assert.Null(Saved("fate_stat"));
		EngineLoop.RunFrames(2);
		Assert.Equal("1", Saved("fate_stat"));

		InBetween.Achievements.A13_DeathCount.Progress();
		InBetween.Achievements.A13_DeathCount.Progress();
		EngineLoop.RunFrames(490);
		Assert.Equal("1", Saved("fate_stat"));
		EngineLoop.RunFrames(20);
		Assert.Equal("3", Saved("fate_stat"));
	}

	[Theory]
	[InlineData(10, 40, 40)]
	[InlineData(50, 40, 50)]
	[InlineData(10, 100, 100)]
	public void SyncKeepsTheHigherCount(int local, int cloud, int count)
	{
		// The cloud side is loaded from the file before the agent syncs, and the local count is
		// set directly.
		File.WriteAllText(CloudFile, "{\"fate_stat\":\"" + cloud + "\"}");
		Trollpants.CloudOnce.Cloud.Provider.Storage.Load();
		InBetween.Achievements.A13_DeathCount.currentProgress = local;
		CloudOnceAgent agent = new CloudOnceAgent();
		Achievement.Agent = agent;
		agent.Sync(true);
		EngineLoop.RunFrames(30);

		// The larger count wins and only 100 unlocks. Local 10 with cloud 40 gives 40; 50 with 40
		// gives 50; 10 with 100 gives 100 and the unlock. The result is also written back as
		// fate_stat.
		Assert.Equal(count, InBetween.Achievements.A13_DeathCount.currentProgress);
		Assert.Equal(count == 100, InBetween.Achievements.A13_DeathCount.wasUnlocked);
		Assert.Equal(count.ToString(), Saved("fate_stat"));
	}

	[Fact]
	public void SyncTakesCloudUnlocksPushesLocalOnesAndJoinsChecklists()
	{
		// The cloud checklist 6 holds items 1 and 2. Local item 0 joins them to 7, three items in
		// all.
		File.WriteAllText(CloudFile, "{\"memories_stat\":\"6\"}");
		Trollpants.CloudOnce.Cloud.Provider.Storage.Load();
		// anger is unlocked only in the cloud and denial only locally, so each side must take the
		// other's unlock.
		Trollpants.CloudOnce.Achievements.anger.Unlock();
		InBetween.Achievements.A02_Denial.wasUnlocked = true;
		InBetween.Achievements.A09_AllMindImages.CheckItem(0);
		CloudOnceAgent agent = new CloudOnceAgent();
		Achievement.Agent = agent;
		agent.Sync(true);
		EngineLoop.RunFrames(30);

		Assert.True(InBetween.Achievements.A03_Anger.wasUnlocked);
		Assert.True(Trollpants.CloudOnce.Achievements.denial.IsUnlocked);
		Assert.Equal(3, InBetween.Achievements.A09_AllMindImages.currentProgress);
		Assert.Equal("7", Saved("memories_stat"));
		Assert.True(Achievement.synced);
	}
}
