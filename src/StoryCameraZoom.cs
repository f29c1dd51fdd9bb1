/*
 * Blends the story camera distance from its value at first entry toward zoom, finding the camera
 * on first entry if none is set.
 */
using UnityEngine;

public class StoryCameraZoom : FadeBase {

	public float zoom;
	public StoryCamera storyCamera;
	float zoomFrom;

	protected override void Start () {
		base.Start();
	}

	protected override void DoAction(float lerpFactor){
		storyCamera.distance = Mathf.Lerp(zoomFrom, zoom, lerpFactor);
	}
	
	protected override void Setup () {
		if(storyCamera == null){
			storyCamera = FindObjectOfType<StoryCamera>();
		}

		zoomFrom = storyCamera.distance;
	}
}
