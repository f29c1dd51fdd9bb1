/*
 * After delayStart seconds, raises the stack's Y scale from minStack by incrementAmount every
 * timeUntilIncrement seconds, stopping once it reaches maxStack.
 */
using UnityEngine;

public class PaperStack : MonoBehaviour 
{
		public SetTilingByScale stack;
		public float minStack;
		public float maxStack = 4f;
		public float timeUntilIncrement = 4f;
		public float incrementAmount = 1f;
		
		public float delayStart = 3f;
		
		float timer;
		float currentStack;

		// Use this for initialization
		void Start () 
		{
				SetStack(minStack);
		}
		
		// Update is called once per frame
		void Update () 
		{
				if (Time.time < delayStart || currentStack >= maxStack)
						return;

				
				// timer starts at 0, so with the defaults of 3 and 4 the first step comes just
				// after 4 seconds.
				if (Time.time > timer + timeUntilIncrement)
				{
						timer = Time.time;

						SetStack(currentStack + incrementAmount);
				}
		}

		public void SetStack(float value)
		{
				currentStack = value;
				stack.scale = new Vector2(stack.scale.x, value);
		}
}
