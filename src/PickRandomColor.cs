/*
 * Blends the listed renderers from the previous color to a new random RGB over duration seconds.
 * The target keeps each material's current alpha, and with setAutomatically a new target is drawn
 * after each blend.
 */
using UnityEngine;

public class PickRandomColor : MonoBehaviour {

		public MeshRenderer[] objects;
		public bool setAutomatically;
		public float min = 80f;
		public float max = 200f;
		public float duration = 0.1f;

		float t;
		Color lastColor = Color.black;
		Color color = Color.black;

		void Start()
		{
				SetRandomColor();
		}

		void Update()
		{
				foreach (MeshRenderer o in objects)
						o.material.color = Color.Lerp(lastColor, new Color(color.r, color.g, color.b, o.material.color.a), t);


				if (t < 1) 
				{
						t += Time.deltaTime / duration;
				}
				else
				{
						if (setAutomatically)
								SetRandomColor();
				}
		}

		public void SetRandomColor()
		{
				t = 0;

				lastColor = new Color(color.r, color.g, color.b, color.a);
				// min and max are in 0–255 units scaled to Color's 0–1 range, so the defaults give
				// each channel about 0.31 to 0.78.
				color = new Color(Random.Range(min/255f, max/255f), Random.Range(min/255f, max/255f), Random.Range(min/255f, max/255f), 1f);
		}
}
