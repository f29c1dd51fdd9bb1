/// <summary>
/// The storage the game saves to. Startup picks it for the platform; until then it is PlayerPrefs.
/// </summary>
public static class StorageInspector
{
	private static IStorageRepository current;

	public static IStorageRepository repository
	{
		get
		{
			if (current == null)
			{
				current = new PlayerPrefsRepository("InBetween", "_");
			}
			return current;
		}
		set
		{
			current = value;
		}
	}
}
