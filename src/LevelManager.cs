using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs a puzzle level: the level gravity, freezing, the state a death restores, and completion.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public const string BargainingChapter = "Bargaining";

	private static LevelManager instance;

	public Vector2 gravityVector = new Vector2(0f, -1f);
	/// <summary>
	/// Velocity added to each body per physics step.
	/// </summary>
	public float gravityAmount = 0.5f;
	public bool freezeObjects;
	/// <summary>
	/// Seconds from a death to the restore.
	/// </summary>
	public float restoreDelay = 2f;
	/// <summary>
	/// Seconds from completion to loading the next level.
	/// </summary>
	public float completeDelay = 2f;

	private Vector2 startGravity;
	private bool completed;
	private List<IResettable> resettables = new List<IResettable>();
	private List<byte[]> savedStates = new List<byte[]>();
	private List<GameObject> hiddenObjects = new List<GameObject>();


	public static LevelManager Instance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<LevelManager>();
		}
		return instance;
	}

	void Awake()
	{
		EventSystemInstance.Create();
		instance = this;
	}

	/// <summary>
	/// The level counts as reached and last played. The state is saved one physics step after every
	/// object has run its Start, once the zones have taken in the objects that start inside them.
	/// </summary>
	void Start()
	{
		MenuActivator.Initialize(true);
		ProgressManager.AddLevel(-1);
		ProgressManager.SetLastPlayedLevel(-1);
		Invoke("SaveState", Time.fixedDeltaTime);
	}

	public void SetGravity(Vector2 gravity)
	{
		gravityVector = gravity;
	}

	private void SaveState()
	{
		startGravity = gravityVector;
		resettables.Clear();
		savedStates.Clear();
		foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
		{
			IResettable resettable = behaviour as IResettable;
			if (resettable != null)
			{
				MemoryStream stream = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(stream);
				resettable.SaveObjectState(writer);
				writer.Flush();
				resettables.Add(resettable);
				savedStates.Add(stream.ToArray());
			}
		}
	}

	/// <summary>
	/// Hidden rather than destroyed, so a restore can bring the object back.
	/// </summary>
	public void SafeDestroyObject(GameObject obj)
	{
		obj.SetActive(false);
		hiddenObjects.Add(obj);
	}

	/// <summary>
	/// Counts the death and freezes the level; a second death before the restore is not counted.
	/// </summary>
	public void OnPlayerDeath(Player.CauseOfDeath reason, Player player)
	{
		if (freezeObjects || completed)
		{
			return;
		}
		InBetween.Achievements.A13_DeathCount.Progress();
		StorageInspector.repository.SetString("HasDied", "true");
		SetFrozen(true);
		Invoke("RestoreState", restoreDelay);
	}

	/// <summary>
	/// Hidden objects come back and bodies unfreeze before the saved states are read, so the
	/// restored states have the last word.
	/// </summary>
	private void RestoreState()
	{
		Shatterizer.FinishAll();
		foreach (GameObject obj in hiddenObjects)
		{
			if (obj != null)
			{
				obj.SetActive(true);
			}
		}
		hiddenObjects.Clear();
		SetFrozen(false);
		gravityVector = startGravity;

		for (int i = 0; i < resettables.Count; i++)
		{
			// Objects destroyed since the save are skipped.
			if ((resettables[i] as MonoBehaviour) != null)
			{
				resettables[i].RestoreObjectState(new BinaryReader(new MemoryStream(savedStates[i])));
			}
		}
	}

	private void SetFrozen(bool frozen)
	{
		freezeObjects = frozen;
		foreach (PhysicsSimulatedObject body in FindObjectsOfType<PhysicsSimulatedObject>())
		{
			if (frozen)
			{
				body.OnLevelFreeze();
			}
			else
			{
				body.OnLevelUnfreeze();
			}
		}
	}

	/// <summary>
	/// Runs once: the players stop, the next level is recorded as reached and last played, and it
	/// loads after completeDelay.
	/// </summary>
	public void OnLevelCompleted()
	{
		if (completed)
		{
			return;
		}
		completed = true;

		foreach (Player player in FindObjectsOfType<Player>())
		{
			player.OnLevelCompleted();
		}
		SetFrozen(true);

		int next = ProgressManager.GetNextLevel(SceneManager.GetActiveScene().buildIndex, false).id;
		if (next != -1)
		{
			ProgressManager.AddLevel(next);
			ProgressManager.SetLastPlayedLevel(next);
		}
		AudioManager.Instance().Play2D("level-complete");
		Invoke("LoadNextLevel", completeDelay);
	}

	private void LoadNextLevel()
	{
		int next = ProgressManager.GetNextLevel(SceneManager.GetActiveScene().buildIndex, false).id;
		// An id of -1 means there is no next level, so nothing loads.
		if (next != -1)
		{
			SceneLoader.Loader.Load(next, Lighting2D.ReInitialize);
		}
	}

	public bool IsBargainingLevel()
	{
		int id = SceneManager.GetActiveScene().buildIndex;
		foreach (LevelCollectionChapter chapter in ProgressManager.lCollection.chapters)
		{
			foreach (LevelCollectionLevel level in chapter.levels)
			{
				if (level.id == id)
				{
					return chapter.displayName == BargainingChapter;
				}
			}
		}
		return false;
	}
}
