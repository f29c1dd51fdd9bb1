/*
 * Fades the source in while a StoryPlayer is inside the 2D trigger and out after it leaves. The
 * volume set before Start is the peak. Unless alwaysPlaySound is set, it starts the source when
 * fading in and stops it once it is silent.
 */
using UnityEngine;

public class FadeSoundZone : MonoBehaviour
{
		public float fadeDuration;
		public bool alwaysPlaySound;

		AudioSource myAudio;
		bool playSound;
		float orgVolume;

		void Awake()
		{
				myAudio = GetComponent<AudioSource>();

				if (!alwaysPlaySound)
						myAudio.Stop();
				else
						myAudio.Play();
		}

		void Start()
		{
				orgVolume = myAudio.volume;
				myAudio.volume = 0f;
		}

		void OnTriggerEnter2D(Collider2D other)
		{
				if (other.GetComponent<StoryPlayer>())
				{			
						playSound = true;
				}
		}

		void OnTriggerExit2D(Collider2D other)
		{
				if (other.GetComponent<StoryPlayer>())
				{			
						playSound = false;
				}

		}

		void FixedUpdate()
		{
				if (playSound)
				{
						if (!alwaysPlaySound)
								if (!myAudio.isPlaying)
										myAudio.Play();

						if (myAudio.volume < orgVolume)
						{
								// The rate is 1/(fadeDuration+1) per second, so a zero
								// fadeDuration still fades over one second and never divides by
								// zero.
								myAudio.volume += Time.deltaTime / (fadeDuration + 1);
						}
						else
						{
								myAudio.volume = orgVolume;
						}
				}	
				else if (myAudio.volume > 0)
				{
						myAudio.volume -= Time.deltaTime / (fadeDuration + 1);
				}
				else
				{
						myAudio.volume = 0;

						if (!alwaysPlaySound)
								if (myAudio.isPlaying)
										myAudio.Stop();
				}
		}
}
