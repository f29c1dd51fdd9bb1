/*
 * Builds story levels from a ground, trigger zones and a player, and walks the player with the
 * LeftRight axis one frame at a time. The tests check what each zone does to the player's look,
 * speed and walking, and to the camera, music, colours and active objects. They also check how the
 * exit gate, the leave overlay and progress recording behave. Ground, Player and Zone put
 * everything on one line: the ground's top is at y 0, and zones are 4 tall around y 0.5.
 * StoryLevel registers three build scenes and loads the story level, whose content comes from its
 * caller; Overlay builds on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Story levels. A story scene here: a ground, zones, and a StoryPlayer with its looks (puppets).
public class StoryTests : GameTest
{
	/// <summary>
	/// Each player gets one puppet for every look in this list.
	/// </summary>
	static StoryPlayerGFX.GFXID[] looks = { StoryPlayerGFX.GFXID.Default, StoryPlayerGFX.GFXID.Anger };

	internal static void Ground()
	{
		GameObject ground = new GameObject("Ground");
		// Centred at y -0.5 with height 1, the ground's top sits at y 0, so a player collider 1
		// tall rests with its centre at 0.5.
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.AddComponent<BoxCollider2D>().size = new Vector2(200f, 1f);
	}

	internal static StoryPlayer Player(float x, bool inverted = false)
	{
		GameObject go = new GameObject("StoryPlayer");
		// The player stays inactive until its looks and controls are set, so StoryPlayerGFX and
		// StoryPlayer wake with them in place.
		go.SetActive(false);
		go.layer = LayerMask.NameToLayer("Player");
		// The player starts 3 units up and drops onto the ground in the first frames.
		go.transform.position = new Vector3(x, 3f, 0f);
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1f);
		go.AddComponent<AudioListener>();
		StoryPlayerGFX gfx = go.AddComponent<StoryPlayerGFX>();
		foreach (StoryPlayerGFX.GFXID id in looks)
		{
			GameObject puppet = new GameObject("Puppet" + id);
			puppet.SetActive(false);
			puppet.AddComponent<Animator>();
			puppet.AddComponent<Puppet2D_GlobalControl>();
			gfx.playerGFX.Add(new StoryPlayerGFX.PlayerGFX { id = id, puppet = puppet });
		}
		StoryPlayer player = go.AddComponent<StoryPlayer>();
		player.invertedControls = inverted;
		go.SetActive(true);
		return player;
	}

	internal static T Zone<T>(float x, float width) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.position = new Vector3(x, 0.5f, 0f);
		// A zone at x with width w covers x - w/2 to x + w/2; Zone(5, 4) spans 3 to 7.
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, 4f);
		return go.AddComponent<T>();
	}

	// Walks with LeftRight until x passes target (or frames run out).
	static void WalkTo(StoryPlayer player, float target)
	{
		Input.SetAxis("LeftRight", target > player.transform.position.x ? 1f : -1f);
		// Keeps stepping while the player is still short of target in the direction held. Passing
		// the target ends the loop, and so does the limit of 500 frames.
		for (int i = 0; i < 500 && (target > player.transform.position.x) == (Input.GetAxis("LeftRight") > 0f); i++)
		{
			EngineLoop.RunFrame();
		}
		Input.SetAxis("LeftRight", 0f);
	}

	[Theory]
	[InlineData(false, 7f)]
	[InlineData(true, -7f)]
	public void StoryPlayerWalksOnTheGroundAndFacesItsWay(bool inverted, float distance)
	{
		Ground();
		StoryPlayer player = Player(0f, inverted);
		EngineLoop.RunFrame();
		Assert.Equal(0.5f, player.transform.position.y, 3);

		// With inverted controls the same positive axis walks left, so after 50 frames the player
		// is at -7 instead of 7, facing the way it went.
		Input.SetAxis("LeftRight", 1f);
		EngineLoop.RunFrames(50);
		Assert.Equal(distance, player.transform.position.x, 1);
		Assert.Equal(0.5f, player.transform.position.y, 3);
		Assert.Equal(distance < 0f, player.GetFacing().x < 0f);

		// Two frames of the opposite axis are enough to turn the facing round.
		Input.SetAxis("LeftRight", -1f);
		EngineLoop.RunFrames(2);
		Assert.Equal(distance > 0f, player.GetFacing().x < 0f);
	}

	// The player walks through the zone to beyond it, then back in: re-entry keeps the look saved first.
	[Theory]
	[InlineData(0f, 8f, 4.5f)]
	[InlineData(10f, 2f, 5.5f)]
	public void ChangePlayerGFXSwapsLookAndSpeedBySideOfZone(float start, float changed, float back)
	{
		Ground();
		// The zone spans 3 to 7. Walking from 0 to 8 crosses it left to right, and from 10 to 2
		// right to left. Either way the player ends outside with the Anger look at speed 3, and
		// stepping back in restores Default at speed 7.
		ChangePlayerGFX zone = Zone<ChangePlayerGFX>(5f, 4f);
		zone.newSpeed = 3f;
		zone.walk = true;
		StoryPlayer player = Player(start);
		StoryPlayerGFX gfx = player.GetComponent<StoryPlayerGFX>();
		EngineLoop.RunFrame();

		WalkTo(player, changed);
		EngineLoop.RunFrame();
		Assert.Equal(StoryPlayerGFX.GFXID.Anger, gfx.currentID);
		Assert.Equal(3f, player.runSpeed);
		Assert.True(player.GetAnimator().GetBool("Walk"));
		// After the swap, the player's animator must be the one on the active puppet.
		Assert.Same(gfx.animator, player.GetComponentInChildren<Animator>());

		WalkTo(player, back);
		EngineLoop.RunFrame();
		Assert.Equal(StoryPlayerGFX.GFXID.Default, gfx.currentID);
		Assert.Equal(7f, player.runSpeed);
	}

	// A zone that only makes the player walk clears the walk again on the way back.
	[Fact]
	public void ChangePlayerGFXRestoresNotWalkingOnTheWayBack()
	{
		Ground();
		ChangePlayerGFX zone = Zone<ChangePlayerGFX>(5f, 4f);
		// This zone keeps the Default look and only sets walking.
		zone.changeTo = StoryPlayerGFX.GFXID.Default;
		zone.walk = true;
		StoryPlayer player = Player(0f);
		EngineLoop.RunFrame();
		WalkTo(player, 8f);
		EngineLoop.RunFrame();
		Assert.True(player.GetAnimator().GetBool("Walk"));
		WalkTo(player, 4.5f);
		EngineLoop.RunFrame();
		Assert.False(player.GetAnimator().GetBool("Walk"));
	}

	[Fact]
	public void ChangePlayerSpeedSetsRunSpeedOnEntry()
	{
		Ground();
		Zone<ChangePlayerSpeed>(3f, 1f).speed = 2f;
		StoryPlayer player = Player(0f);
		WalkTo(player, 3f);
		EngineLoop.RunFrame();
		Assert.Equal(2f, player.runSpeed);
		// The run animation speed is expected to be 0.2 for run speed 2.
		Assert.Equal(0.2f, player.GetAnimator().GetFloat("runAnimSpeed"), 3);
	}

	// Puts the player at x inside a zone it has walked into, for one physics step.
	static void StandAt(StoryPlayer player, float x)
	{
		// Moves the player without input and keeps its height, so the fade values depend only on
		// x.
		player.transform.position = new Vector3(x, player.transform.position.y, 0f);
		EngineLoop.RunFrame();
	}

	[Fact]
	public void FadeZonesFollowThePlayerAcrossTheirZone()
	{
		Ground();
		StoryPlayer player = Player(0f);
		StoryCamera camera = new GameObject("Camera").AddComponent<StoryCamera>();
		camera.cameraOffset = new Vector2(0f, 1f);
		FadeCameraOffset offset = Zone<FadeCameraOffset>(4f, 4f);
		offset.offset = new Vector2(2f, 3f);
		Zone<StoryCameraZoom>(4f, 4f).zoom = 20f;
		Zone<FadeMusicPitch>(4f, 4f).targetPitch = 0.5f;
		FadeObjectColor color = Zone<FadeObjectColor>(4f, 4f);
		color.color = Color.black;
		color.colorObject = new GameObject("Painted");
		MeshRenderer painted = new GameObject("Child").AddComponent<MeshRenderer>();
		painted.transform.parent = color.colorObject.transform;

		WalkTo(player, 2.5f);
		// At x 3 the player is a quarter of the way into zones spanning 2 to 6, so each fade is at
		// 0.25. Offset (0,1) toward (2,3) gives (0.5,1.5), pitch 1 toward 0.5 gives 0.875, and
		// white toward black gives grey 0.75. Distance 12.5 fits a linear move from 10 toward zoom
		// 20.
		StandAt(player, 3f);
		Assert.Equal(new Vector2(0.5f, 1.5f), camera.cameraOffset);
		Assert.Equal(12.5f, camera.distance);
		Assert.Equal(0.875f, AudioManager.Instance().GetMusicPitch());
		Assert.Equal(new Color(0.75f, 0.75f, 0.75f, 1f), painted.material.color);
		EngineLoop.RunFrame();
		// One frame later the camera is at player x 3 plus 0.5, player y 0.5 plus 1.5, and z at
		// minus the distance.
		Assert.Equal(new Vector3(3.5f, 2f, -12.5f), camera.transform.position);
	}

	[Theory]
	[InlineData(FadeBase.Mode.ZeroOne, 0f, 3f, 0.25f)]
	[InlineData(FadeBase.Mode.OneZero, 0f, 3f, 0.75f)]
	[InlineData(FadeBase.Mode.ZeroOneZero, 0f, 3f, 0.7071f)]
	[InlineData(FadeBase.Mode.OneZeroOne, 0f, 3f, 0.2929f)]
	[InlineData(FadeBase.Mode.ZeroOne, 8f, 5f, 0.25f)]
	public void FadeModesMapThePlayerPositionAndEntrySide(FadeBase.Mode mode, float start, float x, float expected)
	{
		Ground();
		StoryPlayer player = Player(start);
		StoryCamera camera = new GameObject("Camera").AddComponent<StoryCamera>();
		FadeCameraOffset fade = Zone<FadeCameraOffset>(4f, 4f);
		fade.mode = mode;
		fade.offset = Vector2.right;
		WalkTo(player, start < 4f ? 2.5f : 5.5f);
		// The zone spans 2 to 6, and t is the fraction crossed from the entry side: 0.25 in every
		// row (x 3 from the left, x 5 from the right). ZeroOne gives t and OneZero gives 1 - t.
		// ZeroOneZero gives 0.7071, which equals sin(0.25π), and OneZeroOne gives 1 minus that.
		StandAt(player, x);
		Assert.Equal(expected, camera.cameraOffset.x, 3);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ActivateGameobjectsSetsTargetsAndTheirChildren(bool activate)
	{
		Ground();
		StoryPlayer player = Player(0f);
		ActivateGameobjects zone = Zone<ActivateGameobjects>(3f, 1f);
		// This zone's collider is a trigger, so the player walks into it, and WalkTo stops at x 3
		// inside it.
		zone.GetComponent<BoxCollider2D>().isTrigger = true;
		zone.activate = activate;
		GameObject target = new GameObject("Target");
		GameObject child = new GameObject("Child");
		child.transform.parent = target.transform;
		// Target and child both start in the opposite state, so the test sees the zone set each of
		// them.
		target.SetActive(!activate);
		child.SetActive(!activate);
		zone.targets = new List<GameObject> { target };
		WalkTo(player, 3f);
		Assert.Equal(activate, target.activeSelf);
		Assert.Equal(activate, child.activeSelf);
	}

	// Build scenes: 0 L_Startup and 2 L_denial_01 (empty), 1 the story level L_denial_story_00 built by story.
	internal static void StoryLevel(System.Action story)
	{
		// Scenes 0 and 2 are empty; scene 2 is where completing the story level leads.
		SceneManager.RegisterScene(0, "L_Startup", () => { });
		SceneManager.RegisterScene(1, "L_denial_story_00", story);
		SceneManager.RegisterScene(2, "L_denial_01", () => { });
		SceneManager.LoadScene(1);
	}

	[Fact]
	public void ExitGateCompletesTheStoryLevelOnceThenTheNextLoads()
	{
		Button button = null;
		StoryLevel(() =>
		{
			new GameObject("StoryManager").AddComponent<StoryManager>();
			GameObject go = new GameObject("ActionButton", typeof(Button));
			go.AddComponent<TouchActionButton>().exitGate = new GameObject("ExitGate").AddComponent<ExitGate>();
			button = go.GetComponent<Button>();
		});
		// The level after the next: a second completion would load it.
		SceneManager.RegisterScene(3, "L_denial_02_m", () => { });
		int loads = 0;
		SceneManager.sceneLoaded += (scene, mode) => loads++;
		EngineLoop.RunFrame();
		// Loading the story level records level 1 as reached.
		Assert.True(ProgressManager.pCollection.Contains(ProgressManager.lCollection.GetSceneGUIDById(1)));

		// Two clicks 30 frames apart complete the level only once. The light fades to 0 while the
		// story scene stays, then exactly one load brings in the next scene, with the camera fade
		// at 1.
		button.onClick.Invoke();
		EngineLoop.RunFrames(30);
		button.onClick.Invoke();
		EngineLoop.RunFrames(60);
		Assert.Equal(0f, LightFade.level);
		Assert.Equal("L_denial_story_00", SceneManager.GetActiveScene().name);
		EngineLoop.RunFrames(80);
		Assert.Equal("L_denial_01", SceneManager.GetActiveScene().name);
		Assert.Equal(1, loads);
		Assert.Equal(1f, CameraFade.level);
	}

	// The overlay of a story level: LeaveGame with its ui and the level's player.
	static LeaveGame Overlay(bool showOnStart, bool disguise = false)
	{
		LeaveGame leave = null;
		StoryLevel(() =>
		{
			Ground();
			GameObject go = new GameObject("LeaveGame");
			// The object stays inactive until ui, player and flags are set, so LeaveGame starts
			// with them in place.
			go.SetActive(false);
			leave = go.AddComponent<LeaveGame>();
			leave.ui = new GameObject("ui");
			leave.player = Player(0f);
			leave.ShowOnStart = showOnStart;
			leave.disguiseAsLevel = disguise;
			go.SetActive(true);
		});
		EngineLoop.RunFrame();
		return leave;
	}

	[Fact]
	public void LeaveGameOverlayClosesAndHandsInputBack()
	{
		LeaveGame leave = Overlay(true);
		Assert.True(leave.ui.activeSelf);
		// Opening the overlay takes input from the player and stalls both UIMenu and GoToMenu;
		// Continue hands them back.
		LeaveGame.SetUIActive();
		Assert.False(leave.player.useInput);
		Assert.True(UIMenu.stalled && GoToMenu.stalled);
		leave.Continue();
		Assert.False(leave.ui.activeSelf);
		Assert.True(leave.player.useInput);
		Assert.False(UIMenu.stalled || GoToMenu.stalled);

		MenuActivator.Initialize(true);
		EngineLoop.RunFrame();
		LeaveGame.SetUIActive();
		// With the menu set up for a level, the Menu button closes the overlay without opening the
		// menu.
		Input.PressButton("Menu");
		EngineLoop.RunFrame();
		Assert.False(leave.ui.activeSelf);
		Assert.True(leave.player.useInput);
		Assert.False(MenuActivator.isOpen);
		// LeaveGame.inactive is still false after 19 more frames and true after 21.
		EngineLoop.RunFrames(19);
		Assert.False(LeaveGame.inactive);
		EngineLoop.RunFrames(2);
		Assert.True(LeaveGame.inactive);
	}

	[Fact]
	public void LeaveGameOpenMenuLoadsStartup()
	{
		LeaveGame leave = Overlay(true);
		leave.OpenMenu();
		EngineLoop.RunFrames(3);
		Assert.Equal("L_Startup", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TouchingLeaveGameQuits()
	{
		LeaveGame leave = Overlay(false);
		// A collider at x 3 lets the player walk into the overlay object, which makes the
		// application ask to quit.
		leave.gameObject.AddComponent<BoxCollider2D>();
		leave.transform.position = new Vector3(3f, 0.5f, 0f);
		Assert.False(leave.ui.activeSelf);
		WalkTo(leave.player, 3f);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void DisguisedLevelRecordsItsLevel()
	{
		Overlay(false, true);
		// With disguiseAsLevel set, loading the story level records it as last played and reached,
		// the way a level would be.
		Assert.Equal(1, ProgressManager.ContinueFromLastPlayed(false));
		Assert.True(ProgressManager.pCollection.Contains(ProgressManager.lCollection.GetSceneGUIDById(1)));
	}
}
