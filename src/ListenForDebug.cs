using UnityEngine;
using UnityEngine.SceneManagement;

public class ListenForDebug : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Uses the legacy Input axis named "f12", which must exist in the Input settings.
        if (Input.GetButtonDown("f12"))
        {
            SceneManager.LoadScene("L_menuDebug");
        }
    }
}
