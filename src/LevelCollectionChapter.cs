/*
 * A serializable chapter: a display name and its ordered levels, counted by levelCount.
 */
using System.Collections.Generic;

[System.Serializable]
public class LevelCollectionChapter
{
	public string displayName;
	public List<LevelCollectionLevel> levels = new List<LevelCollectionLevel>();

	public int levelCount
	{
		get { return levels.Count; }
	}
}
