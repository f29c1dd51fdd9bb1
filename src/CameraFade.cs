using System;
using UnityEngine;

/// <summary>
/// Covers the picture over unscaled time: level 0 is clear, 1 fully covered.
/// </summary>
public static class CameraFade
{
	public static float level;


	public static void FadeOut(float delay, float duration, float hold, Color fadeColor, Action onDone)
	{
		LightFade.Fade(() => level, value => level = value, 1f, delay, duration, hold, onDone);
	}
}
