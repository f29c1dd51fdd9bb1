using UnityEngine;
using UnityEngine.EventSystems;

// The one EventSystem of the game, kept across scenes, with the game's input module.
public static class EventSystemInstance
{
	public static EventSystem instance;

	public static void Create()
	{
		if (instance != null)
			return;

		GameObject go = new GameObject("EventSystem");
		Object.DontDestroyOnLoad(go);
		instance = go.AddComponent<EventSystem>();
		go.AddComponent<InBetweenInputModule>();
	}
}
