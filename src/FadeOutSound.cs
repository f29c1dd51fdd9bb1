/*
 * When a StoryPlayer enters the trigger, it eases the source's volume toward zero every frame and
 * disables the given script if one is set.
 */
using UnityEngine;

public class FadeOutSound : MonoBehaviour {

		public MonoBehaviour disableScript;
		public AudioSource audioSource;

		public float fadeSpeed = 2;

		bool fadeOut;

		void Update()
		{
				if (fadeOut)
				{
						audioSource.volume = Mathf.Lerp(audioSource.volume, 0, fadeSpeed * Time.deltaTime);
				}
		}

		void OnTriggerEnter2D(Collider2D other)
		{
				if (other.GetComponent<StoryPlayer>())
				{
						fadeOut = true;

						if (disableScript != null)
								disableScript.enabled = false;
				}
		}
}
