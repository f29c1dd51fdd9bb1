using System.Collections.Generic;
using UnityEngine;

// The chapter menu: one UISelectors page per chapter of the collection, in order.
public class UILevelMenu : MonoBehaviour
{
	// True while the swipe handler is taking a swipe, so letting go doesn't press a button.
	public static bool swiping;

	static UILevelMenu instance;
	UISelectors[] pages;
	InputIntervalManager intervalManager;
	int active;

	// Down shows the next chapter's page, up the previous one; it stops at the first and last page.
	void Awake()
	{
		instance = this;
		intervalManager = new InputIntervalManager();
		intervalManager.OnUpDownPressed = (float v) =>
		{
			pages[active].pController.IsActive = false;
			active = Mathf.Clamp(active + (v < 0 ? 1 : -1), 0, pages.Length - 1);
			pages[active].pController.IsActive = true;
		};
	}

	// A chapter opens once one of its levels is reached; the chapter of the last played level is shown.
	// The header beside each page's selectors gets its chapter's name.
	void Start()
	{
		pages = GetComponentsInChildren<UISelectors>(true);
		List<LevelCollectionChapter> chapters = ProgressManager.lCollection.chapters;
		int lastPlayed = ProgressManager.ContinueFromLastPlayed(false);
		for (int i = 0; i < pages.Length && i < chapters.Count; i++)
		{
			pages[i].StartUpSelectors(chapters[i].levels);
			pages[i].transform.parent.GetComponentInChildren<HeaderElement>().StartUpHeader(chapters[i].displayName);
			bool reached = false;
			foreach (GameObject go in pages[i].buttons)
			{
				SelectorButton button = go.GetComponent<SelectorButton>();
				ChapterSelectorButton chapterButton = button as ChapterSelectorButton;
				if (ProgressManager.pCollection.Contains(button.level.guid))
				{
					reached = true;
					if (chapterButton != null)
						chapterButton.progress = 1f;
				}
				if (button.level.id == lastPlayed)
					active = i;
			}
			pages[i].pController.IsEnabled = reached;
		}
		for (int i = 0; i < pages.Length && i < chapters.Count; i++)
			pages[i].pController.IsActive = i == active;
	}

	void Update()
	{
		intervalManager.Update();
	}

	void OnHandlingSwipes()
	{
		swiping = true;
	}

	void OnNotHandlingSwipes()
	{
		swiping = false;
	}

	public static SelectorButton GetSelectedButtonFromActiveChapter()
	{
		foreach (UISelectors page in instance.pages)
		{
			SelectorButton button = page.pController != null ? page.pController.GetSelectedButton() : null;
			if (button != null)
				return button;
		}
		return null;
	}
}
