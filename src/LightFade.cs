using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the scene light level over unscaled time: FadeIn to full (1), FadeOut to dark (0). Fades
/// run on a persistent object, so they go on through pauses and scene loads.
/// </summary>
public class LightFade : MonoBehaviour
{
	public static float level = 1f;

	private static LightFade runner;


	public static void FadeIn(float delay, float duration, float hold, Action onDone)
	{
		Fade(() => level, value => level = value, 1f, delay, duration, hold, onDone);
	}

	public static void FadeOut(float delay, float duration, float hold, Action onDone)
	{
		Fade(() => level, value => level = value, 0f, delay, duration, hold, onDone);
	}

	/// <summary>
	/// Moves a value to target over duration seconds after delay, waits hold seconds, then calls
	/// onDone once.
	/// </summary>
	public static void Fade(Func<float> get, Action<float> set, float target, float delay, float duration, float hold, Action onDone)
	{
		if (runner == null)
		{
			GameObject obj = new GameObject("LightFade");
			DontDestroyOnLoad(obj);
			runner = obj.AddComponent<LightFade>();
		}
		runner.StartCoroutine(Run(get, set, target, delay, duration, hold, onDone));
	}

	private static IEnumerator Run(Func<float> get, Action<float> set, float target, float delay, float duration, float hold, Action onDone)
	{
		for (float start = Time.unscaledTime; Time.unscaledTime < start + delay;)
		{
			yield return null;
		}

		float from = get();
		for (float start = Time.unscaledTime; Time.unscaledTime < start + duration;)
		{
			yield return null;
			set(Mathf.Lerp(from, target, (Time.unscaledTime - start) / duration));
		}
		set(target);

		for (float start = Time.unscaledTime; Time.unscaledTime < start + hold;)
		{
			yield return null;
		}
		if (onDone != null)
		{
			onDone();
		}
	}
}
