/*
 * A quit button whose clicks are ignored for 0.2 unscaled seconds after it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaveMenu : MonoBehaviour
{

    Button btn;
    float delayedTime;

    private void OnEnable()
    {
        delayedTime = Time.unscaledTime + 0.2f;
    }

    void Awake()
    {
        btn = GetComponent<Button>();

        btn.onClick.AddListener(delegate
        {
            if (Time.unscaledTime > delayedTime)
            {
                QuitGameManager.QuitGame();
            }
        });
    }
}
