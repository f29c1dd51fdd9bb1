/*
 * When the story player enters, this sets whether the black wall retreats, taken from this
 * component's flag.
 */
using UnityEngine;

public class StoryBlackWallPushback : MonoBehaviour {

	public StoryBlackWall blackWall;
	public bool enablePushback = true;

	private void OnTriggerEnter2D (Collider2D other) {
		if(other.GetComponent<StoryPlayer>()){
			blackWall.doesRetreat = enablePushback;
		}
	}
}
