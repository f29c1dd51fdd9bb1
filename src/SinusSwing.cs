/*
 * Swings the target's local rotation between -maxRotation and +maxRotation on every axis with a
 * sine of game time. speed is in radians per second, so 0.5 gives a period of about 12.6 seconds.
 */
using UnityEngine;

public class SinusSwing : MonoBehaviour {
		public Transform objectToTransform;

		public Vector3 maxRotation = Vector3.zero;
		public float speed = 0.5f;

		Vector3 currentRotation;
		float swing;

		// Use this for initialization
		void Start () {
				if (objectToTransform == null)
						objectToTransform = this.transform;
	
		}
	
		void Update () {
				swing = Mathf.Sin(Time.time * speed);

				currentRotation = new Vector3(maxRotation.x * swing, maxRotation.y * swing, maxRotation.z * swing);

				objectToTransform.localRotation = Quaternion.Euler(currentRotation.x, currentRotation.y, currentRotation.z);

		}
}
