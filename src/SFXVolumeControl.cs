using UnityEngine;

// Keeps the AudioSource beside it at its own volume times the user's sound volume.
[RequireComponent(typeof(AudioSource))]
public class SFXVolumeControl : MonoBehaviour
{
	AudioSource source;
	float volume;

	void Awake()
	{
		source = GetComponent<AudioSource>();
		volume = source.volume;
	}

	void Update()
	{
		source.volume = AudioManager.Instance().AdjustSoundVolume(volume);
	}
}
