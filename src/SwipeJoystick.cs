using UnityEngine;

/// <summary>
/// Emits one unit vector along a single axis once the finger has moved far enough, instead of an
/// analog value.
/// </summary>
public class SwipeJoystick : ScreenJoystick
{
	[Range(0, 5)]
	[Tooltip("The minimum distance in the chosen direction for a swipe to register [in inches]")]
	public float minSwipeDistance = 0.08f;
	/// <summary>
	/// With 2, a move of 30 px right and 14 px up counts as right, but 30 and 16 is ambiguous until
	/// the touch ends.
	/// </summary>
	[Tooltip("The chosen direction must have a value that is higher than the second highest direction multiplied by this constant.")]
	public float minConfidence = 2;

	protected override void UpdateTouch(Touch touch)
	{
		// A recognised swipe frees the finger at once, so one gesture fires only once and the rest
		// of the drag can begin nothing new.
		if (ActivateSwipe(touch.position, false))
			currentFingerId = -1;
	}

	protected override void EndTouch(Touch touch)
	{
		// On release the confidence test is skipped, so any drag past the minimum distance still
		// yields a direction.
		ActivateSwipe(touch.position, true);		
	}

	bool ActivateSwipe(Vector2 touchPosition, bool touchEnded)
	{
		Vector2 dist = touchPosition - (Vector2)baseGfx.transform.position; // get distance vector
		float maxDist = Mathf.Max(Mathf.Abs(dist.x), Mathf.Abs(dist.y));
		float otherDist = Mathf.Min(Mathf.Abs(dist.x), Mathf.Abs(dist.y));

        // the distance along the largest chosen direction is not high enough to register as a swipe
        if (maxDist < minSwipeDistance * ScreenJoystick.screenPPI)
			return false;

        // choosing this direction is not clear enough
        if (!touchEnded && maxDist < minConfidence * otherDist)
			return false;

		// confident output
		if (Mathf.Abs(dist.x) > Mathf.Abs(dist.y))
			output = new Vector2(1.0f * Mathf.Sign(dist.x), 0 );
		else
			output = new Vector2(0, 1.0f * Mathf.Sign(dist.y));

		return true;
	}
}
