/*
 * Blends the music pitch from its value at first entry toward the target pitch across the zone.
 */
using UnityEngine;

public class FadeMusicPitch : FadeBase {

	public float targetPitch = 1f;
	private float originalPitch;

	protected override void Setup () {
		originalPitch = AudioManager.Instance().GetMusicPitch();
	}

	protected override void DoAction (float lerpFactor) {
		AudioManager.Instance().SetMusicPitch(Mathf.Lerp(originalPitch, targetPitch, lerpFactor));
	}
}
