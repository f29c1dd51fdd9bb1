using UnityEngine;

public class ChangeSpeedOfTextureOffset : ChangeSpeed {

    public AnimateTextureOffset animOffset;     //!< texture offset animator
	public Vector2 increaseFactor = new Vector2(2f, 2f); //!< speed increase factor
	
	private Vector2 _speed = new Vector2 (); //!< default speed

	// awake
	void Awake () 
	{
		// Copy of the starting speed; factors multiply per axis, e.g. (1, 0.5) times (2, 2) gives
		// (2, 1).
		_speed = new Vector2(animOffset.speed.x, animOffset.speed.y);
	}

	// increase speed
	public override void OnChangeStart() 
	{
		animOffset.speed = new Vector2 (_speed.x*increaseFactor.x, _speed.y*increaseFactor.y);
	}

	// back to normal
	public override void OnChangeEnd() 
	{
		animOffset.speed = _speed;
	}

}
