/*
 * Passes OnMindEnter, OnMindStay and OnMindExit on to OnEnter, OnStay and OnExit of every listed
 * effect, in array order.
 */
using UnityEngine;

public class MultipleMindImageEffects : MonoBehaviour 
{

		public MindImageEffect[] effects = new MindImageEffect[0];
		
	
		void Start () 
		{
				// Replaces a null array so the loops run over nothing.
				if (effects == null)
						effects = new MindImageEffect[0];
		}
		

		void OnMindEnter() 
		{
				foreach (MindImageEffect effect in effects)
				{
						effect.OnEnter();
				}
		}

		void OnMindStay() 
		{
				foreach (MindImageEffect effect in effects)
				{
						effect.OnStay();
				}
		}

		void OnMindExit() 
		{
				foreach (MindImageEffect effect in effects)
				{
						effect.OnExit();
				}
		}
}
