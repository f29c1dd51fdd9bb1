using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Takes an array of canvas groups and sets the alpha on them to the same value when you press down another on the list
/// To make it work, just add this script to a root gameobject and assign the canvas groups with the image attached + event triggers
/// </summary>
public class UIMultipleButtonTint : MonoBehaviour
{
	[SerializeField]
	CanvasGroup[] groups;
	/// <summary>
	/// _pressed holds the last applied state, so repeated down or up events do not rewrite every
	/// alpha.
	/// </summary>
	bool pressed = false;
	bool _pressed = false;

	[SerializeField]
	float normalAlpha = 0.5f;
	[SerializeField]
	float pressedAlpha = 1f;

	void Start()
	{
		foreach (var group in groups)
		{
			// Every group gets the normal alpha, but only groups with an EventTrigger respond to
			// presses; pressing any of them tints all groups.
			var trigger = group.GetComponent<EventTrigger>();
			group.alpha = normalAlpha;
			if (trigger != null)
			{
				EventHelper ev = new EventHelper(trigger);
				ev.AddListener(EventTriggerType.PointerDown, (e) => Down());
				ev.AddListener(EventTriggerType.PointerUp, (e) => Up());
			}
		}
	}

	void Up()
	{
		pressed = false;
		if (pressed != _pressed)
		{
			_pressed = pressed;
			foreach (var group in groups)
			{
				group.alpha = normalAlpha;
			}
		}
	}

	void Down()
	{
		pressed = true;
		if (pressed != _pressed)
		{
			_pressed = pressed;
			foreach (var group in groups)
			{
				group.alpha = pressedAlpha;
			}
		}
	}
}
