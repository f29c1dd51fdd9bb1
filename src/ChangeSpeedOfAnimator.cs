using UnityEngine;

public class ChangeSpeedOfAnimator : ChangeSpeed {

	public Animator animator;			//!< animator object
	public float idle = 0.3f;			//!< idle animation speed
	public float fast = 1.0f;			//!< fast speed animation

	// awake
	void Awake () 
	{
		// Starts at idle, and OnChangeEnd returns to idle rather than to the animator's earlier
		// speed.
		animator.speed = idle;
	}

    // increase speed
    public override void OnChangeStart() 
	{
		animator.speed = fast;
	}

    // back to normal
    public override void OnChangeEnd() 
    {
		animator.speed = idle;	
	}

}
