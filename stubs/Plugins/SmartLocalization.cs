// Stand-in for the Smart Localization plug-in: the active language (env LANGUAGE, default "en") and its lines from Resources/Localization/<code>.txt.
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;

		public SmartCultureInfo(string languageCode)
		{
			this.languageCode = languageCode;
		}
	}

	public class LanguageSystem
	{
		public delegate void ChangeEventHandler(Dictionary<string, string> languageValues);

		static LanguageSystem instance;
		SmartCultureInfo activeLanguage;
		public Dictionary<string, string> languageValues;
		public event ChangeEventHandler OnChange;

		public static LanguageSystem Instance
		{
			get { return instance ?? (instance = new LanguageSystem()); }
		}

		LanguageSystem()
		{
			// LANGUAGE may be a gettext list such as "de_DE:de"; its first entry's language is used.
			string code = Env.Get("LANGUAGE");
			Load(string.IsNullOrEmpty(code) ? "en" : code.Split(':')[0].Split('_', '.')[0]);
		}

		static string FileOf(string code)
		{
			return Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", code + ".txt");
		}

		// A language without a file falls back to "en". Lines are key=value; "\n" in a value is a line break.
		void Load(string code)
		{
			if (!File.Exists(FileOf(code)))
			{
				code = "en";
			}
			activeLanguage = new SmartCultureInfo(code);
			languageValues = new Dictionary<string, string>();
			if (!File.Exists(FileOf(code)))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(FileOf(code)))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("#"))
				{
					languageValues[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
				}
			}
		}

		public SmartCultureInfo GetActiveLanguage()
		{
			return activeLanguage;
		}

		public void ChangeLanguage(string languageCode)
		{
			Load(languageCode);
			if (OnChange != null)
			{
				OnChange(languageValues);
			}
		}
	}
}
