/*
 * Simulates touches frame by frame to check Startup's on-screen joysticks, the per-axis output of
 * TouchJoystick and SwipeJoystick, the messages of the SwipeGesture handler, and how the touch
 * buttons click, activate and tint. Each Touches call sets that frame's touch list and runs one
 * frame. A finger keeps its id across calls, and an empty call lifts every finger. Stick radii are
 * given in inches and are turned into pixels by multiplying with ppi. Stick builds a joystick
 * inactive, sets its fields, and sizes its touch zone to the screen before the first frame.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Touch controls: Startup's joysticks, the swipe handler and the touch buttons.
public class TouchTests : GameTest
{
	const float ppi = 96f;	// Screen.dpi after a reset, read once by the first joystick

	static Touch T(int id, float x, float y, TouchPhase phase)
	{
		// Only id, position and phase are set; every other Touch field keeps its default.
		return new Touch { fingerId = id, position = new Vector2(x, y), phase = phase };
	}

	static void Touches(params Touch[] touches)
	{
		Input.SetTouches(touches);
		EngineLoop.RunFrame();
	}


	// A joystick as Startup adds it, with its fields set first.
	static T Stick<T>(ScreenJoystick.ScreenSide side, System.Action<T> set = null) where T : ScreenJoystick
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T stick = go.AddComponent<T>();
		stick.screenSide = side;
		if (set != null)
			set(stick);
		go.SetActive(true);
		stick.UpdateTouchzone(new[] { Screen.width, Screen.height });
		EngineLoop.RunFrame();
		return stick;
	}

	static Image Gfx(string name)
	{
		// The joysticks draw on an instantiated touchpad canvas, which is found by its clone name.
		return GameObject.Find("TouchpadCanvas(Clone)").transform.FindChild(name).GetComponent<Image>();
	}

	[Fact]
	public void StartupJoysticksFeedTheInput()
	{
		Screen.SetSize(1000, 500);
		Input.touchSupported = true;
		SceneManager.RegisterScene(0, "L_Startup", () => new GameObject("Startup").AddComponent<Startup>());
		SceneManager.LoadScene(0);
		EngineLoop.RunFrame();
		// stickRadius is in inches, so this gives the stick radius in pixels.
		float radius = Object.FindObjectOfType<TouchJoystick>().stickRadius * ppi;

		// Finger 1 on the left drives the movement stick and finger 2 on the right the gravity
		// swipe; the left base shows at half alpha while touched.
		Touches(T(1, 100, 100, TouchPhase.Began), T(2, 900, 100, TouchPhase.Began));
		Assert.Equal(0.5f, Gfx("LeftBase").color.a);
		// The left finger moves half a radius right, so LeftRight reads 0.5 and UpDown 0. The
		// right finger moves 30 px right and 5 up, a clear right swipe that sets GravityLeftRight
		// to 1 and reports it pressed.
		Touches(T(1, 100 + radius / 2, 100, TouchPhase.Moved), T(2, 930, 105, TouchPhase.Moved));

		Assert.Equal(0.5f, InputManager.GetAxis("LeftRight"), 3);
		Assert.Equal(0f, InputManager.GetAxis("UpDown"));
		Assert.Equal(1f, InputManager.GetAxis("GravityLeftRight"));
		Assert.True(InputManager.GetButtonDown("GravityLeftRight"));
	}

	[Theory]
	[InlineData(0.6f, 0.2f, false, 0.5f)]
	[InlineData(-0.6f, 0.2f, false, -0.5f)]
	[InlineData(0.6f, 0.2f, true, 1f)]
	[InlineData(0.1f, 0.2f, true, 0f)]
	[InlineData(3f, 0f, false, 1f)]
	public void StickOutputIsOffsetOverRadiusPastTheDeadZone(float radii, float deadZone, bool digital, float expected)
	{
		// Each axis is measured on its own: offset in radii, minus the dead zone, over one minus
		// the dead zone, clamped to ±1. Row one gives (0.6 - 0.2) / 0.8 = 0.5. Digital output
		// turns any value past the dead zone into ±1, while 0.1 stays inside it at 0. Three radii
		// clamp to 1.
		TouchJoystick stick = Stick<TouchJoystick>(ScreenJoystick.ScreenSide.Left, s => { s.stickRadius = 1; s.baseFollowRadius = 5; s.deadZone = deadZone; s.digitalOutput = digital; });
		Touches(T(0, 200, 200, TouchPhase.Began));
		Touches(T(0, 200 + radii * ppi, 200 + radii * ppi, TouchPhase.Moved));
		Assert.Equal(expected, stick.output.x, 3);
		Assert.Equal(expected, stick.output.y, 3);
		// Lifting the finger brings the output back to zero.
		Touches(T(0, 200, 200, TouchPhase.Ended));
		Assert.Equal(Vector2.zero, stick.output);
	}

	[Fact]
	public void BaseFollowsAFarFingerAndTheStickStaysWithinItsRadius()
	{
		Stick<TouchJoystick>(ScreenJoystick.ScreenSide.Left, s => { s.stickRadius = 0.5f; s.baseFollowRadius = 1; });
		Touches(T(0, 100, 100, TouchPhase.Began));
		// The finger is 3 inches right of the start and the follow radius is 1, so the base is
		// dragged to 2 inches. The stick sits its 0.5 inch radius from the base toward the finger,
		// at 2.5.
		Touches(T(0, 100 + 3 * ppi, 100, TouchPhase.Moved));
		Assert.Equal(new Vector3(100 + 2 * ppi, 100, 0), Gfx("LeftBase").transform.position);
		Assert.Equal(new Vector3(100 + 2.5f * ppi, 100, 0), Gfx("LeftStick").transform.position);
	}

	[Fact]
	public void OnlyTouchesBeginningInTheZoneAreTakenAndUpdateTouchzoneResizesIt()
	{
		Screen.SetSize(1000, 500);
		TouchJoystick stick = Stick<TouchJoystick>(ScreenJoystick.ScreenSide.Left, s => s.stickRadius = 1);
		// On a 1000-wide screen the left zone does not reach x 500, so a touch beginning there is
		// ignored even after it moves into the zone.
		Touches(T(0, 500, 100, TouchPhase.Began));
		Touches(T(0, 400, 100, TouchPhase.Moved));
		Assert.Equal(Vector2.zero, stick.output);

		// Resized to 2000 by 1000, the zone now takes x 500. Moving 100 px left, more than the 96
		// px radius, gives -1.
		stick.UpdateTouchzone(new[] { 2000, 1000 });
		Touches(T(1, 500, 100, TouchPhase.Began));
		Touches(T(1, 400, 100, TouchPhase.Moved));
		Assert.Equal(-1f, stick.output.x);
	}

	/// <summary>
	/// While the finger moves, 30 right and 14 up counts as a right swipe, but 30 right and 16 up
	/// does not. On release, 30 and 16 counts. A 5 px move is too short even on release.
	/// </summary>
	[Theory]
	[InlineData(30, 14, TouchPhase.Moved, 1, 0)]
	[InlineData(-14, -30, TouchPhase.Moved, 0, -1)]
	[InlineData(30, 16, TouchPhase.Moved, 0, 0)]
	[InlineData(30, 16, TouchPhase.Ended, 1, 0)]
	[InlineData(5, 0, TouchPhase.Ended, 0, 0)]
	public void SwipeNeedsLengthAndClearnessExceptOnRelease(float dx, float dy, TouchPhase phase, float x, float y)
	{
		Screen.SetSize(1000, 500);
		SwipeJoystick stick = Stick<SwipeJoystick>(ScreenJoystick.ScreenSide.Right);
		Touches(T(3, 800, 200, TouchPhase.Began));
		Touches(T(3, 800 + dx, 200 + dy, phase));
		Assert.Equal(new Vector2(x, y), stick.output);
	}

	class SwipeLog : MonoBehaviour
	{
		public List<string> messages = new List<string>();
		public SwipeGesture.Info swipe;
		void OnSwipeStart(SwipeGesture.Info info) { messages.Add("start"); }
		void OnSwiping(SwipeGesture.Info info) { messages.Add("swiping"); }
		void OnSwipeEnd(SwipeGesture.Info info) { messages.Add("end"); }
		void OnSwipe(SwipeGesture.Info info) { messages.Add("swipe"); swipe = info; }
	}

	// The finger goes through (100, 100) + axis * t for the given t, one frame each, then lifts.
	static SwipeLog Swipe(Vector2 axis, params float[] ts)
	{
		GameObject go = new GameObject("Swipe");
		go.SetActive(false);
		SwipeLog log = go.AddComponent<SwipeLog>();
		// The handler's messages go to go, where SwipeLog records them in order by method name.
		go.AddComponent<SwipeGesture.Handler>().messageReceiver = go;
		go.SetActive(true);
		for (int i = 0; i < ts.Length; i++)
			Touches(T(0, 100 + axis.x * ts[i], 100 + axis.y * ts[i], i == 0 ? TouchPhase.Began : TouchPhase.Moved));
		// An empty touch list lifts the finger and ends the gesture.
		Touches();
		return log;
	}

	[Theory]
	[InlineData(-1, 0, SwipeGesture.Info.Direction.Left)]
	[InlineData(0, 1, SwipeGesture.Info.Direction.Up)]
	public void SwipeHandlerSendsTheSwipeWithItsDirection(float x, float y, SwipeGesture.Info.Direction direction)
	{
		// Samples at 0, 20, 60 and 100 give start, two swiping frames, then end and swipe on
		// lifting. The direction is axis times 80, the travel from the sample at 20 to the last
		// one at 100.
		SwipeLog log = Swipe(new Vector2(x, y), 0, 20, 60, 100);
		Assert.Equal(new[] { "start", "swiping", "swiping", "end", "swipe" }, log.messages);
		Assert.Equal(direction, log.swipe.intention);
		Assert.Equal(new Vector2(x, y) * 80, log.swipe.direction);
	}

	[Theory]
	[InlineData(new float[] { 0, 2, 4, 6, 8, 10, 12, 14, 16, 18 })]	// too slow
	[InlineData(new float[] { 0, 10, 15 })]	// too short
	public void SlowOrShortSwipesEndWithoutASwipe(float[] ts)
	{
		SwipeLog log = Swipe(Vector2.right, ts);
		// Both gestures still send end; only the swipe message is withheld.
		Assert.Contains("end", log.messages);
		Assert.DoesNotContain("swipe", log.messages);
	}

	[Fact]
	public void ASlowSwipeThatTurnsBackEndsOnce()
	{
		// A finger that moves 2 and then back 1 gets start, one swiping and a single end.
		Assert.Equal(new[] { "start", "swiping", "end" }, Swipe(Vector2.right, 0, 2, 1).messages);
	}

	[Fact]
	public void ActionButtonClickIsReadOnceAndLeavesThroughItsExitGate()
	{
		new GameObject("StoryManager").AddComponent<StoryManager>().isLoadingRoom = true;
		GameObject go = new GameObject("Action");
		go.SetActive(false);
		go.AddComponent<Button>();
		TouchActionButton action = go.AddComponent<TouchActionButton>();
		action.exitGate = new GameObject("Exit").AddComponent<ExitGate>();
		go.SetActive(true);
		EngineLoop.RunFrame();

		// After one pointer click, clicked reads true once and false on the next read, and the
		// exit gate's level-complete clip is playing.
		ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
		Assert.True(action.clicked);
		Assert.False(action.clicked);
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "level-complete");
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ActivateOnMobileSwitchesItsObjectsOnOnlyOnMobile(bool mobile)
	{
		Application.SetMobile(mobile);
		GameObject button = new GameObject("Button");
		button.SetActive(false);
		// The listed button ends up active exactly when the platform is set to mobile.
		new GameObject("Mobile").AddComponent<ActivateOnMobile>().gameobjects = new[] { button };
		EngineLoop.RunFrame();
		Assert.Equal(mobile, button.activeSelf);
	}

	[Fact]
	public void PressingOneGroupTintsAllAndReleaseTintsBack()
	{
		GameObject root = new GameObject("Buttons");
		root.SetActive(false);
		UIMultipleButtonTint tint = root.AddComponent<UIMultipleButtonTint>();
		CanvasGroup pad = new GameObject("Pad").AddComponent<CanvasGroup>();
		pad.gameObject.AddComponent<EventTrigger>();
		CanvasGroup label = new GameObject("Label").AddComponent<CanvasGroup>();
		// groups is private, so the two CanvasGroups are set by reflection while the root is
		// inactive. The component then wakes with them and dims them to half alpha.
		typeof(UIMultipleButtonTint).GetField("groups", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tint, new[] { pad, label });
		root.SetActive(true);
		EngineLoop.RunFrame();
		Assert.Equal(0.5f, label.alpha);

		// Pointer down on the pad brings both groups to full alpha, and pointer up returns both to
		// 0.5.
		ExecuteEvents.Execute(pad.gameObject, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
		Assert.Equal(new[] { 1f, 1f }, new[] { pad.alpha, label.alpha });
		ExecuteEvents.Execute(pad.gameObject, new PointerEventData(null), ExecuteEvents.pointerUpHandler);
		Assert.Equal(new[] { 0.5f, 0.5f }, new[] { pad.alpha, label.alpha });
	}
}
