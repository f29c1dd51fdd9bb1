/*
 * Base for left/right option pickers. Subclasses fill their choices in Setup and display
 * activeIndex in SetText, while this class turns horizontal axis input or positive/negative clicks
 * into throttled activeIndex steps. lastActiveIndex holds the committed choice. Submit commits it,
 * and a bare Deselect, as from OnDisable, reverts to it. The Deselect event submits first, so
 * moving off the control keeps the change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class UISelector : MonoBehaviour
{
	public MenuAudio menuAudio;
	public MenuManager menuManager;
	public Button positive;
	public Button negative;
	protected bool selected = false;
	protected bool pressed = false;
	protected Text text;
	protected int activeIndex = 0;
	protected int lastActiveIndex = 0;
	float nextAction;
	protected float click = 0f;
	private Color highlightColor, normalColor;

	void Start()
	{
		if (positive == null)
		{
			positive = transform.FindChild("positive").GetComponent<Button>();
		}
		if (negative == null)
		{
			negative = transform.FindChild("negative").GetComponent<Button>();
		}

		highlightColor = positive.colors.highlightedColor;
		normalColor = positive.colors.normalColor;

		positive.onClick.AddListener(() =>
		{
			selected = true;
			menuManager.Select(gameObject);
			// click stands in for an axis reading during one Update: 1 steps forward and -1 steps
			// back.
			click = 1f;
		});
		negative.onClick.AddListener(() =>
		{
			selected = true;
			menuManager.Select(gameObject);
			click = -1f;
		});
		text = transform.GetComponentInChildren<Text>();
		// Setup runs before lastActiveIndex is captured, so a subclass's starting index becomes
		// the committed one.
		Setup();

		var events = GetComponent<EventTrigger>();
		EventHelper eve = new EventHelper(events);
		eve.AddListener(EventTriggerType.Select, Select);
		eve.AddListener(EventTriggerType.Deselect, (BaseEventData eventData) =>
		{
			Submit(); Deselect();
		});
		eve.AddListener(EventTriggerType.Submit, Submit);

		lastActiveIndex = activeIndex;
	}

	void OnDisable()
	{
		Deselect();
	}

	protected abstract void Setup();
	protected abstract void SetText();

	protected virtual void Select(BaseEventData e = null)
	{
		lastActiveIndex = activeIndex;
		selected = true;
	}

	protected virtual void Deselect(BaseEventData e = null)
	{
		activeIndex = lastActiveIndex;
		SetText();
		selected = false;
	}

	protected virtual void Submit(BaseEventData e = null)
	{
		SetText();
		lastActiveIndex = activeIndex;
	}

	protected virtual void Next()
	{
		SetText();
		menuAudio.PlayUpRaw();
	}

	protected virtual void Prev()
	{
		SetText();
		menuAudio.PlayDownRaw();
	}

	/// <summary>
	/// Setting every state colour alike makes the button show that colour whatever the pointer
	/// state is.
	/// </summary>
	void SetAllColors(Button btn, Color color)
	{
		var col = btn.colors;
		col.normalColor = color;
		col.highlightedColor = color;
		col.disabledColor = color;
		col.pressedColor = color;
		btn.colors = col;
	}

	protected virtual void Update()
	{
		if (selected)
		{
			float t = Time.unscaledTime;

			float value = InBetweenInputModule.GetAxesRaw(InBetweenInputModule.hAxes);
			// A physical axis reading takes precedence over a pending button click.
			value = value == 0 ? click : value;
			bool allow = false;

			if (value != 0f)
			{
				// A held axis repeats at most actionsPerSecond times per second.
				allow = t > nextAction;
				if (value > 0f)
				{
					SetAllColors(positive, highlightColor);
					SetAllColors(negative, normalColor);
				}
				else
				{
					SetAllColors(negative, highlightColor);
					SetAllColors(positive, normalColor);
				}
			}
			else
			{
				SetAllColors(positive, normalColor);
				SetAllColors(negative, normalColor);
			}

			if (allow)
			{
				if (value > 0f)
				{
					activeIndex++;
					Next();
				}
				else
				{
					activeIndex--;
					Prev();
				}
				// For example, with actionsPerSecond at 5, a held axis steps at most once every
				// 0.2 s.
				nextAction = t + 1f / InBetweenInputModule.actionsPerSecond;
			}
			// The click is used up even when throttled, after Next or Prev could see it.
			click = 0f;
		}
	}

}
