using UnityEngine;

// The game's first script, on the startup scene (build index 0): sets the game going once and
// shows the main menu each time the scene loads.
public class Startup : MonoBehaviour
{
	public enum CloudProvider
	{
		CloudOnce,
		None
	}

	public enum QFXQuality
	{
		Minimal,
		Full
	}

	const string storageKey = "InBetween";
	const string storageDivider = "_";

	public static CloudProvider m_cloudProvider = CloudProvider.None;
	public static QFXQuality qfxQuality = QFXQuality.Full;
	// Kept across scenes, so the game is set going once; a reset of the whole game removes it.
	static GameObject started;

	// Awake, so the storage and the progress are in place before any script of the scene starts.
	void Awake()
	{
		if (started == null)
		{
			started = new GameObject("Started");
			DontDestroyOnLoad(started);
			SetUp();
		}
		MenuActivator.Initialize(false);
		MenuActivator.OpenMenu();
	}

	// Consoles save to the Xbox storage. Mobile devices save to CloudOnce and get the lighter effects; elsewhere
	// the Steam cloud wins when it is on.
	static void SetUp()
	{
		bool mobile = Application.isMobilePlatform;
		m_cloudProvider = mobile ? CloudProvider.CloudOnce : CloudProvider.None;
		qfxQuality = mobile ? QFXQuality.Minimal : QFXQuality.Full;

		if (Application.isConsolePlatform)
			StorageInspector.repository = new XboxStorageRepository(storageKey, storageDivider);
		else if (SteamManager.Initialized && SteamTest.IsCloudEnabled)
			StorageInspector.repository = new SteamRemoteRepository(storageKey, storageDivider);
		else if (m_cloudProvider == CloudProvider.CloudOnce)
			StorageInspector.repository = new CloudOnceRepository(storageKey, storageDivider);
		else
			StorageInspector.repository = new PlayerPrefsRepository(storageKey, storageDivider);

		InBetween.Achievements.Setup();
		if (m_cloudProvider == CloudProvider.CloudOnce)
		{
			CloudOnceAgent agent = new CloudOnceAgent();
			Achievement.Agent = agent;
			agent.Sync(true);
		}

		ProgressManager.Load();

		// Development builds show the scene name.
		if (Debug.isDebugBuild)
			DebugBuildInfo.Initialize();

		if (Input.touchSupported)
			CreateTouchControls();
	}

	// Each joystick keeps itself across scenes and brings in the TouchpadCanvas with its images.
	static void CreateTouchControls()
	{
		int[] resolution = { Screen.width, Screen.height };

		TouchJoystick move = new GameObject("MoveJoystick").AddComponent<TouchJoystick>();
		move.screenSide = ScreenJoystick.ScreenSide.Left;
		move.UpdateTouchzone(resolution);

		SwipeJoystick gravity = new GameObject("GravityJoystick").AddComponent<SwipeJoystick>();
		gravity.screenSide = ScreenJoystick.ScreenSide.Right;
		gravity.UpdateTouchzone(resolution);
	}

	public static void SetMouseCursor(bool visible)
	{
		Cursor.visible = visible;
	}
}
