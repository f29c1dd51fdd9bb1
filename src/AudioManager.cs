using System.Collections.Generic;
using UnityEngine;

// Plays the game's sounds, music and voice. Clips are found by name in Resources/Audio; the user
// volumes (0 to 1) are kept in PlayerPrefs. Fades run on unscaled time, so they go on in the menu.
public class AudioManager : MonoBehaviour
{
	// A value moving linearly to its target within a given time.
	class Fader
	{
		public float value = 1f;
		public float target = 1f;
		float speed;

		public void To(float to, float duration)
		{
			target = to;
			if (duration <= 0f)
				value = to;
			else
				speed = Mathf.Abs(to - value) / duration;
		}

		public float Step(float deltaTime)
		{
			value = Mathf.MoveTowards(value, target, speed * deltaTime);
			return value;
		}
	}

	const int maxSoundSources = 16;
	const float voiceFadeDuration = 0.5f;
	const string soundVolumeKey = "SoundVolume";
	const string musicVolumeKey = "MusicVolume";
	const string voiceVolumeKey = "VoiceVolume";

	static AudioManager instance;

	Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
	List<AudioSource> soundSources = new List<AudioSource>();
	int nextSoundSource;
	// Two music sources, so a new piece can fade in while the old one fades out.
	AudioSource[] musicSources = new AudioSource[2];
	Fader[] musicFades = { new Fader(), new Fader() };
	int currentMusic;
	Fader musicVolume = new Fader();
	AudioSource voiceSource;
	Fader voiceFade = new Fader();
	float voiceVolume = 1f;

	public static AudioManager Instance()
	{
		if (instance == null)
		{
			GameObject go = new GameObject("AudioManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<AudioManager>();
		}
		return instance;
	}

	public float userSoundVolume
	{
		get { return PlayerPrefs.GetFloat(soundVolumeKey, 1f); }
		set { PlayerPrefs.SetFloat(soundVolumeKey, Mathf.Clamp01(value)); }
	}

	public float userMusicVolume
	{
		get { return PlayerPrefs.GetFloat(musicVolumeKey, 1f); }
		set { PlayerPrefs.SetFloat(musicVolumeKey, Mathf.Clamp01(value)); }
	}

	public float userVoiceVolume
	{
		get { return PlayerPrefs.GetFloat(voiceVolumeKey, 1f); }
		set { PlayerPrefs.SetFloat(voiceVolumeKey, Mathf.Clamp01(value)); }
	}

	void Awake()
	{
		for (int i = 0; i < musicSources.Length; i++)
			musicSources[i] = gameObject.AddComponent<AudioSource>();
		voiceSource = gameObject.AddComponent<AudioSource>();
	}

	void Update()
	{
		float deltaTime = Time.unscaledDeltaTime;
		float music = musicVolume.Step(deltaTime) * userMusicVolume;
		for (int i = 0; i < musicSources.Length; i++)
			musicSources[i].volume = Faded(musicSources[i], musicFades[i], deltaTime) * music;
		voiceSource.volume = Faded(voiceSource, voiceFade, deltaTime) * voiceVolume * userVoiceVolume;
	}

	// A source that has faded out is stopped.
	static float Faded(AudioSource source, Fader fade, float deltaTime)
	{
		float value = fade.Step(deltaTime);
		if (value == 0f && fade.target == 0f && source.isPlaying)
			source.Stop();
		return value;
	}

	public bool FindClip(string clipName, out AudioClip clip)
	{
		if (!clips.TryGetValue(clipName, out clip))
		{
			clip = Resources.Load<AudioClip>("Audio/" + clipName);
			clips[clipName] = clip;
		}
		return clip != null;
	}

	public float AdjustSoundVolume(float volume)
	{
		return volume * userSoundVolume;
	}

	// Full volume at the source, falling linearly to silence at the edge of the audible range.
	public float Fake3DVolume(float distance, Vector2 maxAudibleRange, float maxVolume)
	{
		float range = Mathf.Max(maxAudibleRange.x, maxAudibleRange.y);
		return AdjustSoundVolume(maxVolume * Mathf.Clamp01(1f - distance / range));
	}

	public AudioSource Add3DSource(GameObject target)
	{
		AudioSource source = target.AddComponent<AudioSource>();
		source.spatialBlend = 1f;
		return source;
	}

	// Starts the source unless it is already playing, so it can be called every step.
	public void Play(AudioSource source, float volume, float pitch, bool randomPitch = false)
	{
		source.volume = AdjustSoundVolume(volume);
		if (!source.isPlaying)
		{
			source.pitch = randomPitch ? pitch * Random.Range(0.9f, 1.1f) : pitch;
			source.Play();
		}
	}

	public void Play2D(string clipName, float volume = 1f, float pitch = 1f)
	{
		AudioSource source = GetSoundSource(clipName);
		if (source != null)
		{
			source.spatialBlend = 0f;
			Play(source, volume, pitch);
		}
	}

	public void Play3D(string clipName, Vector3 position)
	{
		AudioSource source = GetSoundSource(clipName);
		if (source != null)
		{
			source.transform.position = position;
			source.spatialBlend = 1f;
			Play(source, 1f, 1f);
		}
	}

	// A free pooled source with the clip, the oldest one when all are busy; null when the clip is missing.
	AudioSource GetSoundSource(string clipName)
	{
		AudioClip clip;
		if (!FindClip(clipName, out clip))
			return null;

		AudioSource source = soundSources.Find(s => !s.isPlaying);
		if (source == null && soundSources.Count < maxSoundSources)
		{
			GameObject go = new GameObject("Sound");
			go.transform.SetParent(transform);
			source = go.AddComponent<AudioSource>();
			soundSources.Add(source);
		}
		if (source == null)
		{
			source = soundSources[nextSoundSource];
			nextSoundSource = (nextSoundSource + 1) % maxSoundSources;
			source.Stop();
		}
		source.clip = clip;
		return source;
	}

	public bool IsMusicPlaying(AudioClip clip)
	{
		AudioSource source = musicSources[currentMusic];
		return source.clip == clip && source.isPlaying && musicFades[currentMusic].target > 0f;
	}

	// A null clip only fades the music out.
	public void PlayMusic(AudioClip clip, float fadeDuration, bool loop)
	{
		StopMusic(fadeDuration);
		if (clip == null)
			return;

		currentMusic = 1 - currentMusic;
		AudioSource source = musicSources[currentMusic];
		source.Stop();
		source.clip = clip;
		source.loop = loop;
		musicFades[currentMusic].To(0f, 0f);
		musicFades[currentMusic].To(1f, fadeDuration);
		source.Play();
	}

	public void StopMusic(float fadeDuration)
	{
		musicFades[currentMusic].To(0f, fadeDuration);
	}

	public void SetMusicVolume(float volume, float fadeDuration)
	{
		musicVolume.To(volume, fadeDuration);
	}

	public float GetMusicPitch()
	{
		return musicSources[currentMusic].pitch;
	}

	public void SetMusicPitch(float pitch)
	{
		foreach (AudioSource source in musicSources)
			source.pitch = pitch;
	}

	public void PlayVoice(AudioClip clip, float volume, float pitch)
	{
		voiceSource.Stop();
		voiceSource.clip = clip;
		voiceSource.pitch = pitch;
		voiceVolume = volume;
		voiceFade.To(1f, 0f);
		voiceSource.Play();
	}

	public void FadeOutVoice()
	{
		voiceFade.To(0f, voiceFadeDuration);
	}
}
