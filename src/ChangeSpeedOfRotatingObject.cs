using UnityEngine;

public class ChangeSpeedOfRotatingObject : ChangeSpeed {

	public RotatingObject rotatingObject;		//!< rotating object reference
	public float increaseFactor = 4f;			//!< increase rotation speed factor
	
	private float _speed;	                    //!< default speed

	// awake
	void Awake () 
	{
		// Speed is captured once here; later changes to the object's speed are overwritten on
		// enter and exit.
		_speed = rotatingObject.speed;
	}

	// increase speed
	public override void OnChangeStart() 
	{
		rotatingObject.speed = _speed * increaseFactor;
	}
	
	// back to normal
	public override void OnChangeEnd() 
	{
		rotatingObject.speed = _speed;
	}

}
