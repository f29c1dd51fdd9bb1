// Stand-in for the Unity engine: devices the host drives (Input, Screen, Application, Cursor) and Debug logging.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Unity's Stationary phase (value 2) is not defined here.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	// Host setters: SetAxis, PressButton/ReleaseButton, SetTouches, and the settable touchSupported and
	// mousePresent. A press reads as "down" during the next frame only.
	public static class Input
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> held = new HashSet<string>(), pendDown = new HashSet<string>();
		static HashSet<string> down = new HashSet<string>();
		static Touch[] touchList = new Touch[0];
		public static bool touchSupported { get; set; }
		public static bool mousePresent { get; set; } = true;

		public static void SetAxis(string name, float value) => axes[name] = value;
		public static void PressButton(string name) { held.Add(name); pendDown.Add(name); }
		public static void ReleaseButton(string name) => held.Remove(name);
		public static void SetTouches(params Touch[] touches) => touchList = (Touch[])touches.Clone();

		/// <summary>
		/// An axis that was never set reads 0 here, where Unity throws an ArgumentException for an
		/// axis not set up in the Input Manager.
		/// </summary>
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
		public static float GetAxisRaw(string axisName) => GetAxis(axisName);
		/// <summary>
		/// Likewise, a button name that is not set up gives false here instead of Unity's
		/// exception.
		/// </summary>
		public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
		public static bool GetMouseButtonDown(int button) => GetButtonDown("mouse " + button);
		public static Touch[] touches => (Touch[])touchList.Clone();
		public static int touchCount => touchList.Length;
		public static Touch GetTouch(int index) => touchList[index];

		internal static void BeginFrame()
		{
			down = new HashSet<string>(pendDown); pendDown.Clear();
		}
		internal static void EndFrame() => down.Clear();
		internal static void ResetDevice()
		{
			axes.Clear(); held.Clear(); pendDown.Clear(); down.Clear();
			touchList = new Touch[0]; touchSupported = false; mousePresent = true;
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	// Host setters: SetSize(width, height), dpi.
	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static float dpi { get; set; } = 96f;
		public static bool fullScreen { get; set; } = true;
		/// <summary>
		/// A fixed list whatever the screen size, where Unity reports the display's supported
		/// modes.
		/// </summary>
		public static Resolution[] resolutions => new[] { R(1280, 720), R(1366, 768), R(1600, 900), R(1920, 1080) };
		static Resolution R(int w, int h) => new Resolution { width = w, height = h };
		public static void SetResolution(int width, int height, bool fullscreen) { SetSize(width, height); fullScreen = fullscreen; }
		public static void SetSize(int width, int height) { Screen.width = width; Screen.height = height; }
		internal static void ResetDevice() { SetSize(1920, 1080); dpi = 96f; fullScreen = true; }
	}

	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	// Host setters: SetMobile(bool), SetConsole(bool). Quit is recorded (quitRequested); Quit and OpenURL are logged.
	public static class Application
	{
		static bool mobile, console;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => mobile;
		public static bool isConsolePlatform => console;
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static bool quitRequested { get; private set; }
		public static void SetMobile(bool isMobile) => mobile = isMobile;
		public static void SetConsole(bool isConsole) => console = isConsole;
		/// <summary>
		/// Unlike a Unity player, which closes, the program keeps running, so the host has to check
		/// quitRequested.
		/// </summary>
		public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
		internal static void ResetDevice() { mobile = false; console = false; quitRequested = false; Debug.isDebugBuild = false; }
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
	}

	// Log/LogWarning write to standard output, LogError/LogException to standard error; drawing calls do nothing.
	public static class Debug
	{
		public static bool isDebugBuild { get; set; }
		static void Write(LogType type, object message, string trace = "")
		{
			string text = message?.ToString() ?? "Null";
			if (type == LogType.Log) Console.WriteLine(text);
			else if (type == LogType.Warning) Console.WriteLine("Warning: " + text);
			else Console.Error.WriteLine((type == LogType.Exception ? "Exception: " : "Error: ") + text + (trace.Length > 0 ? "\n" + trace : ""));
		}
		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
	}
}
