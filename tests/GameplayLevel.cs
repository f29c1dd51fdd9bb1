using System.Linq;
using UnityEngine;

// Builds small puzzle levels in code, as a scene would hold them, for the gameplay tests.
public abstract class GameplayTest : GameTest
{
	protected LevelManager level;

	protected GameplayTest()
	{
		level = new GameObject("LevelManager").AddComponent<LevelManager>();
	}

	protected static GameObject Block(string name, float x, float y, float w, float h, string layer = "Static Level", string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		go.layer = LayerMask.NameToLayer(layer);
		go.tag = tag;
		go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		return go;
	}

	// An inactive object with a body and a box, for adding and setting components before SetActive(true).
	protected static GameObject Body(string name, float x, float y, float w, float h, string layer)
	{
		GameObject go = Block(name, x, y, w, h, layer);
		go.SetActive(false);
		go.AddComponent<Rigidbody2D>();
		return go;
	}

	// A 1x3 player standing on whatever lies below (x, y).
	protected static T Spawn<T>(float x, float y) where T : Player
	{
		GameObject go = Body(typeof(T).Name, x, y, 1, 3, "Player");
		new GameObject("Listener", typeof(AudioListener)).transform.SetParent(go.transform, false);
		T player = go.AddComponent<T>();
		player.visualsPrefab = Resources.Load<GameObject>("Prefabs/PlayerVisuals").GetComponent<Animator>();
		go.SetActive(true);
		return player;
	}

	protected static MainPlayer OnFloor(float x = 0)
	{
		Block("Floor", 0, -0.5f, 40, 1);
		return Spawn<MainPlayer>(x, 2);
	}

	protected static bool Played(string clip)
	{
		return Object.FindObjectsOfType<AudioSource>().Any(s => s.clip != null && s.clip.name == clip);
	}

	protected static void Frames(int n)
	{
		EngineLoop.RunFrames(n);
	}

	protected static FaceBox Box(float x, float y)
	{
		GameObject go = Body("FaceBox", x, y, 1, 1, "Solid Objects");
		go.AddComponent<Animator>();
		FaceBox box = go.AddComponent<FaceBox>();
		go.SetActive(true);
		return box;
	}

	protected static GameObject Trigger(string name, float x, float y, float w, float h, string tag = "DeathTrigger")
	{
		GameObject go = Block(name, x, y, w, h, "Default", tag);
		go.GetComponent<BoxCollider2D>().isTrigger = true;
		return go;
	}

	protected static AutomatedPlatform Platform(Vector2 from, Vector2 to, float duration)
	{
		GameObject go = Body("Platform", from.x, from.y, 4, 1, "Semi-Kinematic");
		go.GetComponent<Rigidbody2D>().isKinematic = true;
		new GameObject("dyn_wheel").transform.SetParent(go.transform, false);
		BoxCollider2D riders = go.AddComponent<BoxCollider2D>();
		riders.size = new Vector2(4, 1.2f);
		riders.isTrigger = true;
		AutomatedPlatform platform = go.AddComponent<AutomatedPlatform>();
		platform.startPosition = from;
		platform.endPosition = to;
		platform.duration = duration;
		platform.easingParameter = 1;
		go.SetActive(true);
		return platform;
	}

	protected static GoldenSpirit Spirit(float x, float y)
	{
		GameObject go = Trigger("Spirit", x, y, 1, 1, "Untagged");
		go.SetActive(false);
		go.AddComponent<AudioSource>();
		new GameObject("Particles", typeof(ParticleSystem)).transform.SetParent(go.transform, false);
		new GameObject("dyn_hopeLight").transform.SetParent(go.transform, false);
		GoldenSpirit spirit = go.AddComponent<GoldenSpirit>();
		go.SetActive(true);
		return spirit;
	}

	// A switch on a floor of its own at x -30, holding targets while a body is on it, and a crate beside it.
	protected static FaceBox Switch(params Component[] targets)
	{
		Block("SwitchFloor", -30, -0.5f, 8, 1);
		Trigger("Switch", -30, 0.25f, 2, 0.5f, "Untagged").AddComponent<Switch>().targets = targets.Select(t => t.gameObject).ToArray();
		return Box(-33, 0.5f);
	}

	// Puts the crate on the switch or back beside it.
	protected static void Press(FaceBox crate, bool on)
	{
		crate.transform.position = new Vector3(on ? -30 : -33, 0.5f, 0);
		Frames(1);
	}

	// A zone whose gravity points along its own down, turned by angle degrees.
	protected static GravityZone Zone(float x, float y, float w, float h, float angle)
	{
		GameObject go = Trigger("Zone", x, y, w, h, "Untagged");
		go.SetActive(false);
		go.transform.rotation = Quaternion.Euler(0, 0, angle);
		go.GetComponent<BoxCollider2D>().size = angle % 180 == 0 ? new Vector2(w, h) : new Vector2(h, w);
		foreach (string part in new[] { "Base", "Lines", "Background" })
			new GameObject(part).transform.SetParent(go.transform, false);
		new GameObject("Particles", typeof(ParticleSystem)).transform.SetParent(go.transform, false);
		GravityZone zone = go.AddComponent<GravityZone>();
		go.SetActive(true);
		return zone;
	}
}
