/*
 * Checks which storage repository startup picks for each platform and Steam setup, and that each
 * repository writes, reads and deletes keys where a later run finds them. StorageTest gives every
 * test the same clearing in its constructor and its Dispose. It also supplies paths to the remote
 * folder and the JSON cloud file, and can read one key back from that file. StartGame runs the
 * startup scene for one frame and returns the type of repository it chose. EngineLoop.Reset
 * between two StartGame calls acts as quitting and relaunching.
 */
using System;
using System.IO;
using SteamHelper;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Storage and achievement tests start from the test's own (empty) cloud file, set the Steam and CloudOnce settings they
// need (signed-in user, cloud flags, guest) and leave no setting, repository or agent behind.
public abstract class StorageTest : GameTest, IDisposable
{
	protected const string User = "76561197960287930";
	/// <summary>
	/// Remote files live in a steam folder under the test's own folder.
	/// </summary>
	protected string Remote { get { return Path.Combine(folder, "steam"); } }
	protected string CloudFile { get { return Path.Combine(folder, "cloud.json"); } }

	protected StorageTest()
	{
		Clear();
		Trollpants.CloudOnce.Cloud.Provider.Storage.Load();
	}

	protected static void Set(string name, string value)
	{
		// A null value removes the variable from the process environment, which is how Clear
		// unsets it.
		Environment.SetEnvironmentVariable(name, value);
	}

	protected string Saved(string key)
	{
		string value = null;
		if (File.Exists(CloudFile))
			System.Text.Json.JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, string>>(File.ReadAllText(CloudFile)).TryGetValue(key, out value);
		return value;
	}

	protected static Type StartGame(bool mobile)
	{
		// The platform flag is set before the load, because the repository is already chosen after
		// the first frame.
		Application.SetMobile(mobile);
		SceneManager.RegisterScene(0, "L_Startup", () => new GameObject("Startup").AddComponent<Startup>());
		SceneManager.LoadScene(0);
		EngineLoop.RunFrame();
		return StorageInspector.repository.GetType();
	}

	/// <summary>
	/// Because StorageTest lists IDisposable again, the interface's Dispose maps to this method and
	/// not to GameTest's. Disposing a test therefore clears the settings first and then runs the
	/// base cleanup.
	/// </summary>
	public new void Dispose()
	{
		Clear();
		base.Dispose();
	}

	static void Clear()
	{
		// The Steam user, the two Steam cloud flags and the CloudOnce guest flag are the only
		// variables these tests set.
		foreach (string name in new[] { "STEAM_USER_ID", "STEAM_CLOUD_ACCOUNT", "STEAM_CLOUD_APP", "CLOUDONCE_GUEST" })
			Set(name, null);
		Startup.m_cloudProvider = Startup.CloudProvider.None;
		StorageInspector.repository = null;
		Achievement.Agent = null;
	}
}

public class StorageJobTests : StorageTest
{
	// From the start: on a computer signed in to Steam the game saves to one encrypted remote file named after
	// the encryption key, clears other remote files, and the next run loads the progress it saved.
	[Fact]
	public void SteamPlayerSavesToOneEncryptedRemoteFileThatTheNextRunReads()
	{
		Set("STEAM_USER_ID", User);
		// Two stale files are put in the remote folder; after saving, only the file named after
		// the encryption key may remain.
		Directory.CreateDirectory(Remote);
		File.WriteAllText(Path.Combine(Remote, "old1.sav"), "old");
		File.WriteAllText(Path.Combine(Remote, "old2.sav"), "old");
		Assert.Equal(typeof(SteamRemoteRepository), StartGame(false));

		ProgressManager.AddLevel(2);
		ProgressManager.AddLevel(4);
		ProgressManager.SetLastPlayedLevel(2);

		string file = Path.Combine(Remote, Encryption.key + ".txt");
		Assert.Equal(new[] { file }, Directory.GetFiles(Remote));
		// The file is read as UTF-16 text, and this string must not appear in it.
		Assert.DoesNotContain("78315161", File.ReadAllText(file, System.Text.Encoding.Unicode));
		// After the reset, the second run must pick the Steam repository again and read back last
		// played level 2 and both reached levels.
		EngineLoop.Reset();
		Assert.Equal(typeof(SteamRemoteRepository), StartGame(false));
		Assert.Equal(2, ProgressManager.ContinueFromLastPlayed(false));
		foreach (int id in new[] { 2, 4 })
			Assert.True(ProgressManager.pCollection.Contains(ProgressManager.lCollection.GetSceneGUIDById(id)));
	}

	[Fact]
	public void ConsoleSavesProgressThroughXboxStorageThatTheNextRunReads()
	{
		Application.SetConsole(true);
		Assert.Equal(typeof(XboxStorageRepository), StartGame(false));
		ProgressManager.AddLevel(2);
		EngineLoop.Reset();
		// Console mode is set again for the second run, which starts after the reset.
		Application.SetConsole(true);
		Assert.Equal(typeof(XboxStorageRepository), StartGame(false));
		Assert.True(ProgressManager.pCollection.Contains(ProgressManager.lCollection.GetSceneGUIDById(2)));
	}
}

