/*
 * A menu button and a static Continue routine that resume play. Clicks that arrive within half a
 * second of the button being enabled are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueFromMenu : MonoBehaviour
{

    Button btn;
    float delayedTime = 0;

    private void OnEnable()
    {
        // Unscaled time keeps the delay working while the game is paused with timeScale 0.
        delayedTime = Time.unscaledTime + 0.5f;
    }

    void Awake()
    {
        btn = GetComponent<Button>();

        btn.onClick.AddListener(delegate
        {
            if (delayedTime < Time.unscaledTime)
            {
                Continue();
            }
        });
    }

    public static void Continue()
    {
        // Build index 0 counts as the start scene. From any other scene, Continue only closes the
        // menu, passing true.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0)
        {
            int leveltoContinue = ProgressManager.ContinueFromLastPlayed(false);

            // A result of -1 means there is no level to continue from, so play starts at the first
            // level of the first chapter.
            if (leveltoContinue != -1)
            {
                AudioManager.Instance().PlayMusic(null, 0f, false);
                MenuActivator.CloseMenu(false);
                SceneLoader.Loader.Load(leveltoContinue, Lighting2D.ReInitialize);
            }
            else
            {
                AudioManager.Instance().PlayMusic(null, 0f, false);
                MenuActivator.CloseMenu(false);
                SceneLoader.Loader.Load(ProgressManager.lCollection.chapters[0].levels[0].id, Lighting2D.ReInitialize);
            }
        }
        else
        {
            MenuActivator.CloseMenu(true);
        }
    }
}
