/*
 * Disables the target collider when that same collider enters this trigger.
 */
using UnityEngine;

public class TriggerDisableCollider : MonoBehaviour {
	
	public Collider2D targetCollider;
	
	void OnTriggerEnter2D (Collider2D other) {
		if(other == targetCollider){
			targetCollider.enabled = false;
		}
	}
}
