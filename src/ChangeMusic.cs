/*
 * When a story or main player enters this trigger, the current music fades out and, if a clip is
 * set, that clip fades in looping at the set volume.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class ChangeMusic : MonoBehaviour {
	
	public AudioClip musicClip;
	public bool killAfterUse;
	public float fadeDuration = 1f;
	public float volume = 1f;
	
	void Start(){
		GetComponent<Collider2D>().isTrigger = true;
	}

	void OnTriggerEnter2D(Collider2D other){
		if(other.GetComponent<StoryPlayer>() || other.GetComponent<MainPlayer>()){

			if(musicClip != null){
				// If this clip is already playing, re-entering leaves it running instead of
				// restarting it.
				if(AudioManager.Instance().IsMusicPlaying(musicClip)){
					return;
				}
			}

			AudioManager.Instance().SetMusicPitch(1f);
			AudioManager.Instance().StopMusic(fadeDuration);

			if(musicClip != null){
				AudioManager.Instance().SetMusicVolume(volume, 0f);
				AudioManager.Instance().PlayMusic(musicClip, fadeDuration, true);
			}
			if(killAfterUse){
				// Only this component is removed; the collider stays.
				Destroy(this);
			}
		}
	}
}
