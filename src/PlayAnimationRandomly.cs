/*
 * While in the zone and the named state is not on layer 0, it checks every 5 unscaled seconds and
 * plays the animation with probability chance.
 */
using UnityEngine;

public class PlayAnimationRandomly : MindImageEffect {

		public Animator animator;
		public string animationName = "flicker";
		public float chance = 0.3f;

		bool inZone;
		float tick = 5f;
		float time;
		bool isPlaying;

		// Use this for initialization
		void Awake () {
		
		}

		void Update()
		{
				if (animator.GetCurrentAnimatorStateInfo(0).IsName(animationName))
						isPlaying = true;
				else
						isPlaying = false;


				if (inZone && !isPlaying)
				{
						if (Time.unscaledTime > time + tick)
						{
								time = Time.unscaledTime;

								// Random.value lies in 0–1, so with chance 0.3 this passes about
								// 30% of the time.
								if (Random.value > 1.0f - chance) 
								{
										animator.Play(animationName);
								}
						}
				}
		}

		public override void OnEnter()
		{
				inZone = true;
		}

		public override void OnExit()
		{
				inZone = false;
		}
}
