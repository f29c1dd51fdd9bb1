/*
 * Fades the alpha of every listed renderer's material along an animation curve. It follows the
 * curve after OnEnter and one minus the curve after OnExit, and both calls restart the shared
 * timer.
 */
using UnityEngine;

public class AnimateAlpha : MindImageEffect
{
		public AnimationCurve curve;
		public MeshRenderer[] objects;

		bool enter;
		float timer;
		float duration;
		float value;

		void Start()
		{
				duration = curve.keys[curve.keys.Length - 1].time;
		}

		public override void OnEnter()
		{
				timer = 0f;
				enter = true;
		}

		public override void OnExit()
		{
				timer = 0f;
				enter = false;
		}

		void Update()
		{
				if (enter)
						value = curve.Evaluate(timer * duration);
				else
						value = 1 - curve.Evaluate(timer * duration);

				foreach (MeshRenderer o in objects)
				{

						Color c = o.material.color;
						o.material.color = new Color(c.r, c.g, c.b, value);		
				}

				// timer gains deltaTime/duration each frame, so it reaches 1 after duration
				// seconds and the curve is sampled from 0 to its last key's time.
				if (timer < 1) timer += Time.deltaTime / duration;
		}
}
