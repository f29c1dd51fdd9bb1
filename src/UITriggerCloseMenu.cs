/*
 * On touch devices, shows a close button that leads back from a submenu or continues out of the
 * menu; elsewhere its canvas stays hidden and no listener is added.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITriggerCloseMenu : MonoBehaviour {
    public Button btn;
    public GameObject canvas;

    float delayedTime = 0;

    void Initialize(){
        canvas.SetActive (true);
  
        btn.onClick.AddListener (() => {
            // Clicks within half a second of each enable are ignored; unscaled time keeps this
            // delay working while the time scale is zero.
            if(delayedTime < Time.unscaledTime) {
                // In menu mode with a state numbered above Main, the button returns to Main;
                // otherwise it continues out of the menu.
                if(GoToMenu.IsInMenuMode() && UIMenu.activeState > (int)UIMenu.States.Main) {
                    UIMenu.activeState = (int)UIMenu.States.Main;
                } else {
                    ContinueFromMenu.Continue();
                }
            }
        });
    }

    void OnEnable() {
        delayedTime = Time.unscaledTime + 0.5f;
    }

    void Awake(){
        canvas.SetActive (false);

        if(Input.touchSupported) {
            Initialize();
        }
    }
}
