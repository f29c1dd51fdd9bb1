/*
 * Starts a fresh game from the menu. Submit begins at once when there is no progress worth
 * confirming; otherwise it switches the menu to the NewGame panel, whose answer comes back through
 * CreateNewGame, which also navigates back.
 */
using UnityEngine;

public class UINewGame : MonoBehaviour {

	public UIMenu menu;

	public void CreateNewGame(bool shouldCreate)
	{
		if (shouldCreate)
		{
			Create();
		}

		GoBack();
	}

	private void Create()
	{
		// Returns without doing anything when the level collection has no chapters or its first
		// chapter is empty, since chapters[0].levels[0] is read below.
		if (ProgressManager.lCollection.chapters.Count == 0 || ProgressManager.lCollection.chapters[0].levelCount == 0)
		{
			return;
		}
		StorageInspector.repository.SetString("HasDied", "false");

		ProgressManager.Delete();

		string LAST_PLAYED_LEVEL = "InBetween_InBetweenLastPlayedLevel";
		string PROGRESS_STRING = "InBetween_InBetweenProgress";
		if (PlayerPrefs.HasKey(LAST_PLAYED_LEVEL))
		{
			PlayerPrefs.DeleteKey(LAST_PLAYED_LEVEL);
		}
		if (PlayerPrefs.HasKey(PROGRESS_STRING))
		{
			PlayerPrefs.DeleteKey(PROGRESS_STRING);
		}

		var firstLevel = ProgressManager.lCollection.chapters[0].levels[0]; // firstLevel is story level 0 

		// Progress is rebuilt from the level collection with only the first level added before its
		// scene starts loading.
		ProgressManager.pCollection = new ProgressCollection(ProgressManager.lCollection);
		ProgressManager.AddLevel(firstLevel.id);
		StorageInspector.repository.SetString("InBetweenLastPlayedLevel", firstLevel.guid);
		AudioManager.Instance().PlayMusic(null, 0f, false);
		MenuActivator.CloseMenu(false);
		SceneLoader.Loader.Load(firstLevel.id, Lighting2D.ReInitialize);
	}

	public void Submit()
	{
		// If the first chapter's progress holds a single level, there is nothing to lose, so no
		// confirmation is asked.
		if (ProgressManager.pCollection.chapters.Count == 0
			|| ProgressManager.pCollection.chapters[0].levelCount == 1)
		{
			Create();
		}
		else
		{
			UIMenu.activeState = (int)UIMenu.States.NewGame;
		}
	}

	void GoBack()
	{
		menu.GoBack();
	}
}
