using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

public class SubtitlesCore : MonoBehaviour
{
	private static SubtitlesCore _instance;
	/// <summary>
	/// The first access builds a persistent object holding the "Subtitle-Canvas" prefab from
	/// Resources. The object survives scene loads, so it is built only once.
	/// </summary>
	private static SubtitlesCore instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject core = new GameObject("SubtitlesCore");
				DontDestroyOnLoad(core);
				_instance = core.AddComponent<SubtitlesCore>();
				GameObject canvas = Instantiate(Resources.Load("Subtitle-Canvas") as GameObject);
				canvas.transform.SetParent(core.transform);
				_instance.subtitleTextObject = canvas.GetComponentInChildren<UnityEngine.UI.Text>();
			} 
			return _instance;
		} 
	} 

	private UnityEngine.UI.Text subtitleTextObject;
	public static int subtitleCharacterCount = 48;
	/// <summary>
	/// A sentence of up to 48 + 16 = 64 characters stays whole. Only longer sentences are broken
	/// into pieces.
	/// </summary>
	private static int subtitleCharacterCountBuffer = 16;

	public static bool showSubtitles
	{
		get
		{
			// Subtitles are off until the preference has been set to a non-zero value.
			return PlayerPrefs.GetInt("ShowSubtitles", 0) == 0 ? false : true;
		}

		set
		{
			PlayerPrefs.SetInt("ShowSubtitles", value == true ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	private readonly static string sentenceSplit = ".?!";
	private readonly static string[] markerLineSplit = new[]{ "\r\n", "\n" };
	private readonly static string[] markerSplit = new[]{ "-" };

	public class SubtitleData
	{
		public class Marker
		{
			public float start;
			public float end;
			public float duration;

			public Marker(float inStart, float inEnd)
			{
				start = inStart;
				end = inEnd;
				duration = end - start;
			}
		}

		public List<string> text = new List<string>(); 
		public List<Marker> marker = new List<Marker>(); 

		public SubtitleData(string inText, string inMarker)
		{
			// The lookbehind keeps each mark on its sentence. For example, "Hi. Go!" gives "Hi.",
			// " Go!" and a trailing empty entry, which is why the count check subtracts one.
			string[] inSentences = Regex.Split(inText, "(?<=[" + sentenceSplit + "])");
			// Each marker line is expected in the form "start-end", with one line per sentence.
			string[] inMarkerSentences = inMarker.Split(markerLineSplit, StringSplitOptions.None); 

			if (inMarkerSentences.Length != inSentences.Length - 1) //-1 because of empty last object
			{
				Debug.LogWarning("Marker (" + inMarkerSentences.Length + ") and Sentence (" + (inSentences.Length - 1) + ") Count mismatch!");
				// On a mismatch, text and marker stay empty.
				return;
			}

			List<Marker> _marker = new List<Marker>(); 

			for (int i = 0; i < inMarkerSentences.Length; i++)
			{
				string[] markerTime = inMarkerSentences[i].Split(markerSplit, StringSplitOptions.None); 

				// Marker times are written with a '.', whatever the player's culture; a time that does not
				// parse is NaN.
				float start;
				if (!float.TryParse(markerTime[0], NumberStyles.Float, CultureInfo.InvariantCulture, out start)) start = float.NaN;
				float end;
				if (!float.TryParse(markerTime[1], NumberStyles.Float, CultureInfo.InvariantCulture, out end)) end = float.NaN;

				if (float.IsNaN(start) || float.IsNaN(end))
				{
					Debug.LogWarning("Error parsing marker data: " + inMarker);
					return;
				}

				_marker.Add(new Marker(start, end));
			}

			int textMax = 0;
			List<string> _subtitleText = new List<string>(); 
			List<Marker> _subtitleMarker = new List<Marker>(); 

			//Finaly fill the lists
			for (int i = 0; i < _marker.Count; i++)
			{
				//Check if the sentence is too long
				//Smartly split the text up with no mid word cuts
				textMax = Mathf.CeilToInt((float)inSentences[i].Length / (float)subtitleCharacterCount);

				if (textMax > 1 && inSentences[i].Length <= subtitleCharacterCount + subtitleCharacterCountBuffer)
					textMax = 1;
				
				if (textMax > 1)
				{
					//Seperate the sentence by the closest space seen after the maximum Character allowed
					//Ex: Helllooo my friend, *how* can i help you today with this request, we *thought* you had died in the line of duty.
					//You can clearly see what is on a new line. If a longer sentence is used, it may take more lines to show
					int indexStart = 0;
					for (int j = 0; j < textMax; j++)
					{
						// The search starts 48 characters in, so a piece runs to the first space
						// after that point and may be longer than 48. The space then begins the
						// next piece. Once the search reaches the end, IndexOf returns -1.
						int indexEnd = inSentences[i].IndexOf(" ", Mathf.Min(inSentences[i].Length, indexStart + subtitleCharacterCount)); //get the closest space (last word break, no mid word)
						if (indexEnd - indexStart > 0)
						{
							_subtitleText.Add(inSentences[i].Substring(indexStart, indexEnd - indexStart));
						}
						else
						{
							//No space left, take the rest of the sentence
							_subtitleText.Add(inSentences[i].Substring(indexStart, inSentences[i].Length - indexStart));
							// Fewer pieces than first counted: the time is divided among those there are.
							textMax = j + 1;
							break;
						}

						indexStart = indexEnd;
					}
				}
				else
				{
					//This line will display as is
					_subtitleText.Add(inSentences[i]);
				}

				if (textMax > 1)
				{
					//Divide up the time
					float eachInterval = _marker[i].duration / textMax;
					for (int j = 0; j < textMax; j++)
					{
						_subtitleMarker.Add(new Marker(_marker[i].start + (j * eachInterval), _marker[i].start + (j * eachInterval) + eachInterval));
					}
				}
				else
				{
					//This line will display as is
					_subtitleMarker.Add(_marker[i]);
				}
			}

			text.AddRange(_subtitleText);
			marker.AddRange(_subtitleMarker);
		}
	}

	private SubtitleData subtitleData;

	public static void Play(string inName, OnSubtitleUpdate inOnSubtitleUpdate = null)
	{
		if (!showSubtitles)
			return;

		// Any running subtitle is cleared before the lookup, even if the lookup fails.
		instance.Reset();

		string inText;
		SmartLocalization.LanguageSystem.Instance.languageValues.TryGetValue(inName, out inText); //try load our file if it exists

		if (string.IsNullOrEmpty(inText)) //does nothing if no subtitles are available for this voice clip
		{
			Debug.LogWarning("Subtitles for " + inName + " not found!");
			return;
		}

		TextAsset inMarkerTextRaw;

		// Only German has its own markers. Every other language uses the English ones.
		if (SmartLocalization.LanguageSystem.Instance.GetActiveLanguage().languageCode == "de")
		{
			inMarkerTextRaw = Resources.Load("SubtitleMarker/de/" + inName, typeof(TextAsset)) as UnityEngine.TextAsset; //try load our marker if one exists
		}
		else
		{
			inMarkerTextRaw = Resources.Load("SubtitleMarker/en/" + inName, typeof(TextAsset)) as UnityEngine.TextAsset; //try load our marker if one exists
		}

		if (inMarkerTextRaw == null)
		{
			Debug.LogWarning("Marker for " + inName + " not found! - SubtitleMarker/" + inName);
			return;
		}

		instance.subtitleData = new SubtitleData(inText, inMarkerTextRaw.text);

		// A marker mismatch leaves no markers: nothing shows.
		if (instance.subtitleData.marker.Count == 0)
			return;

		// Marker times count from this call, because Reset set timer to 0.
		instance.targetTime = instance.subtitleData.marker[0].start; //set the starting values
		instance.endTime = instance.subtitleData.marker[0].end;

		// Reset has removed the handler of the subtitle before.
		instance.onSubtitleUpdate += inOnSubtitleUpdate;
	}

	private float timer;
	private float endTime;
	private float targetTime;
	private int currentIndex;

	public delegate void OnSubtitleUpdate(string text);
	private OnSubtitleUpdate onSubtitleUpdate;
	private void Reset()
	{
		subtitleData = null;
		onSubtitleUpdate = null;
		subtitleTextObject.text = string.Empty;
		currentIndex = 0;
		timer = 0f;
		targetTime = 0f;
		endTime = 0f;
	}

	private void OnLevelWasLoaded(int levelID)
	{
		Reset();
	}

	private void Update()
	{
		if (subtitleData == null)
			return;

		// Unscaled time keeps subtitles advancing while timeScale is 0.
		timer += Time.unscaledDeltaTime; //our own 'scaled time' for when we are in a paused state

		// The end check runs first, so a single frame can clear one piece and show the next one if
		// its start has already passed.
		if (timer >= endTime)
		{
			if (onSubtitleUpdate != null)
				onSubtitleUpdate.Invoke(string.Empty);

			subtitleTextObject.text = string.Empty;
			currentIndex++; //move to the next in the list

			if (currentIndex >= subtitleData.marker.Count)
			{
				Reset();
				return;
			}

			targetTime = subtitleData.marker[currentIndex].start;
			endTime = subtitleData.marker[currentIndex].end;
		}

		if (timer >= targetTime)
		{
			if (currentIndex < subtitleData.text.Count)
			{
				if (onSubtitleUpdate != null)
					onSubtitleUpdate.Invoke(subtitleData.text[currentIndex]);

				subtitleTextObject.text = subtitleData.text[currentIndex];
			}
		}
	}
}
