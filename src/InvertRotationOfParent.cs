using UnityEngine;

[ExecuteInEditMode]
public class InvertRotationOfParent : MonoBehaviour 
{
		// Use this for initialization
		void Start () 
		{
		}
		
		// Update is called once per frame
		void Update () 
		{		
				// Undoes the parent's local rotation every frame, in edit mode too.
				this.transform.localRotation = Quaternion.Inverse( this.transform.parent.localRotation );
		}
}
