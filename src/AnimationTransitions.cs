using UnityEngine;

public class AnimationTransitions : MonoBehaviour 
{	
		public Transform[] transitionControllers;					//!< animation controller transforms
		public float reactionTime = 0;								//!< reaction time value
		
		Vector3[] transitionCurrentPositions;						//!< current animation positions		
		Quaternion[] transitionCurrentRotations;					//!< current animation rotations
		
		bool firstFrameSkipped;										//!< first frame has been executed
		
		void Start () 
		{
				// initialize arrays
				transitionCurrentPositions = new Vector3[transitionControllers.Length];
				// Both arrays pair with transitionControllers by index; changing that list after
				// Start breaks the pairing.
				transitionCurrentRotations = new Quaternion[transitionControllers.Length];
		}

		void LateUpdate () 
		{
				// The first frame only records poses; smoothing starts on the next frame.
				if (firstFrameSkipped)
				{
						int index = 0;
						
						// perform transitions
						foreach (Transform ctrl in transitionControllers)
						{
								// Read in LateUpdate, after the Animator has written this frame's
								// pose.
								Vector3 pos  = ctrl.localPosition; 
								Quaternion rot = ctrl.localRotation; 
						
								TransitionController(ctrl, index, pos, rot);
								index++;
						}
						
				}else{

						// initialize transforms
						for (int t = 0; t < transitionControllers.Length; t++)
						{
								transitionCurrentPositions[t] = transitionControllers[t].localPosition; 
								transitionCurrentRotations[t] = transitionControllers[t].localRotation; 		
						}
				
						// skip first frames
						firstFrameSkipped = true;
				}

		}
		
		// This function will extend the reaction speed of animation transitions
		void TransitionController(Transform ctrl, int ctrlIndex, Vector3 finalPos, Quaternion finalRot)
		{
				// change position
				Vector3 newPos = Vector3.Lerp(transitionCurrentPositions[ctrlIndex], finalPos, Time.deltaTime * reactionTime * 1.5f);
				// Factor is deltaTime times reactionTime times 1.5, e.g. 0.016 x 10 x 1.5 = 0.24
				// of the gap per frame; reactionTime 0 freezes the pose.
				ctrl.localPosition = newPos;
				// The stored pose carries the smoothing into the next frame, since each frame's
				// animated pose is read afresh from the transform.
				transitionCurrentPositions[ctrlIndex] = newPos;
        	
				// change rotation
				Quaternion newRot = Quaternion.Slerp(transitionCurrentRotations[ctrlIndex], finalRot, Time.deltaTime * reactionTime * 1.5f);
				ctrl.localRotation = newRot;
				transitionCurrentRotations[ctrlIndex] = newRot;
		}	
}
