// Stand-in for the Unity engine: PlayerPrefs kept in a file (env PLAYERPREFS_PATH, else playerprefs.txt beside the program).
// One entry a line: key<TAB>type<TAB>value, type i/f/s; backslash, tab and newline escaped as \\ \t \n.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is string p && p.Length > 0 ? p : Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] f = line.Split('\t');
						if (f.Length != 3) continue;
						string k = Unescape(f[0]), v = Unescape(f[2]);
						prefs[k] = f[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : f[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return prefs;
			}
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static void Save()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			File.WriteAllLines(FilePath, Prefs.Select(kv => Escape(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
				+ Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		/// <summary>
		/// Every Set writes the whole file straight away, and so does DeleteKey. Unity only writes
		/// to disk on Save or when the application quits.
		/// </summary>
		static void Set(string key, object value) { Prefs[key] = value; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
		internal static void Forget() => prefs = null;
	}
}
