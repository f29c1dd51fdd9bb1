/*
 * Hides its MeshRenderer on Awake, shows it on OnMindEnter, and hides it on OnMindExit only when
 * shouldDisable is set.
 */
using UnityEngine;

public class MindImageReceiver : MonoBehaviour {

		MeshRenderer mr;
		public bool shouldDisable;

		void Awake ()
		{
				mr = GetComponent<MeshRenderer>();		
				mr.enabled = false;		
		}

		void OnMindEnter()
		{
				mr.enabled = true;
	
		}

		void OnMindExit()
		{
				if (shouldDisable)
						mr.enabled = false;
		}
}
