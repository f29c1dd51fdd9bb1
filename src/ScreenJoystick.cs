using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

/// <summary>
/// Implements a virtual joystick.
/// Derived classes implement the individual behaviour.
/// 
/// This script creates a TouchpadCanvas from the Resources folder.
/// Touchpad bases and sticks are features of TouchpadCanvas.
/// </summary>

public class ScreenJoystick : MonoBehaviour
{
	/// <summary>
	/// Shared by both fade curves in HideJoystick; lowering it speeds up the fade.
	/// </summary>
	protected const float c_fadeOutDuration = 0.5f;

	public enum ScreenSide
	{
		Left,
		Right
	};
	[Tooltip("The side of the screen on which touches are registered for this joystick")]
	public ScreenSide screenSide;

	/// <summary>
	/// Screen-space rectangle in pixels; only touches that begin inside it are captured. Left
	/// covers 0–45% of the width, right 55–100%, so the middle 10% belongs to neither side.
	/// </summary>
	protected Rect touchZone;
	/// <summary>
	/// Static so that every joystick shares one canvas; only the first Awake instantiates it.
	/// </summary>
	protected static GameObject touchpadCanvas; // The base canvas that contains the two virtual analog sticks

	protected Image baseGfx;
	protected Image stickGfx;
	/// <summary>
	/// Static and computed once; -1 marks it as not yet read. Inch-based settings in derived
	/// classes multiply by it.
	/// </summary>
	protected static float screenPPI = -1f;
	public bool isSetup = false;

	[HideInInspector]
	public Vector2 output = Vector2.zero;
	/// <summary>
	/// Id of the finger this joystick owns, or -1 when free; only one finger is tracked at a time.
	/// </summary>
	protected int currentFingerId = -1;

	// Use this for initialization
	void Awake()
	{
		// The joystick and its canvas survive scene loads, so a new scene must not add another
		// instance of the same side.
		DontDestroyOnLoad(gameObject);

		// Instantiate the TouchpadCanvas, this is the base canvas containing the analog control elements: two bases and two sticks
		if (touchpadCanvas == null)
		{
			touchpadCanvas = Instantiate(Resources.Load("Prefabs/TouchpadCanvas")) as GameObject;
			DontDestroyOnLoad(touchpadCanvas);
		}

		// Determine the screen's pixels per inch. 300 if not specified by the OS
		if (screenPPI < 0)
		{
			screenPPI = Screen.dpi;
			// Screen.dpi can be 0 when the platform does not report it, which would make every
			// inch-based distance zero.
			if (screenPPI <= 0)
				screenPPI = 300;
		}
    }

	/// <summary>
	/// Expects resolution as {width, height} in pixels. ShowJoystick stays hidden until this has
	/// been called once, because it sets isSetup.
	/// </summary>
	public void UpdateTouchzone(int[] resolution)
	{
		if (screenSide == ScreenSide.Left)
			touchZone = new Rect(0f, 0f, resolution[0] * 0.45f, resolution[1]);
		else if (screenSide == ScreenJoystick.ScreenSide.Right)
			touchZone = new Rect(resolution[0] * 0.55f, 0, resolution[0] * 0.45f, resolution[1]);

		isSetup = true;
	}

	/// <summary>
	/// Releases the finger and hides both images at once, so re-enabling never resumes a stale
	/// touch.
	/// </summary>
	public void OnDisable()
	{
		currentFingerId = -1;
		output = Vector2.zero;
		SetImageAlpha(baseGfx, 0f);
		SetImageAlpha(stickGfx, 0f);
	}
	// Use this for initialization
	void Start()
	{
		if (screenSide == ScreenSide.Left)
		{
			baseGfx = touchpadCanvas.transform.FindChild("LeftBase").GetComponent<Image>();
			stickGfx = touchpadCanvas.transform.FindChild("LeftStick").GetComponent<Image>();
			touchZone = new Rect(0, 0, Screen.width * 0.45f, Screen.height);
		}
		else if (screenSide == ScreenJoystick.ScreenSide.Right)
		{
			baseGfx = touchpadCanvas.transform.FindChild("RightBase").GetComponent<Image>();
			stickGfx = touchpadCanvas.transform.FindChild("RightStick").GetComponent<Image>();
			touchZone = new Rect(Screen.width * 0.55f, 0, Screen.width * 0.45f, Screen.height);

			// On the right side only the base is drawn; the stick image stays disabled.
			stickGfx.enabled = false;
		}

		SetImageAlpha(baseGfx, 0f);
		SetImageAlpha(stickGfx, 0f);
	}

