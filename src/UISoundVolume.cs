/*
 * Binds a Slider to one of the AudioManager's three user volumes, picked by type. Awake wires
 * getter and setter delegates and seeds the slider. On each change it writes the volume,
 * highlights the positive or negative button according to direction, and plays a tick for larger
 * jumps. Update clears the highlight 0.05 s after the last change, and OnDisable saves
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class UISoundVolume : MonoBehaviour
{
	public enum Type
	{
		Sound,
		Music,
		Voice
	}

	public Type type;
	public MenuAudio menuAudio;

	public float value;
	public MenuManager menuManager;
	Func<float> GetVolume;
	Action<float> SetVolume;
	public Button positive;
	public Button negative;
	Color highlightColor;
	Color normalColor;

	void OnDisable()
	{
		PlayerPrefs.Save();
	}

	void SetAllColors(Button btn, Color color)
	{
		var col = btn.colors;
		col.normalColor = color;
		col.highlightedColor = color;
		col.disabledColor = color;
		col.pressedColor = color;
		btn.colors = col;
	}
	private Slider slider;

	void Awake()
	{
		slider = GetComponent<Slider>();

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

		switch (type)
		{
			case Type.Sound:
				GetVolume = () => AudioManager.Instance().userSoundVolume;
				SetVolume = (val) => AudioManager.Instance().userSoundVolume = val;
				break;
			case Type.Music:
				GetVolume = () => AudioManager.Instance().userMusicVolume;
				SetVolume = (val) => AudioManager.Instance().userMusicVolume = val;
				break;
			case Type.Voice:
				GetVolume = () => AudioManager.Instance().userVoiceVolume;
				SetVolume = (val) => AudioManager.Instance().userVoiceVolume = val;
				break;
		}
		// The stored volume maps onto normalizedValue, so it is read and written as a 0 to 1
		// fraction of the slider range.
		slider.normalizedValue = GetVolume();
		value = slider.normalizedValue;

		slider.onValueChanged.AddListener((eventData) =>
		{
			changed = true;
			// Each change pushes the reset deadline forward, so the highlight persists while the
			// slider is dragged.
			timer = Time.unscaledTime + 0.05f;

			menuManager.Select(gameObject);
			// value still holds the previous position at this point, so diff is the size of this
			// step.
			var diff = Mathf.Abs(value - slider.normalizedValue);
			if (slider.normalizedValue < value)
			{
				SetAllColors(negative, highlightColor);
				SetAllColors(positive, normalColor);
			}
			else
			{
				SetAllColors(positive, highlightColor);
				SetAllColors(negative, normalColor);
			}

			// Only jumps above 0.09 play a sound: moving from 0.5 to 0.6 ticks, while 0.5 to 0.55
			// stays silent.
			if (diff > 0.09f)
			{
				if (slider.normalizedValue < value)
				{
					menuAudio.PlayDownRaw();
				}
				else
				{
					menuAudio.PlayUpRaw();
				}
			}

			value = slider.normalizedValue;
			SetVolume(value);
		});
	}

	bool changed;
	float timer;
	void Update()
	{
		if (changed && Time.unscaledTime > timer)
		{
			changed = false;

			SetAllColors(positive, normalColor);
			SetAllColors(negative, normalColor);
		}
	}
}
