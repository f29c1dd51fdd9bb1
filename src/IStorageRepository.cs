/// <summary>
/// A key/value store for the saved game.
/// </summary>
public interface IStorageRepository
{
	string GetString(string key, string defaultValue = "");
	void SetString(string key, string value);
	bool HasKey(string key);
	void DeleteKey(string key);
}
