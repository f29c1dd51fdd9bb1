using UnityEngine;

public class AnimateWithOffset : MonoBehaviour
{

    private RectTransform rtrans;

    public Transform parent;

    [Range(0f, 100f)]
    public float maxRange;

    private float startParentPositionX;
    private float startPositionX;

    private float distanceX;

    // Use this for initialization
    void Start()
    {
        // Start positions are read once, so all later movement is measured against the layout as
        // it was on the first frame.
        startParentPositionX = parent.transform.localPosition.x;
        rtrans = transform as RectTransform;
        startPositionX = rtrans.anchoredPosition.x;
    }

    // Update is called once per frame
    void Update()
    {
        distanceX = Mathf.Abs(startParentPositionX - parent.transform.localPosition.x);
        // Offset factor is 1 minus the clamped travel ratio, and y is kept. With startPositionX
        // 200 and maxRange 50, a travel of 25 gives 200 * 0.5 = 100, and a travel of 50 or more
        // gives 0.
        rtrans.anchoredPosition = new Vector2(startPositionX * (1 - Mathf.Clamp01(distanceX / maxRange)), rtrans.anchoredPosition.y);
    }
}