public class StorageRuleTests : StorageTest
{
	/// <summary>
	/// A desktop without a Steam user gets PlayerPrefs, and mobile gets CloudOnce. A signed-in
	/// Steam user with both cloud flags at 1 gets remote storage even on mobile; if either flag is
	/// 0, the user gets PlayerPrefs.
	/// </summary>
	[Theory]
	[InlineData(false, null, "1", "1", typeof(PlayerPrefsRepository))]
	[InlineData(true, null, "1", "1", typeof(CloudOnceRepository))]
	[InlineData(true, User, "1", "1", typeof(SteamRemoteRepository))]
	[InlineData(false, User, "0", "1", typeof(PlayerPrefsRepository))]
	[InlineData(false, User, "1", "0", typeof(PlayerPrefsRepository))]
	public void StartupPicksTheRepository(bool mobile, string user, string cloudAccount, string cloudApp, Type repository)
	{
		Set("STEAM_USER_ID", user);
		Set("STEAM_CLOUD_ACCOUNT", cloudAccount);
		Set("STEAM_CLOUD_APP", cloudApp);
		Assert.Equal(repository, StartGame(mobile));
	}

	[Theory]
	[InlineData(typeof(PlayerPrefsRepository))]
	[InlineData(typeof(XboxStorageRepository))]
	public void PrefsRepositoriesKeepKeysUnderBaseKeyAndDivider(Type type)
	{
		// Both types are built through a constructor taking the base key and the divider.
		IStorageRepository repository = (IStorageRepository)Activator.CreateInstance(type, "InBetween", "_");
		Assert.Equal("none", repository.GetString("HasDied", "none"));
		repository.SetString("HasDied", "true");
		EngineLoop.Reset();
		Assert.Equal("true", PlayerPrefs.GetString("InBetween_HasDied"));
		Assert.True(repository.HasKey("HasDied"));

		repository.DeleteKey("HasDied");
		EngineLoop.Reset();
		Assert.False(PlayerPrefs.HasKey("InBetween_HasDied"));
		Assert.False(repository.HasKey("HasDied"));
	}

	[Theory]
	[InlineData(null, Startup.CloudProvider.CloudOnce, "cloud")]
	[InlineData("1", Startup.CloudProvider.CloudOnce, "fallback")]
	[InlineData(null, Startup.CloudProvider.None, "fallback")]
	public void CloudOnceStoresInTheCloudAndFallbackAndReadsTheFallbackWithoutCloud(string guest, Startup.CloudProvider provider, string read)
	{
		CloudOnceRepository repository = new CloudOnceRepository("InBetween", "_");
		// SetString writes the value both to the cloud file and to PlayerPrefs as a fallback.
		repository.SetString("InBetweenProgress", "cloud");
		Assert.Equal("cloud", Saved("InBetween_InBetweenProgress"));
		Assert.Equal("cloud", PlayerPrefs.GetString("InBetween_InBetweenProgress"));

		PlayerPrefs.SetString("InBetween_InBetweenProgress", "fallback");
		Set("CLOUDONCE_GUEST", guest);
		Startup.m_cloudProvider = provider;
		// The fallback was changed afterwards, so the result shows which copy is read. The cloud
		// copy is read only with provider CloudOnce and no guest flag.
		Assert.Equal(read, repository.GetString("InBetweenProgress"));
	}

	[Fact]
	public void CloudOnceDeleteSetsHasDiedToFalseAndClearsOtherKeys()
	{
		Startup.m_cloudProvider = Startup.CloudProvider.CloudOnce;
		CloudOnceRepository repository = new CloudOnceRepository("InBetween", "_");
		repository.SetString("HasDied", "true");
		repository.SetString("InBetweenLastPlayedLevel", "guid");
		// Deleting HasDied leaves it reading false instead of the default; a deleted other key
		// reads the default. Neither key leaves a PlayerPrefs entry.
		repository.DeleteKey("HasDied");
		repository.DeleteKey("InBetweenLastPlayedLevel");

		Assert.Equal("false", repository.GetString("HasDied", "none"));
		Assert.Equal("none", repository.GetString("InBetweenLastPlayedLevel", "none"));
		Assert.False(PlayerPrefs.HasKey("InBetween_HasDied"));
	}

	[Fact]
	public void SteamRepositoryStripsSeparatorsDeletesKeysAndCountsAgainstTheQuota()
	{
		Set("STEAM_USER_ID", User);
		SteamRemoteRepository repository = new SteamRemoteRepository("InBetween", "_");
		// § and ~ in a stored value come back as spaces, so a fresh repository reading the same
		// remote data gets x y z.
		repository.SetString("a", "x\u00a7y~z");
		repository.SetString("b", "2");
		repository.DeleteKey("b");

		SteamRemoteRepository next = new SteamRemoteRepository("InBetween", "_");
		Assert.Equal("x y z", next.GetString("a"));
		Assert.False(next.HasKey("b"));
		// Total space reports the remote quota, and available space is lower by what the stored
		// data takes.
		Assert.Equal(SteamRemoteStorage.Quota, QuotaInfo.TotalSpace);
		Assert.Equal(SteamRemoteStorage.Quota - 14, QuotaInfo.AvailableSpace);
	}
}
