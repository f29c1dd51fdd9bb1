using System.Collections.Generic;

/// <summary>
/// The levels reached so far, by chapter in the order of the level collection. A chapter is listed
/// only once one of its levels is reached.
/// </summary>
public class ProgressCollection
{
	public List<LevelCollectionChapter> chapters = new List<LevelCollectionChapter>();

	private LevelCollectionContainer collection;
	private HashSet<string> reached = new HashSet<string>();


	public ProgressCollection(LevelCollectionContainer collection)
	{
		this.collection = collection;
	}

	public bool Contains(string guid)
	{
		return reached.Contains(guid);
	}

	public void Add(LevelCollectionLevel level)
	{
		reached.Add(level.guid);
		chapters.Clear();
		foreach (LevelCollectionChapter chapter in collection.chapters)
		{
			LevelCollectionChapter progress = new LevelCollectionChapter();
			progress.displayName = chapter.displayName;
			progress.levels = chapter.levels.FindAll(l => reached.Contains(l.guid));
			if (progress.levelCount > 0)
			{
				chapters.Add(progress);
			}
		}
	}

	/// <summary>
	/// How many levels before the given one are not reached yet.
	/// </summary>
	public int GetLevelsLeftCount(string guid)
	{
		int left = 0;
		foreach (LevelCollectionChapter chapter in collection.chapters)
		{
			foreach (LevelCollectionLevel level in chapter.levels)
			{
				if (level.guid == guid)
				{
					return left;
				}
				if (!reached.Contains(level.guid))
				{
					left++;
				}
			}
		}
		return left;
	}

	/// <summary>
	/// The guids of the reached levels in collection order, separated by ';'.
	/// </summary>
	public override string ToString()
	{
		List<string> guids = new List<string>();
		foreach (LevelCollectionChapter chapter in chapters)
		{
			foreach (LevelCollectionLevel level in chapter.levels)
			{
				guids.Add(level.guid);
			}
		}
		return string.Join(";", guids);
	}
}
