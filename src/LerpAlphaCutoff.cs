/*
 * Tweens a float material property, by default _Cutoff, on the listed renderers toward max after
 * OnEnter and toward min after OnExit, over duration seconds. Each switch can play a 2D sound.
 */
using UnityEngine;

public class LerpAlphaCutoff : MindImageEffect {

		public MeshRenderer[] objects;
		public float min = 0.8f;
		public float max = 0.95f;
		public float duration = 1;
		public string property = "_Cutoff";

		float t;
		bool enter;
		float value;
		float lastValue;

		public string attach2DSound = string.Empty;
		public float volume = 1f;

		void Update()
		{
				if (enter)
						value = Mathf.Lerp(lastValue, max, t);
				else
						value = Mathf.Lerp(lastValue, min, t);

				foreach (MeshRenderer o in objects)
						o.material.SetFloat(property, value);

				if (t < 1) t += Time.deltaTime / duration; 
		}

		public override void OnEnter()
		{
				t = 0f;
				// Starting from the current value lets an exit in the middle of an enter tween
				// reverse smoothly instead of jumping.
				lastValue = value;
				enter = true;

				if (attach2DSound != string.Empty)
						AudioManager.Instance().Play2D(attach2DSound, volume, 1f);
		}

		public override void OnExit()
		{
				t = 0f;
				lastValue = value;
				enter = false;

				if (attach2DSound != string.Empty)
						AudioManager.Instance().Play2D(attach2DSound, volume, 1f);
		}
}
