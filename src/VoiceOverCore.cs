/*
 * Plays voice-over clips and starts the matching subtitles through SubtitlesCore.Play with the
 * same clip name. With useResources true, Play uses the given clip, but reloads it from Resources
 * when the active language code differs from lastLoadedLanguage. Otherwise a coroutine, run on a
 * persistent object created on first use, loads an .ogg file from StreamingAssets. LoadVoiceFile
 * uses the "de" folder for German and "en" for every other language, and records that language
 * unless keepLanguage is set.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class VoiceOverCore : MonoBehaviour
{
	private static AudioClip voiceClip;

	private static string lastLoadedLanguage;

	private static VoiceOverCore _instance;
	private static VoiceOverCore instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject core = new GameObject("VoiceOverCore");
				DontDestroyOnLoad(core);
				_instance = core.AddComponent<VoiceOverCore>();
			} 
			return _instance;
		} 
	} 

	private static bool useResources = true;

	public static void Play(string inClipName, AudioClip inVoiceClip)
	{
		if (!useResources)
		{
			instance.StartCoroutine(_Play(inClipName));
		}
		else
		{
			//Load the clip if we changed Languages
			if (SmartLocalization.LanguageSystem.Instance.GetActiveLanguage().languageCode != lastLoadedLanguage)
				inVoiceClip = LoadVoiceFile(inClipName, true);

			// The reload passes keepLanguage true, which leaves lastLoadedLanguage unchanged, so
			// every call reloads while the languages differ.
			voiceClip = inVoiceClip;

			if (voiceClip != null)
			{
				AudioManager.Instance().PlayVoice(voiceClip, 1f, 1f);
				SubtitlesCore.Play(inClipName);
			}
		}
	}

	public static AudioClip LoadVoiceFile(string inClipName, bool keepLanguage = false)
	{
		if (SmartLocalization.LanguageSystem.Instance.GetActiveLanguage().languageCode == "de")
		{
			if (!keepLanguage)
				lastLoadedLanguage = "de";

			return Resources.Load<AudioClip>("Voice/de/" + inClipName);
		}
		else
		{
			if (!keepLanguage)
				lastLoadedLanguage = "en";

			return Resources.Load<AudioClip>("Voice/en/" + inClipName);
		}
	}

	public static float GetCurrentClipLength()
	{
		if (voiceClip != null)
		{
			return voiceClip.length;
		}

		return 1f; //default a second
	}

	private static IEnumerator _Play(string inClipName)
	{
		// This local hides the static field, so GetCurrentClipLength does not see a clip loaded
		// here.
		AudioClip voiceClip = null;
		string path = Application.dataPath + "/StreamingAssets/" + inClipName + ".ogg";

		//Check if folder/File exist before attempting to load
		if (!File.Exists(path))
			yield break;

		path = "file://" + path;
		WWW request = new WWW(path);

		yield return request;

		voiceClip = request.GetAudioClip(false, false);

		if (voiceClip != null)
		{
			AudioManager.Instance().PlayVoice(voiceClip, 1f, 1f);
			SubtitlesCore.Play(inClipName);
		}
	}
}
