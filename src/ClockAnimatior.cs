using UnityEngine;

// Sets a clock's hands to the time of day plus the seconds it has been turned by.
public class ClockAnimatior : MonoBehaviour
{
	public Transform hourHand;
	public Transform minuteHand;
	public Transform secondHand;
	public float startSeconds = 36000f;	//!< clock time at level start: 10:00
	public int additionalSeconds;		//!< negative turns the clock back

	void Update()
	{
		float seconds = startSeconds + Time.time + additionalSeconds;
		// Hands turn clockwise, that is towards negative z.
		hourHand.localRotation = Quaternion.Euler(0f, 0f, -seconds / 120f);
		minuteHand.localRotation = Quaternion.Euler(0f, 0f, -seconds / 10f);
		secondHand.localRotation = Quaternion.Euler(0f, 0f, -seconds * 6f);
	}
}
