/*
 * A button that loads the level of the selected button in the active chapter of UILevelMenu.
 * Clicks are ignored while a swipe is in progress, and the static instance points to the last one
 * awoken.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadLevelFromSelected : MonoBehaviour
{
    public static LoadLevelFromSelected instance;

    void Awake()
    {
        Button btn = GetComponent<Button>();

        btn.onClick.AddListener(Click);
        instance = this;
    }

    void Click()
    {
        if (!UILevelMenu.swiping)
        {
            SelectorButton btn = UILevelMenu.GetSelectedButtonFromActiveChapter();
            // When no button is selected, the click does nothing.
            if (btn != null)
            {
                btn.LoadLevel();
            }
        }
    }

    void Update()
    {

    }
}
