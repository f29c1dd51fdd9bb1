/*
 * A UISelector that cycles through the display's distinct resolutions and applies the chosen one
 * with Screen.SetResolution on submit. Setup reduces Screen.resolutions to unique width/height
 * pairs and points activeIndex at the current screen size. UIWindowedSelector supplies the
 * fullscreen flag and reads back the active size. After a change, resolutionFix stays enabled for
 * 0.1 s, and base input handling is paused during that time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIResolutionSelector : UISelector
{
	public MeshRenderer resolutionFix;
	public UIWindowedSelector windowedSelector;

	public class SimpleResolution
	{
		public int width, height;
		public string displayName = string.Empty;

		public SimpleResolution(int width, int height)
		{
			this.width = width;
			this.height = height;
			this.displayName = width + "x" + height;
		}
	}

	List<SimpleResolution> resolutions;
	string[] texts;

	public int[] GetActiveResolution()
	{
		var r = resolutions[activeIndex];
		return new int[]{ r.width, r.height };
	}

	protected override void Setup()
	{
		//resolution detect
		resolutions = new List<SimpleResolution>();
		foreach (var res in Screen.resolutions)
		{
			var d = new SimpleResolution(res.width, res.height);
			// Entries that differ only in other fields, such as refresh rate, collapse to one
			// width/height pair.
			if (!resolutions.Exists(r => r.width == d.width && r.height == d.height))
			{
				resolutions.Add(new SimpleResolution(res.width, res.height));
			}
		}

		texts = new string[resolutions.Count];
		for (int i = 0; i < resolutions.Count; i++)
		{
			var res = resolutions[i];
			// If no entry matches the current screen size, activeIndex keeps its prior value.
			if (res.width == Screen.width && res.height == Screen.height)
			{
				activeIndex = i;
			}
			texts[i] = res.displayName;
		}

		SetText();
	}

	protected override void SetText()
	{
		text.text = texts[activeIndex];
	}

	bool isSubmit = false;
	protected override void Submit(BaseEventData e = null)
	{
		isSubmit = true;

		var a = resolutions[lastActiveIndex];
		var b = resolutions[activeIndex];
		// Only an actual size change touches the screen and opens the 0.1 s fix window.
		if (a.width != b.width || a.height != b.height)
		{
			resolutionFix.enabled = true;

			timer = Time.unscaledTime + 0.1f;
			Screen.SetResolution(b.width, b.height, windowedSelector.fullScreen);
			PlayerPrefs.Save();
			base.lastActiveIndex = activeIndex;
		}

		base.Submit(e);
	}

	protected override void Next()
	{
		// Base Update has already incremented activeIndex before calling this, so the wrap happens
		// here: with 4 entries, index 4 becomes 0.
		if (activeIndex > resolutions.Count - 1)
		{
			activeIndex = 0;
		}

		// A button click, where click is non-zero, commits the new choice immediately. Axis input
		// only previews it until Submit or Deselect.
		if (click != 0f)
		{
			Submit();
			click = 0f;
		}

		base.Next();
	}

	protected override void Prev()
	{
		if (activeIndex < 0)
		{
			activeIndex = resolutions.Count - 1;
		}

		if (click != 0f)
		{
			Submit();
			click = 0f;
		}

		base.Prev();
	}

	float timer;
	protected override void Update()
	{
		//disable fix after the resolution change
		if (resolutionFix.enabled && Time.unscaledTime > timer)
		{
			resolutionFix.enabled = false;
			if (isSubmit)
			{
				isSubmit = false;
			}
		}

		// Input is ignored while the fix is shown, so the index cannot move in the middle of a
		// change.
		if (!resolutionFix.enabled) base.Update();
	}
}
