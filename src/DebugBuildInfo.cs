/*
 * Keeps a single debug overlay alive across scene loads and shows the active scene's name on it.
 * Initialize builds it once from a Resources prefab, Start caches its HeaderElement, and Update
 * copies the scene name into that element's text whenever the two differ.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugBuildInfo : MonoBehaviour
{
    private HeaderElement ui;
    private static DebugBuildInfo instance;
    private static string resource = "DebugInfo/ui_debugInfo";

    public static void Initialize()
    {
        if (instance == null)
        {
            instance = Object.Instantiate(Resources.Load(resource, typeof(GameObject)) as GameObject).GetComponent<DebugBuildInfo>();
            // Without this, the overlay would be destroyed on the next scene load, leaving
            // instance pointing at a destroyed object.
            DontDestroyOnLoad(instance.transform.gameObject);
        }
    }

    // Use this for initialization
    void Start ()
    {
        ui =GetComponent<HeaderElement>();
    }

    // Update is called once per frame
    void Update ()
    {
        UnityEngine.SceneManagement.Scene scene = SceneManager.GetActiveScene();
        // Assigns only on change, so an unchanged name causes no write each frame.
        if (scene.name != ui.text)
        {
            ui.text = scene.name;
        }

    }
}
