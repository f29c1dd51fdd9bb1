/*
 * Moves the story camera offset from its value at first entry toward the set offset as the player
 * crosses the zone.
 */
using UnityEngine;

public class FadeCameraOffset : FadeBase {
	
	public StoryCamera storyCamera;
	public Vector2 offset;
	private Vector2 offsetOld;
	
	protected override void Start () {
		base.Start();
		
		if(storyCamera == null){
			storyCamera = FindObjectOfType<StoryCamera>();
		}
	}

	protected override void Setup () {
		offsetOld = storyCamera.cameraOffset;
	}

	protected override void DoAction (float lerpFactor) {
		storyCamera.cameraOffset = Vector2.Lerp(offsetOld, offset, lerpFactor);
	}
}
