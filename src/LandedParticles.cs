/*
 * Emits landing particles from pLand and from a copy of it turned 180 degrees around Y. The
 * emission rate grows with the fall weight. Each change of grounded state either clears both
 * systems on leaving the ground, or on a landing harder than hitOffset fires one particle from
 * each.
 */
using UnityEngine;
using InBetween.Effects;


public class LandedParticles : PlayerEffect {

		public ParticleSystem pLand;	
		public float hitOffset = 0.5f;
		
		float emissionRate;
		ParticleSystem pLandCopy;
		ParticleSystem.EmissionModule emission;
		ParticleSystem.EmissionModule emissionCopy;
		bool _isGrounded;

		protected override void Start()
		{
				base.Start();
		
		
				GameObject copy = Object.Instantiate(pLand.gameObject);
				
				copy.transform.parent = pLand.transform.parent;
				copy.transform.localPosition = pLand.transform.localPosition;
				// The copy shares the original's parent, position and scale; only its yaw is
				// flipped.
				copy.transform.localRotation = pLand.transform.localRotation * Quaternion.Euler(0,180,0);
				copy.transform.localScale = pLand.transform.localScale;
		
		
				pLandCopy = copy.GetComponent<ParticleSystem>();
				
				emission = pLand.emission;
				emissionCopy = pLandCopy.emission;
				emissionRate = emission.rate.constantMax;
	
		}
		

		void LateUpdate()
		{				
				if (isDead)
						return;

		
		
				// With a base rate of 10 and falling 0.6, both systems run at 16.
				emission.rate = new ParticleSystem.MinMaxCurve(emissionRate * (1 + falling));
				emissionCopy.rate = emission.rate;
		
		
				// _isGrounded starts false, so a player who starts grounded counts as landing on
				// the first LateUpdate.
				if (_isGrounded != isGrounded)
				{
						if (!isGrounded)
						{
								pLand.Clear();
								pLandCopy.Clear();
						}
		
		
		
						if (isGrounded && falling > hitOffset)
						{
								SetParticleSystem(pLand);									
								SetParticleSystem(pLandCopy);
										
								pLand.Emit(1);
								pLandCopy.Emit(1);
						}
						else
						{
								SetParticleSystem(pLand, false);									
								SetParticleSystem(pLandCopy, false);
						}
		
						_isGrounded = isGrounded;
				}
		}
}
