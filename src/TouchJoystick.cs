using UnityEngine;

/// <summary>
/// Analog stick whose output per axis is the finger offset divided by the stick radius, with a dead
/// zone.
/// </summary>
public class TouchJoystick : ScreenJoystick
{
    [Range(0, 5)]
    [Tooltip("How far the stick image can move from the base [in inches]")]
    public float stickRadius = 0.02f;

    [Range(0, 10)]
    [Tooltip("The distance of the finger to the base at which the base starts to follow the finger [in inches]")]
    public float baseFollowRadius = 1.0f;

    /// <summary>
    /// Fraction of the stick radius, in the range 0 to 0.9 so that 1 - deadZone never becomes 0.
    /// </summary>
    [Range(0, 0.9f)]
    public float deadZone;
	[Tooltip("If output is digital, then only 1, 0 and -1 are possible outputs.")]
	public bool digitalOutput;


    // The distance of the stick to the base can be very large on extraordinary high screen resolutions, which is why we use inches
    float stickRadiusPixels;
    float baseFollowRadiusPixels;

    /// <summary>
    /// Caches the pixel radii from the static screenPPI. If this runs before any joystick's Awake
    /// has set it, the result is negative and stays wrong until the next OnEnable or OnValidate.
    /// </summary>
    void OnEnable() { CachePixelRadius(); }
    void OnValidate() { CachePixelRadius(); }
    void CachePixelRadius()
    {
        stickRadiusPixels = stickRadius * ScreenJoystick.screenPPI;
        baseFollowRadiusPixels = baseFollowRadius * ScreenJoystick.screenPPI;
    }
    
    protected override void UpdateTouch(Touch touch)
	{
		Vector2 fingerDistance = touch.position - (Vector2)baseGfx.transform.position; // get distance vector

		// x and y distance values are used separately to map each axis to 1
		output.x = DistanceToOutputValue(fingerDistance.x);
		output.y = DistanceToOutputValue(fingerDistance.y);

		// allow the base to follow the touch location inside the touch zone
		if (fingerDistance.magnitude > baseFollowRadiusPixels)
		{
			// Places the base exactly baseFollowRadius behind the finger along the drag direction.
			Vector2 baseTarget = touch.position - fingerDistance.normalized * baseFollowRadiusPixels;

			// the base is only moved when its target is within the touch zone
			if (touchZone.Contains(baseTarget))
				baseGfx.transform.position = baseTarget; // base follows touch
		}

		// the stick must remain within the stickRadius
		if (fingerDistance.magnitude > stickRadiusPixels)
		{
			// Clamps only the stick image; output was already computed from the unclamped distance
			// and is clamped in DistanceToOutputValue.
			fingerDistance.Normalize(); // transform distance into (-1, 1) range
			fingerDistance *= stickRadiusPixels; // clamp distance to confine the stick image to within a circle around its base
		}

        stickGfx.transform.position = (Vector2)baseGfx.transform.position + fingerDistance; // stick is a fraction of total distance, since clamped by the radius
	}

	/// <summary>
	/// Maps a pixel offset to -1..1. With deadZone 0.2, an offset of 0.6 radii gives (0.6 - 0.2) /
	/// 0.8 = 0.5 in analog mode, and 1 in digital mode.
	/// </summary>
	float DistanceToOutputValue(float distance)
	{
		distance /= stickRadiusPixels; // transform distance into a (-1, 1) range
		if (digitalOutput)
			distance = Mathf.Sign(distance) * (Mathf.Abs(distance) > deadZone ? 1 : 0);
		else
			distance = Mathf.Sign(distance) * Mathf.Clamp01(((Mathf.Abs(distance) - deadZone) / (1 - deadZone))); // cut off within deadZone, map the rest to (0, 1) range

		return distance;
	}
}
