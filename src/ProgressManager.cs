using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The level collection, the levels reached and the last played level. Progress is kept in
/// StorageInspector.repository; an id of -1 stands for the level of the active scene.
/// </summary>
public static class ProgressManager
{
	private const string ProgressKey = "InBetweenProgress";
	private const string LastPlayedKey = "InBetweenLastPlayedLevel";

	private static LevelCollectionContainer levels;
	private static ProgressCollection progress;


	public static LevelCollectionContainer lCollection
	{
		get
		{
			if (levels == null)
			{
				Load();
			}
			return levels;
		}
	}

	public static ProgressCollection pCollection
	{
		get
		{
			if (levels == null)
			{
				Load();
			}
			return progress;
		}
		set
		{
			progress = value;
		}
	}

	/// <summary>
	/// Reads the level collection and the saved progress again; saved levels no longer in the
	/// collection are dropped.
	/// </summary>
	public static void Load()
	{
		levels = LevelCollectionContainer.LoadByPrefab();
		Object.DontDestroyOnLoad(levels.gameObject);
		progress = new ProgressCollection(levels);
		foreach (string guid in StorageInspector.repository.GetString(ProgressKey, "").Split(';'))
		{
			LevelCollectionLevel level = levels.Find(l => l.guid == guid);
			if (level != null)
			{
				progress.Add(level);
			}
		}
	}

	private static LevelCollectionLevel GetLevel(int id)
	{
		if (id == -1)
		{
			id = SceneManager.GetActiveScene().buildIndex;
		}
		return lCollection.Find(l => l.id == id);
	}

	/// <summary>
	/// Records the level as reached; levels outside the collection are ignored.
	/// </summary>
	public static void AddLevel(int id)
	{
		LevelCollectionLevel level = GetLevel(id);
		if (level != null && !pCollection.Contains(level.guid))
		{
			pCollection.Add(level);
			StorageInspector.repository.SetString(ProgressKey, pCollection.ToString());
		}
	}

	public static void SetLastPlayedLevel(int id)
	{
		LevelCollectionLevel level = GetLevel(id);
		if (level != null)
		{
			StorageInspector.repository.SetString(LastPlayedKey, level.guid);
		}
	}

	/// <summary>
	/// The id of the last played level, or of the level after it when next is set; -1 when there
	/// is none.
	/// </summary>
	public static int ContinueFromLastPlayed(bool next)
	{
		string guid = StorageInspector.repository.GetString(LastPlayedKey, "");
		LevelCollectionLevel level = lCollection.Find(l => l.guid == guid);
		if (level == null)
		{
			return -1;
		}
		return next ? GetNextLevel(level.id, false).id : level.id;
	}

	/// <summary>
	/// The level after the given one in collection order. After the last level it is the first
	/// one when wrap is set, otherwise a level with id -1, as it is for an unknown build index.
	/// </summary>
	public static LevelCollectionLevel GetNextLevel(int buildIndex, bool wrap)
	{
		bool found = false;
		foreach (LevelCollectionChapter chapter in lCollection.chapters)
		{
			foreach (LevelCollectionLevel level in chapter.levels)
			{
				if (found)
				{
					return level;
				}
				found = level.id == buildIndex;
			}
		}
		if (found && wrap)
		{
			return lCollection.chapters[0].levels[0];
		}
		return new LevelCollectionLevel();
	}

	public static void Delete()
	{
		StorageInspector.repository.DeleteKey(ProgressKey);
		StorageInspector.repository.DeleteKey(LastPlayedKey);
		progress = new ProgressCollection(lCollection);
	}
}
