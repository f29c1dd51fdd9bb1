using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The chapters and levels of the game, read from Resources/LevelCollection.json.
/// </summary>
public class LevelCollectionContainer : MonoBehaviour
{
	public List<LevelCollectionChapter> chapters = new List<LevelCollectionChapter>();


	public static LevelCollectionContainer LoadByPrefab()
	{
		LevelCollectionContainer container = new GameObject("LevelCollection").AddComponent<LevelCollectionContainer>();
		container.Load();
		return container;
	}

	/// <summary>
	/// A level's scene has the level's name.
	/// </summary>
	public void Load()
	{
		chapters.Clear();
		TextAsset data = Resources.Load<TextAsset>("LevelCollection");
		using (JsonDocument document = JsonDocument.Parse(data.text))
		{
			foreach (JsonElement chapterData in document.RootElement.GetProperty("chapters").EnumerateArray())
			{
				LevelCollectionChapter chapter = new LevelCollectionChapter();
				chapter.displayName = chapterData.GetProperty("displayName").GetString();
				foreach (JsonElement levelData in chapterData.GetProperty("levels").EnumerateArray())
				{
					LevelCollectionLevel level = new LevelCollectionLevel();
					level.name = levelData.GetProperty("name").GetString();
					level.guid = levelData.GetProperty("guid").GetString();
					level.id = levelData.GetProperty("id").GetInt32();
					level.scene.name = level.name;
					chapter.levels.Add(level);
				}
				chapters.Add(chapter);
			}
		}
	}

	/// <summary>
	/// The first level, in chapter order, that matches; null when none does.
	/// </summary>
	public LevelCollectionLevel Find(System.Predicate<LevelCollectionLevel> match)
	{
		foreach (LevelCollectionChapter chapter in chapters)
		{
			LevelCollectionLevel level = chapter.levels.Find(match);
			if (level != null)
			{
				return level;
			}
		}
		return null;
	}

	public string GetSceneGUIDById(int id)
	{
		LevelCollectionLevel level = Find(l => l.id == id);
		return level == null ? null : level.guid;
	}
}
