using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one global state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of every test: a fresh engine, and PlayerPrefs, Steam and cloud files in a folder of its own.
public abstract class GameTest : IDisposable
{
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(folder, "prefs.txt"));
		Environment.SetEnvironmentVariable("STEAM_REMOTE_PATH", Path.Combine(folder, "steam"));
		Environment.SetEnvironmentVariable("CLOUDONCE_PATH", Path.Combine(folder, "cloud.json"));
		EngineLoop.Reset();
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		Directory.Delete(folder, true);
	}
}
