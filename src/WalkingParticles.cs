/*
 * Runs walking dust while the player is grounded and run speed is above 0.12, with the emission
 * rate scaled by run speed. Leaving the ground clears it, and a change of facing stops emission
 * for one frame before it restarts.
 */
using UnityEngine;
using InBetween.Effects;


public class WalkingParticles : PlayerEffect {
		
		public ParticleSystem pWalking;	
		
		bool enable;
		
		ParticleSystem.EmissionModule emission;
		float emissionRate;
		Vector2 _direction = Vector2.zero;
		protected override void Start()
		{
				base.Start();
		
				emission = pWalking.emission;
				emissionRate = emission.rate.constantMax;
		}

		protected override void Update()
		{
				base.Update();
				
				if (isDead)
						return;
		
				
				if (	!isGrounded	)
				{
						pWalking.Clear();
						SetParticleSystem(pWalking, false);
						enable = false;
						return;
				}
				
				// The multiplier is clamped to 0–2: a run speed of 0.5 gives 1.5 times the base
				// rate, and 1 or more gives double.
				emission.rate = new ParticleSystem.MinMaxCurve(emissionRate * Mathf.Clamp(1 + runSpeed, 0, 2));
				
				
				if (runSpeed > 0.12f)
				{					
						if (_direction != direction)
						{
								SetParticleSystem(pWalking, false);
								
								_direction = new Vector2(direction.x, direction.y);
								enable = false;
						}
						else if (!enable)
						{
								enable = true;
						}
						
				
						if (enable && !emission.enabled)
								SetParticleSystem(pWalking, true);
				}
				else
				{
						SetParticleSystem(pWalking, false);
						enable = false;
				}
		}
}
