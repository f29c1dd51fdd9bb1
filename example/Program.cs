using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host: it does what Unity does for the game. It registers the build's scenes (built in code,
// since scene files are not written), loads scene 0, runs frames while it sets the device input,
// and prints what the game's own classes did.
public static class Program
{
	static GameObject visualsPrefab;

	public static int Main()
	{
		// A fresh save for every run, so the run is the same each time.
		string save = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", save + "-prefs.txt");
		Environment.SetEnvironmentVariable("CLOUDONCE_PATH", save + "-cloud.json");
		visualsPrefab = Resources.Load<GameObject>("Prefabs/PlayerVisuals");
		SceneManager.RegisterScene(0, "L_Startup", BuildStartup);
		foreach (LevelCollectionChapter chapter in ProgressManager.lCollection.chapters)
		{
			foreach (LevelCollectionLevel level in chapter.levels)
			{
				SceneManager.RegisterScene(level.id, level.name, level.name.Contains("_story_") ? (Action)BuildStoryLevel : BuildLevel);
			}
		}

		SceneManager.LoadScene(0);
		Watch(30);
		if (!MenuShown())
			return Fail("no main menu");

		// Submit on the main menu: its first item is Continue.
		Input.PressButton("Submit");
		Watch(30);

		// The story level: walk to the way out, then tap its button.
		if (!Walk(1f, () => GameObject.Find("Player").transform.position.x > 4f, 300))
			return Fail("the story player did not reach the exit");
		Input.SetAxis("LeftRight", 0f);
		ExecuteEvents.Execute(GameObject.Find("ExitButton"), new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
		Watch(250);

		// A puzzle level: turn gravity up, then walk until the players meet.
		if (LevelManager.Instance() == null)
			return Fail("no puzzle level loaded");
		Input.SetAxis("GravityUpDown", 1f);
		Watch(5);
		Input.SetAxis("GravityUpDown", 0f);
		Watch(60);
		if (!Walk(1f, () => !GameObject.Find("MirrorPlayer").GetComponent<Collider2D>().enabled, 300))
			return Fail("the players did not meet");
		Input.SetAxis("LeftRight", 0f);
		Watch(200);
		System.IO.File.Delete(save + "-prefs.txt");
		return SceneManager.GetActiveScene().buildIndex == 3 ? 0 : Fail("the next level did not load");
	}

	// ---- What the game did, as the host sees it ----

	static string sceneName = "", progress = "", lastPlayed = "";
	static Vector2 gravity;
	static bool menuShown, menuOpen, merged, completed;

	static void Watch(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			EngineLoop.RunFrame();
			Report();
		}
	}

	static bool Walk(float axis, Func<bool> until, int maxFrames)
	{
		Input.SetAxis("LeftRight", axis);
		for (int i = 0; i < maxFrames; i++)
		{
			Watch(1);
			if (until())
				return true;
		}
		return false;
	}

	static void Report()
	{
		Scene scene = SceneManager.GetActiveScene();
		if (scene.name != sceneName)
		{
			sceneName = scene.name;
			Console.WriteLine("level loaded: " + scene.name + " (build index " + scene.buildIndex + ")");
			gravity = LevelManager.Instance() != null ? LevelManager.Instance().gravityVector : Vector2.zero;
			merged = completed = false;
		}
		if (MenuShown() != menuShown)
		{
			menuShown = !menuShown;
			Console.WriteLine(menuShown ? "menu shown: Main" : "menu hidden");
		}
		if (MenuActivator.isOpen != menuOpen)
		{
			menuOpen = !menuOpen;
			Console.WriteLine(menuOpen ? "menu opened" : "menu closed: Continue chosen");
		}
		LevelManager level = LevelManager.Instance();
		if (level != null)
		{
			if (level.gravityVector != gravity)
			{
				gravity = level.gravityVector;
				Player player = GameObject.Find("MainPlayer").GetComponent<Player>();
				Console.WriteLine("gravity turned to " + gravity + ", player rotated to " + Mathf.RoundToInt(player.transform.eulerAngles.z) + " degrees");
			}
			MirrorPlayer mirror = GameObject.FindObjectOfType<MirrorPlayer>();
			if (!merged && mirror != null && !mirror.GetComponent<Collider2D>().enabled)
			{
				merged = true;
				Console.WriteLine("players merged");
			}
			if (!completed && level.freezeObjects && merged)
			{
				completed = true;
				Console.WriteLine("level completed");
			}
		}
		string p = StorageInspector.repository == null ? "" : StorageInspector.repository.GetString("InBetweenProgress");
		string l = StorageInspector.repository == null ? "" : StorageInspector.repository.GetString("InBetweenLastPlayedLevel");
		if (p != progress || l != lastPlayed)
		{
			progress = p;
			lastPlayed = l;
			Console.WriteLine("progress stored: levels reached " + p + ", last played " + l);
		}
	}

