/*
 * Keeps an AudioSource playing and scales its volume linearly with how far the target is from this
 * object's 2D box bounds, passing the result through AudioManager. It can also glide a low-pass
 * filter found under the target toward lowpassCutoff while the target is at the bounds. With no
 * target assigned, it uses the StoryPlayer or the MainPlayer.
 */
using UnityEngine;

public class AreaSound : MonoBehaviour {

		public float maxDistance = 5f;
		[Range(0f, 1f)]
		public float maxVolume;
		public bool useStoryPlayer;

		public Transform target;

		public bool enableLowpass;
		public float lowpassCutoff = 22000f;

		Bounds triggerZone;
		AudioLowPassFilter lowpassFilter;
		float originalCutoff;

		AudioSource audioSource;

		void Start()
		{
				// Bounds is a struct, so this is a snapshot of the collider's bounds at Start.
				triggerZone = GetComponent<BoxCollider2D>().bounds;
				audioSource = GetComponent<AudioSource>();

				if (target == null)
				{
						if (useStoryPlayer)
								target = FindObjectOfType<StoryPlayer>().transform;	
						else
								target = FindObjectOfType<MainPlayer>().transform;	
				}

				if (enableLowpass)
				{
						lowpassFilter = target.GetComponentInChildren<AudioLowPassFilter>();
						originalCutoff = lowpassFilter.cutoffFrequency;
				}

				audioSource.bypassListenerEffects = true;
				audioSource.bypassEffects = true;

				if (maxDistance <= 0)
						maxDistance = 1;
		}

		void Update()
		{
				// Start playing
				if (!audioSource.isPlaying)
						audioSource.Play();


				float distance = triggerZone.DistanceTo(target.position);
				// With maxDistance 5, distance 2 and maxVolume 0.5, adjuster is 0.6 and becomes
				// 0.3. Beyond 5 it goes negative and clamps to 0.
				float adjuster = (maxDistance - distance) / maxDistance;
				adjuster = Mathf.Clamp(adjuster * maxVolume, 0f, maxVolume);
		
				audioSource.volume = AudioManager.Instance().AdjustSoundVolume(adjuster);
		

				if (enableLowpass)
				{
						float lp = lowpassFilter.cutoffFrequency;
						float targetLp = distance < Mathf.Epsilon ? lowpassCutoff : originalCutoff;

						// This rate crosses the whole gap between the two cutoffs in half a
						// second.
						float speed = Mathf.Abs(originalCutoff - lowpassCutoff) / 0.5f;

						lp = Mathf.MoveTowards(lp, targetLp, speed * Time.deltaTime);
						lowpassFilter.cutoffFrequency = lp;
				}
		}
}
