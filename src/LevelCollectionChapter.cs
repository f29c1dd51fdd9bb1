using System.Collections.Generic;

public class LevelCollectionChapter
{
	public string displayName;
	public List<LevelCollectionLevel> levels = new List<LevelCollectionLevel>();

	public int levelCount
	{
		get { return levels.Count; }
	}
}
