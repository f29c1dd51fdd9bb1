using System;
using UnityEngine;

/// <summary>
/// Covers the picture with a colour over unscaled time: level 0 is clear, 1 fully covered.
/// </summary>
public static class CameraFade
{
	public static float level;
	public static Color color = Color.black;


	public static void FadeOut(float delay, float duration, float hold, Color fadeColor, Action onDone)
	{
		color = fadeColor;
		LightFade.Fade(() => level, value => level = value, 1f, delay, duration, hold, onDone);
	}
}
