/*
 * Controls an in-game overlay that offers continue, buy, quit and return-to-menu actions. The
 * static SetUIActive shows or hides it through the last enabled instance and can stall menu input
 * and the player's input. A static inactive flag stays false while the overlay is up and for 0.4 s
 * after it closes. A collision with the player can also end the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LeaveGame : MonoBehaviour
{

    public bool ShowDemoUI = false;
    public GameObject ui;
    public StoryPlayer player;
    public static LeaveGame instance;
    public bool ShowOnStart = false;
    public bool disguiseAsLevel = false;

    private float time = 0;

    /// <summary>
    /// Cleared by every SetUIActive call and set again by Update once the overlay has been hidden
    /// for more than 0.4 unscaled seconds.
    /// </summary>
    public static bool inactive = true;

    public static string url = "http://store.steampowered.com/app/388420/";

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        if (disguiseAsLevel)
        {
            Startup.SetMouseCursor(false);

            // The cursor is hidden, and a scene that maps to a level guid records -1 as both the
            // added level and the last played level.
            string level = ProgressManager.lCollection.GetSceneGUIDById(SceneManager.GetActiveScene().buildIndex);

            if (!string.IsNullOrEmpty(level))
            {
                ProgressManager.AddLevel(-1);
                ProgressManager.SetLastPlayedLevel(-1);
            }
        }
    }

    public void QuitGame()
    {
        QuitGameManager.QuitGame();
    }

    public void Continue()
    {
        SetUIActive(false);
        player.useInput = true;
    }

    public void Buy()
    {
        // Opens the address held in url, then quits.
        Application.OpenURL(url);
        QuitGameManager.QuitGame();
    }

    void OnEnable()
    {
        instance = this;

        if (ShowOnStart)
        {
            // The overlay is shown or hidden on enable without touching input stalls.
            SetUIActive(true, false);
        }
        else
        {
            SetUIActive(false, false);
        }
    }

    /// <summary>
    /// Goes through the static instance, so it uses whichever LeaveGame was last awoken or enabled.
    /// </summary>
    public static void SetUIActive(bool active = true, bool disableInput = true)
    {
        if (disableInput)
        {
            // When disableInput is true, menu and player input are blocked exactly while the
            // overlay is visible.
            UIMenu.stalled = active;
            GoToMenu.stalled = active;

            StoryPlayer player = FindObjectOfType<StoryPlayer>();
            if (player != null)
            {
                player.useInput = !active;
            }
        }

        inactive = false;
        instance.ui.SetActive(active);
    }

    private void Update()
    {
        if (ui.activeSelf)
        {
            if (InputManager.GetButtonDown("Menu"))
            {
                Continue();
            }
            // Records the last frame the overlay was visible, which is the reference for the 0.4 s
            // timeout below.
            time = Time.unscaledTime;
        }

        if (!inactive)
        {
            if (!ui.activeSelf)
            {
                if (Time.unscaledTime > time + 0.4f)
                {
                    inactive = true;
                }
            }
        }
    }

    public void OpenMenu()
    {
        LeaveGame.SetUIActive(false);
        SceneLoader.Loader.Load("L_Startup", null);
    }

    /// <summary>
    /// Only collisions with an object that carries a StoryPlayer have any effect.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other)
    {
        ShowDemoUI = false;
        if (other.gameObject.GetComponent<StoryPlayer>())
        {
            if (ShowDemoUI)
            {
                SetUIActive();
            }
            else
            {
                this.QuitGame();
            }
        }
    }
}
