/*
 * Rolls the camera around its forward axis with a sine wobble after each landing. The amplitude
 * comes from the fall weight at touch-down and decays back to zero.
 */
using UnityEngine;


namespace InBetween.Effects
{
        public class CameraShake : PlayerEffect {
				public Camera playerCamera;
				public float strength = 2f;
				public float changeSpeed = 10;
				public float time = 0.9f;
				
				float currentStrength;
				float timer;
		
				protected override void Start ()
				{
						base.Start();
						
						if (playerCamera == null)
								playerCamera = Camera.main;
				}

				bool _lastGrounded = true;
		
				protected override void Update()
				{		
						base.Update();
						
				
						// The shake restarts only on the frame when grounded turns from false to
						// true.
						if (isGrounded && isGrounded != _lastGrounded)
						{
								currentStrength = falling;
								timer = 0f;
						}

						_lastGrounded = isGrounded;

						playerCamera.transform.rotation 
								// Set rotation.
								= Quaternion.Lerp ( 
								// From no rotation.
								Quaternion.identity,
								Quaternion.Lerp(
								// Rotation to -1
								Quaternion.Euler(Vector3.forward * strength), 
								// Rotation to 1
								Quaternion.Euler(Vector3.forward * -strength), 
								// Sin wave between 0 - 1
								Mathf.Sin(timer * changeSpeed) * 0.5f + 0.5f), 
								// Strength.
								currentStrength);
						
				
						// The decay is a fixed step of 1 - time per frame, so with time 0.9 a
						// strength of 1 dies out in ten frames, whatever the frame rate.
						currentStrength = Mathf.MoveTowards(currentStrength, 0f, 1f - time);
										
					 	timer += Time.deltaTime;
        }
}


}