	// Update is called once per frame
	void Update()
	{
		// While no finger is held, the images fade out a little more each frame instead of
		// vanishing at once.
		if (currentFingerId < 0)
			ResetJoystick();

		// Touches are checked in order, so if two new touches begin in the zone in the same frame,
		// the earlier index wins.
		for (int i = 0; i < Input.touchCount; ++i)
		{
			// Don't consume more than one touch. This makes it possible to have two joysticks on both sides
			if (HandleTouch(Input.GetTouch(i)))
				break;
		}
	}

	/// <summary>
	/// Returns true when this joystick consumed the touch, which stops the scan in Update.
	/// </summary>
	bool HandleTouch(Touch touch)
	{
		// Touch ended
		if (touch.fingerId == currentFingerId)
		{
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				currentFingerId = -1;
				EndTouch(touch);				
			}
			else { // Touch held
				UpdateTouch(touch);
			}

			return true;
		}
		// Touch started
		else if (currentFingerId < 0 && touch.phase == TouchPhase.Began) // only allow one touch for joystick
		{
            // A touch beginning outside the zone is left for the other joystick.
            if (touchZone.Contains(touch.position))
			{
				currentFingerId = touch.fingerId;
				BeginTouch(touch);

				return true;
			}
		}

		return false;
	}

	protected virtual void BeginTouch(Touch touch)
	{
		ShowJoystick(touch.position);
		output = Vector2.zero;
	}
	protected virtual void UpdateTouch(Touch touch)
	{
		stickGfx.transform.position = touch.position;
		// Raw pixel offset from the base; derived classes remap or replace it.
		output = touch.position - (Vector2)baseGfx.transform.position;
	}
	protected virtual void EndTouch(Touch touch)
	{
		output = Vector2.zero;
	}

	protected virtual void ResetJoystick()
	{
		HideJoystick();
		output = Vector2.zero;
	}

	// atPosition is a point in screen space where we want the joystick to appear
	protected void ShowJoystick(Vector2 atPosition)
	{
		// Before UpdateTouchzone has run, touches are still tracked but the images are not shown.
		if (!isSetup)
			return;

		SetImageAlpha(baseGfx, 0.5f);
		SetImageAlpha(stickGfx, 1f);
		
		Transform baseTransform = baseGfx.transform, stickTransform = stickGfx.transform;
		Vector3 newPosition = atPosition;
		
		stickTransform.position = newPosition;
		baseTransform.position  = newPosition;
	}

	protected void HideJoystick()
	{
		// The base starts at alpha 0.5, so half the per-second rate empties it in the same 0.5 s
		// as the stick, which starts at 1.
		SetImageAlpha(baseGfx, Mathf.MoveTowards(baseGfx.color.a, 0f, 0.5f * Time.deltaTime / c_fadeOutDuration)); // hack: this fades out in 0.5 seconds, no matter what the input alpha value is
		SetImageAlpha(stickGfx, Mathf.MoveTowards(stickGfx.color.a, 0f, Time.deltaTime     / c_fadeOutDuration));
	}

	/// <summary>
	/// Color is a struct, so it must be copied, changed and written back.
	/// </summary>
	protected void SetImageAlpha(Image image, float value)
	{
		Color col = image.color;
		col.a = value;
		image.color = col;
	}

	[Conditional("DEBUG")]
	protected void Log(string message)
	{
		UnityEngine.Debug.Log("[ScreenJoystick] " + message);
	}
}
