using UnityEngine;

public class CrossfadeAudio : MonoBehaviour {

		public GameObject target;
		[Range(0f, 1f)]
		public float maxVolume;
		public float speed = 1f;

		public AudioSource startAudioSource;
		public AudioSource endAudioSource;

		bool doCrossfade;

		float volumeStart;
		float volumeEnd;

		void Awake()
		{
				// Initialise values
				startAudioSource.volume = volumeStart = maxVolume;		
				// The start source begins at full volume and the end source silent.
				endAudioSource.volume = volumeEnd = 0;
		}

		void Update()
		{
				// Check magical trigger
				if (doCrossfade)
				{
						// If not head off
						if (volumeEnd < maxVolume)
						{
								// Both move by speed per second until the end source reaches
								// maxVolume; overshoot is clamped below.
								volumeStart -= Time.deltaTime * speed;
								volumeEnd += Time.deltaTime * speed;
						}
				}
				else
				{
						// If not head back
						if (volumeEnd > 0)
						{
								volumeStart += Time.deltaTime * speed;
								volumeEnd -= Time.deltaTime * speed;
						}
				}
				
				
				// Set co-ordinates back inside a scale between 0 - 1
				float adjustorStart = Mathf.Clamp(volumeStart, 0f, maxVolume);
				float adjustorEnd = Mathf.Clamp(volumeEnd, 0f, maxVolume);

				// Send to AM to override MaxAudioVolume
				startAudioSource.volume = AudioManager.Instance().AdjustSoundVolume(adjustorStart);
				endAudioSource.volume = AudioManager.Instance().AdjustSoundVolume(adjustorEnd);
		}

		// Generic 2D Trigger for testing
		void OnTriggerEnter2D(Collider2D other)
		{
				// Only the assigned target toggles the fade; leaving reverses it.
				if (other.gameObject == target.gameObject)
						doCrossfade = true;
		}

		void OnTriggerExit2D(Collider2D other)
		{
				if (other.gameObject == target.gameObject)
						doCrossfade = false;
		}
}
