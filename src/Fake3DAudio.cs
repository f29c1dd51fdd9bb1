using UnityEngine;

public class Fake3DAudio : MonoBehaviour {

		public Vector2 maxAudibleRange;
		public float maxVolume;
		public bool useStoryPlayer;

		GameObject player;
		AudioSource myAudioSource;

		// Use this for initialization
		void Start () 
		{
				// The player is looked up once; one spawned later is not found.
				if (!useStoryPlayer)
						player = FindObjectOfType<MainPlayer>().gameObject;
				else
						player = FindObjectOfType<StoryPlayer>().gameObject;
				
				myAudioSource = gameObject.GetComponent<AudioSource>();

				// force audio source to become 2D
				if (myAudioSource.spatialBlend != 0) myAudioSource.spatialBlend = 0;

				// if loop is enabled but audio is not playing then force playing it
				if (myAudioSource.loop && !myAudioSource.isPlaying) myAudioSource.Play();
		}
		
		// When enabled
		void OnEnable(){

				// OnEnable runs before Start, so the source may not have been fetched yet.
				if (myAudioSource == null) myAudioSource = gameObject.GetComponent<AudioSource>();

				// force audio source to become 2D
				if (myAudioSource.spatialBlend != 0) myAudioSource.spatialBlend = 0;

				// if loop is enabled but audio is not playing then force playing it
				if (myAudioSource.loop && !myAudioSource.isPlaying) myAudioSource.Play();
		}

		// Update is called once per frame
		void Update () 
		{
				float distance = Vector2.Distance(player.transform.position, transform.position);		
				// Distance is 2D, so depth is ignored.
				float newVolume = AudioManager.Instance().Fake3DVolume(distance, maxAudibleRange, maxVolume);
				
				myAudioSource.volume = newVolume;
		}
}
