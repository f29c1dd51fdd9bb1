/*
 * Keeps string values in Unity's PlayerPrefs under keys passed through AssembleKey, which gets the
 * base key and divider set in the constructor; each write and delete calls PlayerPrefs.Save so the
 * change is written at once.
 */
using UnityEngine;

public class XboxStorageRepository : StorageRepository
{
    public XboxStorageRepository(string baseKey, string divider = ".")
    {
        this.baseKey = baseKey;
        this.divider = divider;
    }

    public override string GetString(string key, string defaultValue = "")
    {
        // If the assembled key is absent, defaultValue is returned, which is an empty string
        // unless the caller passes one.
        return PlayerPrefs.GetString(AssembleKey(key), defaultValue);
    }

    public override void SetString(string key, string value)
    {
        PlayerPrefs.SetString(AssembleKey(key), value);
        PlayerPrefs.Save();
    }

    public override bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(AssembleKey(key));
    }

    public override void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(AssembleKey(key));
        PlayerPrefs.Save();
    }
}