	static bool MenuShown()
	{
		GameObject main = GameObject.Find("Menu/Main");
		return main != null && main.activeInHierarchy;
	}

	static int Fail(string what)
	{
		Console.WriteLine("failed: " + what);
		return 1;
	}

	// ---- The build's scenes ----

	static GameObject Make(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	static void Solid(string name, Vector2 center, Vector2 size)
	{
		GameObject go = new GameObject(name);
		go.layer = LayerMask.NameToLayer("Static Level");
		go.transform.position = center;
		go.AddComponent<BoxCollider2D>().size = size;
	}

	// L_Startup: the game's Startup and a main menu whose first item is Continue.
	static void BuildStartup()
	{
		new GameObject("Startup").AddComponent<Startup>();
		GameObject menu = Make("Menu", Vector3.zero);
		menu.AddComponent<MenuAudio>();
		menu.AddComponent<UIMenu>();
		foreach (string panel in new[] { "Main", "LevelSelection", "Options", "NewGame" })
			Make(panel, Vector3.zero, menu.transform);
		GameObject item = Make("Continue", Vector3.zero, menu.transform.GetChild(0));
		item.AddComponent<MenuManagerItem>();
		item.AddComponent<Button>();
		item.AddComponent<ContinueFromMenu>();
		item.SetActive(true);
		menu.SetActive(true);
	}

	// A puzzle level: a closed room, the main player on the floor and its mirror image facing it.
	static void BuildLevel()
	{
		Room();
		new GameObject("LevelManager").AddComponent<LevelManager>();
		Player(Make("MainPlayer", new Vector3(-4f, 1.6f, 0f)), typeof(MainPlayer), false);
		Player(Make("MirrorPlayer", new Vector3(4f, 1.6f, 0f)), typeof(MirrorPlayer), true);
	}

	static void Room()
	{
		Solid("Floor", new Vector2(0f, -0.5f), new Vector2(24f, 1f));
		Solid("Ceiling", new Vector2(0f, 8.5f), new Vector2(24f, 1f));
		Solid("WallLeft", new Vector2(-12.5f, 4f), new Vector2(1f, 10f));
		Solid("WallRight", new Vector2(12.5f, 4f), new Vector2(1f, 10f));
	}

	static void Player(GameObject go, Type type, bool inverted)
	{
		go.layer = LayerMask.NameToLayer("Player");
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 3f);
		Player player = (Player)go.AddComponent(type);
		player.visualsPrefab = visualsPrefab.GetComponent<Animator>();
		player.invertedControls = inverted;
		Make("Listener", go.transform.position, go.transform).AddComponent<AudioListener>();
		go.transform.GetChild(0).gameObject.SetActive(true);
		go.SetActive(true);
	}

	// The story level: its manager, the story player and the way out with its button.
	static void BuildStoryLevel()
	{
		Room();
		new GameObject("StoryManager").AddComponent<StoryManager>();
		GameObject go = Make("Player", new Vector3(-6f, 1.5f, 0f));
		go.layer = LayerMask.NameToLayer("Player");
		go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 3f);
		go.AddComponent<AudioListener>();
		StoryPlayerGFX gfx = go.AddComponent<StoryPlayerGFX>();
		gfx.playerGFX.Add(new StoryPlayerGFX.PlayerGFX { id = StoryPlayerGFX.GFXID.Default, puppet = visualsPrefab });
		go.AddComponent<StoryPlayer>();
		go.SetActive(true);

		GameObject exit = Make("ExitButton", new Vector3(6f, 1f, 0f));
		exit.AddComponent<Button>();
		exit.AddComponent<TouchActionButton>().exitGate = exit.AddComponent<ExitGate>();
		exit.SetActive(true);
	}
}
