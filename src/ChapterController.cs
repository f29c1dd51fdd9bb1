/*
 * Cycles a highlight across the V2DemoBtn children of this object. Awake gathers the children and
 * wires an InputIntervalManager so that left/right input moves a pointer, and Update must pump
 * that manager every frame for throttled input to reach the callback.
 */
using System.Linq;
using UnityEngine;

public class ChapterController : MonoBehaviour
{
	public string[] actionPressedButtons = new string[] { "Fire" };

	public System.Collections.Generic.List<V2DemoBtn> indicators;
	int pointer = 0;
	private InputIntervalManager intervalManager;

	void Awake()
	{
		indicators = GetComponentsInChildren<V2DemoBtn>().ToList();
		intervalManager = new InputIntervalManager();
		intervalManager.OnActionPressed = () =>
		{
			Debug.Log("action pressed");
		};
		intervalManager.OnLeftRightPressed = (v) =>
		{
			if (v == 0)
			{
				return;
			}
			// The pointer wraps in both directions: with 3 indicators, right from index 2 goes to
			// 0 and left from index 0 goes to 2.
			if (v > 0) 
			{
				pointer++;
				if (pointer >= indicators.Count)
				{
					pointer = 0;
				}
			} else {
				pointer--;
				if (pointer < 0)
				{
					pointer = indicators.Count - 1;
				}
			}
			SelectIndicator();
		};
		SelectIndicator();
	}

	/// <summary>
	/// Every indicator gets its Animator state set on each call, so exactly the one at pointer
	/// shows Highlighted and the rest return to Normal.
	/// </summary>
	void SelectIndicator()
	{
		for (int i = 0; i < indicators.Count; i++)
		{
			if (i != pointer)
			{
				indicators[i].GetComponent<Animator>().Play("Normal");
			}
			else
			{
				indicators[i].GetComponent<Animator>().Play("Highlighted");
			}
		}
	}

	void Update()
	{
		intervalManager.Update();
	}
}
