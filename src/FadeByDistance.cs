/*
 * Sets a CanvasGroup's alpha from how far the parent has moved horizontally since Awake. The fade
 * starts after minDistanceX and runs over maxRange, with either rising or falling alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeByDistance : MonoBehaviour
{

    [Range(0f, 100f)]
    public float maxRange;
    [Range(0f, 100f)]
    public float minDistanceX;
    public Transform parent;
    public CanvasGroup cGroup;

    public enum FadeType
    {
        onezero,
        zeroone
    };
    public FadeType fadetype;

    private float startParentPositionX;

    private float distanceX;
    private float normalizedDistanceX;

    void Awake()
    {
        startParentPositionX = parent.transform.localPosition.x;
    }

    float Remap(float value, float from1, float to1, float from2, float to2)
    {
        // Linear map from [from1, to1] onto [from2, to2]. Values outside the input range go past
        // the output range.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    void Update()
    {
        distanceX = Mathf.Abs(startParentPositionX - parent.transform.localPosition.x);

        // Below minDistanceX the alpha is not written, so it keeps whatever value it last had.
        if (distanceX > minDistanceX)
        {
            // With minDistanceX 10 and maxRange 20, a distance of 20 maps to (20 - 10) / 20 = 0.5,
            // and 30 or more clamps to 1.
            normalizedDistanceX = Mathf.Clamp01(Remap(distanceX, minDistanceX, minDistanceX + maxRange, 0f, 1f));
            if (fadetype == FadeType.onezero)
            {
                cGroup.alpha = normalizedDistanceX;
            }
            else
            {
                cGroup.alpha = 1f - normalizedDistanceX;
            }
        }
    }
}
