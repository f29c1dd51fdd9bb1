/*
 * While active, lowers a running float by speed each frame and hands its truncated integer to the
 * clock.
 */
using UnityEngine;

public class ChangeSpeedOfClock : ChangeSpeed {

    public ClockAnimatior clock;            //!< clock controller
    public float speed = 0.4f;		        //!< increase speed factor

    private float additionalSeconds;
	
    // increase speed 
    public override void OnChange()
	{
		additionalSeconds -= speed;
		clock.additionalSeconds = (int)additionalSeconds;
	}
	
}
