/*
 * When the story player enters this trigger, its run speed and run animation rate change to the
 * set speed.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class ChangePlayerSpeed : MonoBehaviour {

	public float speed = 7f;
	
	void Start(){
		GetComponent<Collider2D>().isTrigger = true;
	}

	void OnTriggerEnter2D(Collider2D other){
		if(other.GetComponent<StoryPlayer>()){
			other.GetComponent<StoryPlayer>().ChangeRunAnimSpeed(speed);
		}
	}
}
