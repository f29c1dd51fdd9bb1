using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chapters and levels of the game, kept in the prefab Resources/LevelCollection.
/// </summary>
public class LevelCollectionContainer : MonoBehaviour
{
	public List<LevelCollectionChapter> chapters = new List<LevelCollectionChapter>();


	public static LevelCollectionContainer LoadByPrefab()
	{
		return Instantiate(Resources.Load<GameObject>("LevelCollection")).GetComponent<LevelCollectionContainer>();
	}

	public void Load()
	{
		chapters = Resources.Load<GameObject>("LevelCollection").GetComponent<LevelCollectionContainer>().chapters;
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
