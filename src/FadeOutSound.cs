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
						// fadeSpeed is the Lerp factor itself, which clamps to 1, so the default
						// of 2 silences in one frame.
						audioSource.volume = Mathf.Lerp(audioSource.volume, 0, fadeSpeed);
				}
		}

		void OnTriggerEnter2D(Collider2D other)
		{
				if (other.GetComponent<StoryPlayer>())
				{
						// One-way fade; nothing here resets it.
						fadeOut = true;

						if (disableScript != null)
								disableScript.enabled = false;
				}
		}
}
