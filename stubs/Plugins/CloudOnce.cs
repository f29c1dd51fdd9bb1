// Stand-in for the CloudOnce plug-in (Trollpants): the cloud save is a local file (env CLOUDONCE_PATH), achievements are kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Trollpants.CloudOnce.CloudPrefs;

namespace Trollpants.CloudOnce
{
	public static class Cloud
	{
		public static CloudProvider Provider { get; } = new CloudProvider();
	}

	public class CloudProvider
	{
		public CloudStorage Storage { get; } = new CloudStorage();
	}

	public class CloudStorage
	{
		static readonly Dictionary<string, CloudVariable> variables = new Dictionary<string, CloudVariable>();
		static Dictionary<string, string> saved = Read();

		// CLOUDONCE_PATH: the file that stands for the cloud save, else "CloudOnce.json" beside the program.
		static string FilePath
		{
			get { return Path.GetFullPath(Env.Get("CLOUDONCE_PATH") ?? Path.Combine(AppContext.BaseDirectory, "CloudOnce.json")); }
		}

		static Dictionary<string, string> Read()
		{
			return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		}

		internal static void Register(CloudVariable variable)
		{
			variables[variable.Key] = variable;
			string text;
			variable.Text = saved.TryGetValue(variable.Key, out text) ? text : variable.Default;
		}

		public void Save()
		{
			foreach (CloudVariable variable in variables.Values)
			{
				saved[variable.Key] = variable.Text;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
		}

		public void Load()
		{
			saved = Read();
			foreach (CloudVariable variable in variables.Values)
			{
				Register(variable);
			}
		}
	}
}

namespace Trollpants.CloudOnce.CloudPrefs
{
	public abstract class CloudVariable
	{
		public readonly string Key;
		internal readonly string Default;

		protected CloudVariable(string key, string text)
		{
			Key = key;
			Default = text;
			CloudStorage.Register(this);
		}

		internal abstract string Text { get; set; }
	}

	public class CloudInt : CloudVariable
	{
		public int Value { get; set; }

		public CloudInt(string key, int defaultValue = 0) : base(key, defaultValue.ToString(CultureInfo.InvariantCulture)) { }

		internal override string Text
		{
			get { return Value.ToString(CultureInfo.InvariantCulture); }
			set { Value = int.Parse(value, CultureInfo.InvariantCulture); }
		}
	}

	public class CloudString : CloudVariable
	{
		public string Value { get; set; }

		public CloudString(string key, string defaultValue = "") : base(key, defaultValue) { }

		internal override string Text
		{
			get { return Value; }
			set { Value = value; }
		}
	}
}

namespace Trollpants.CloudOnce.Internal
{
	public class UnifiedAchievement
	{
		public readonly string ID;
		public bool IsUnlocked { get; private set; }
		public double Progress { get; private set; }

		public UnifiedAchievement(string id)
		{
			ID = id;
		}

		public void Unlock()
		{
			if (!IsUnlocked)
			{
				Debug.Log("[CloudOnce] Achievement unlocked: " + ID);
			}
			IsUnlocked = true;
			Progress = 100.0;
		}

		public void Reveal()
		{
			Debug.Log("[CloudOnce] Achievement revealed: " + ID);
		}

		// progress is a percentage; reaching 100 unlocks.
		public void Increment(double progress)
		{
			Progress = Math.Max(Progress, Math.Min(progress, 100.0));
			if (Progress >= 100.0)
			{
				Unlock();
			}
		}
	}
}

namespace Trollpants.CloudOnce.Internal.Providers
{
	public class GooglePlayGamesCloudProvider
	{
		// CLOUDONCE_GUEST=1: the player uses the default guest account, which has no cloud.
		public static bool IsGuestUserDefault
		{
			get { return Env.Flag("CLOUDONCE_GUEST", false); }
		}
	}
}
