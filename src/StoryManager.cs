/*
 * Story controller for the scene. It registers itself as the static instance, opens the menu on
 * pause and hides the cursor when focus is lost or a level loads. On level completion it runs a
 * chain of light and camera fades and then loads the next level in progress order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StoryManager : MonoBehaviour {

	public static StoryManager instance;
	public bool isLoadingRoom;
	private bool wasCompleted;

	private void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			MenuActivator.OpenMenu();
		}
	}

	private void OnApplicationFocus (bool focusStatus){
		if(!focusStatus){
			Startup.SetMouseCursor(false);
		}
	}

	private void OnLevelWasLoaded (int level){
		Startup.SetMouseCursor(false);
	}

	private void Awake() {
		EventSystemInstance.Create();
		instance = this;
	}

	private void Start() {
		MenuActivator.Initialize (true);

		// This is for developers if we launch directly from a level
		if(!isLoadingRoom){
			ProgressManager.AddLevel(-1);
			ProgressManager.SetLastPlayedLevel(-1);
		}
	}

	private void NextLevel () {

		if(isLoadingRoom){
			return;
		}
		
		// The next level is looked up from the active scene's build index; an id of -1 means there
		// is none and nothing loads.
		int nextLevel = ProgressManager.GetNextLevel(SceneManager.GetActiveScene().buildIndex, false).id;
		
		if(nextLevel != -1){
			SceneLoader.Loader.Load(nextLevel, null);
		}
	}
	
	public void OnLevelCompleted () {

		// Later completion calls return here, so the fades and sounds start only once.
		if(wasCompleted){
			return;
		}
		wasCompleted = true;

		bool nextLevelCalled = false;

		LightFade.FadeIn(0f, 0.2f, 0f, ()=>{
			
			LightFade.FadeOut(0f, 1f, 0f, ()=>{
				
				CameraFade.FadeOut(0f, 1f, 0f, Color.black, ()=>{
					
					// This guard lets NextLevel run at most once even if the final callback fires
					// again.
					if(!nextLevelCalled){
						nextLevelCalled = true;
						NextLevel();
					}
					
					return;
				});
				return;
			});

			return;
		});

		// These calls sit outside the callbacks, so they do not wait for the fades.
		AudioManager.Instance().FadeOutVoice();
		AudioManager.Instance().Play2D("level-complete", 1f, 1f);
	}
}
