/*
 * Hides its MeshRenderer on Awake, shows it on OnEnter, and hides it on OnExit only when
 * shouldDisable is set.
 */
using UnityEngine;

public class TiggerRenderer : MindImageEffect {

		MeshRenderer mr;
		public bool shouldDisable;

		void Awake ()
		{
			mr = GetComponent<MeshRenderer>();		
			mr.enabled = false;		
		}

		public override void OnEnter()
		{
				mr.enabled = true;
		}

		public override void OnExit()
		{
				if (shouldDisable)
						mr.enabled = false;
		}
}
