/*
 * Records clicks of the attached Button in a flag that clears when read, and tells an ExitGate to
 * exit if one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchActionButton : MonoBehaviour
{
    Button btn;
    bool _clicked;
    public bool clicked
    {
        get
        {
            // Reading clicked also resets it, so each click is seen by only one read.
            bool temp = _clicked;
            _clicked = false;
            return temp;
        }
        set
        {
            _clicked = value;
        }
    }
    public ExitGate exitGate;
    // Use this for initialization
    void Awake()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Click);
    }

    void Click()
    {
        clicked = true;

        if (exitGate != null)
        {
            exitGate.Exit();
        }

    }
}
