using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the ScrollRect centred by writing this value every physics step, which cancels any drag.
/// </summary>
public class PreviewScroller : MonoBehaviour
{

    private ScrollRect scroller;
    public float horizontalNormalizedPosition;

    // Use this for initialization
    void Awake()
    {
        scroller = GetComponent<ScrollRect>();
        horizontalNormalizedPosition = 0.5f;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        scroller.horizontalNormalizedPosition = horizontalNormalizedPosition;
    }
}
