/*
 * Creates one open-menu button from a Resources prefab on demand and keeps it across scenes; a
 * click only raises the static MenuActivator.triggerOpenMenu flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Trollpants;
using Trollpants.UnityExtensions;

public class UITriggerOpenMenu: MonoBehaviour {
    private const string mobileSettingsPrefabName = "UITriggers/ui_triggerOpenMenu";
    private static UITriggerOpenMenu _instance = null;

    public Button btn;
    public GameObject canvas;

    /// <summary>
    /// Later calls do nothing once an instance exists; DontDestroyOnLoad keeps the object alive
    /// across scene loads.
    /// </summary>
    public static void Initialize() {
        if(_instance == null) {
            var go = Instantiate(Resources.Load(mobileSettingsPrefabName), Vector3.zero, Quaternion.identity) as GameObject;
            DontDestroyOnLoad(go);
            _instance = go.GetComponent<UITriggerOpenMenu>();
        }
    }

    public void Hide(){
        canvas.SetActive(false);
    }

    private void Show(){
        canvas.SetActive(true);
    }

    void Awake(){
        // Awake runs when the prefab is instantiated, so the listener is attached before
        // Initialize stores the instance.
        btn.onClick.AddListener (Click);
    }

    void Click(){
        MenuActivator.triggerOpenMenu = true;
    }
}
