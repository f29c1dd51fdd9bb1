/*
 * Builds level-selection buttons for a list of levels. Each level gets an instance of one of three
 * prefabs chosen from its name, and its SelectorButton receives the level and a mind-image flag.
 * The finished list is handed to a PreviewController found under the parent. SelectButton forwards
 * to that controller, so StartUpSelectors must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UISelectors : MonoBehaviour
{
	public GameObject levelSelector;
	public GameObject storySelector;
	public GameObject endChapterSelector;

	public List<GameObject> buttons;
	public PreviewController pController = null;

	public void StartUpSelectors(List<LevelCollectionLevel> levels)
	{
		buttons = new List<GameObject>();
		for (int i = 0; i < levels.Count; i++)
		{
			var level = levels[i];
			GameObject go = null;
			var isStory = IsStoryLevel(level);

			if (isStory)
			{
				// Only a story level in the final position gets the end-of-chapter prefab; with 5
				// levels, only index 4 qualifies.
				if (i != levels.Count - 1)
				{
					go = Instantiate(storySelector, transform);
				}
				else
				{
					go = Instantiate(endChapterSelector, transform);
				}
			}
			else
			{
				go = Instantiate(levelSelector, transform);
			}

			//SENDS AS A REFERENCE BECAUSE SOME SCRIPTS ARE TOO LAZY TO STORE IT ANYWHERE BUT TRUST IT EXISTS WHEN ASKED FOR
			var btn = go.GetComponent<SelectorButton>();
			btn.level = level;

			// Story levels never get the mind-image flag, even when their name ends with _m.
			if (!isStory && HasMindImage(level))
			{
				btn.hasMindimage = true;
			}

			buttons.Add(go);
		}

		pController = transform.parent.GetComponentInChildren<PreviewController>();
		pController.SetPreviewControllerButtons(ButtonsAsSelectorButtons());
	}

	public void SelectButton(int index)
	{
		pController.SelectButton(index, false);
	}

	public bool IsStoryLevel(LevelCollectionLevel level)
	{
		return level.name.Contains("_story_");
	}

	public bool HasMindImage(LevelCollectionLevel level)
	{
		return level.name.EndsWith("_m");
	}

	public SelectorButton[] ButtonsAsSelectorButtons()
	{
		List<SelectorButton> result = new List<SelectorButton>();
		foreach (var itm in buttons)
		{
			result.Add(itm.GetComponent<SelectorButton>());
		}
		return result.ToArray();
	}
}
