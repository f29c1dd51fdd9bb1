/*
 * Sets the volume from the MainPlayer's 2D distance, falling linearly from maxVolume at the object
 * to 0 at maxAudibleDist. Playback starts once the volume is above zero.
 */
using UnityEngine;

public class BargainingSound : MonoBehaviour {

		public float maxAudibleDist;
		[Range(0f, 1f)]
		public float maxVolume;

		MainPlayer player;
		AudioSource audioSource;

		void Start ()
		{
				player = FindObjectOfType<MainPlayer>();
				audioSource = gameObject.GetComponent<AudioSource>();
		}
		
		void Update ()
		{
				float dist = Vector2.Distance(transform.position, player.transform.position);
				float adjustor = (maxAudibleDist - dist)/maxAudibleDist;
				adjustor = Mathf.Clamp(adjustor * maxVolume, 0f, maxVolume);
				audioSource.volume = AudioManager.Instance().AdjustSoundVolume(adjustor);
		
				if (audioSource.volume > 0 && !audioSource.isPlaying)
						audioSource.Play();
		}
}
