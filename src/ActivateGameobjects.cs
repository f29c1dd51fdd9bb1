/*
 * When the tracked object enters this trigger, each target and all of its descendants, inactive
 * ones included, are set active or inactive to match the activate flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivateGameobjects : MonoBehaviour {

	public List<GameObject> targets;
	public Transform trackObject;
	public bool activate = true;

	private void Start () {
		if(trackObject == null){
			// Without an assigned object, the scene's StoryPlayer is tracked.
			trackObject = FindObjectOfType<StoryPlayer>().transform;
		}
	}

	private void OnTriggerEnter2D(Collider2D other){
		if(other.transform == trackObject){
			foreach(GameObject go in targets){
				go.SetActive(activate);
				foreach(Transform t in go.GetComponentsInChildren<Transform>(true)){
					t.gameObject.SetActive(activate);
				}
			}
		}
	}
}
