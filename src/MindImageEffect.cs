using UnityEngine;

/// <summary>
/// Base for effects driven by zone enter, stay and exit; all hooks do nothing by default.
/// </summary>
public class MindImageEffect : MonoBehaviour 
{
		/// Player entered the image target
		public virtual void OnEnter()
		{
		}

		/// Player continiously seeing the image target
		public virtual void OnStay()
		{	
		}

		/// Player exit the image target
		public virtual void OnExit()
		{
		}
}
