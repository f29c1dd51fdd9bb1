/*
 * Base for the key/value stores; each concrete repository may namespace its keys through
 * AssembleKey.
 */
using System.Security.Cryptography;

public abstract class StorageRepository: IStorageRepository {
    private string _baseKey;
    public string baseKey { get { return _baseKey; } set { _baseKey = value; } }

    private string _divider;
    public string divider { get { return _divider; } set { _divider = value; } }
    
    public abstract string GetString(string key, string defaultValue = "");
    public abstract void SetString(string key, string value);
    public abstract bool HasKey(string key);
    public abstract void DeleteKey(string key);
    
    /// <summary>
    /// Joins the three parts, e.g. baseKey "Game", divider "." and key "score" give "Game.score"; a
    /// null part is concatenated as empty.
    /// </summary>
    protected string AssembleKey(string key) {
        return baseKey + divider + key;
    }
}
