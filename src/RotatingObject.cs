using UnityEngine;

// Turns the object about its z axis.
public class RotatingObject : MonoBehaviour
{
	public float speed = 10f;	//!< degrees per second

	void Update()
	{
		transform.Rotate(0f, 0f, speed * Time.deltaTime);
	}
}
