/*
 * Base for effects that run OnChangeStart on enter, OnChange every frame while active and
 * OnChangeEnd on exit; subclasses override these empty hooks.
 */
using UnityEngine;

public class ChangeSpeed : MindImageEffect {

		bool changeSpeed;

		public override void OnEnter ()
		{
				changeSpeed = true;
		        OnChangeStart();
        }

		public override void OnExit ()
		{
				changeSpeed = false;
		        OnChangeEnd();
		}

		void Update()
		{
				if (	changeSpeed		) 
				{
				        OnChange();
				}
		}

        public virtual void OnChangeStart() { }

        public virtual void OnChange() { }

        public virtual void OnChangeEnd() { }

}
