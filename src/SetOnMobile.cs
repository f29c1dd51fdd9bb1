using UnityEngine;

public abstract class SetOnMobile : MonoBehaviour {
#if UNITY_EDITOR
#pragma warning disable 219	
#endif

	public GameObject[] gameobjects;
	public bool activateScriptOnConsoles;
	private void Start() {
		if(!Application.isMobilePlatform && !(activateScriptOnConsoles && Application.isConsolePlatform))
			return;

		if(!HasGameobjects()) {
			//use this gameobject when none are assigned
			gameobjects = new GameObject[1];
			gameobjects[0] = transform.gameObject;
		}

		if(HasGameobjects()) {
			//apply to each gameobject
			foreach(GameObject gameobject in gameobjects) {
				Set(gameobject);
			}
		}
	}

	private bool HasGameobjects() {
		return gameobjects != null && gameobjects.Length > 0;
	}

	public abstract void Set(GameObject go);

#if UNITY_EDITOR
#pragma warning restore 219	
#endif
}
