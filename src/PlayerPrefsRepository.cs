/*
 * Stores strings in Unity PlayerPrefs under keys prefixed through AssembleKey.
 */
using UnityEngine;

public class PlayerPrefsRepository: StorageRepository {
    public PlayerPrefsRepository(string baseKey, string divider = ".") {
        this.baseKey = baseKey;
        this.divider = divider;
    }

    public override string GetString(string key, string defaultValue = "") {
        return PlayerPrefs.GetString(AssembleKey(key), defaultValue);
    }

    public override void SetString(string key, string value) {
        PlayerPrefs.SetString(AssembleKey(key), value);
        // Each write and delete calls PlayerPrefs.Save, so changes reach disk at once instead of
        // waiting for the application to quit.
        PlayerPrefs.Save();
    }

    public override bool HasKey(string key) {
        return PlayerPrefs.HasKey(AssembleKey(key));
    }

    public override void DeleteKey(string key) {
        PlayerPrefs.DeleteKey(AssembleKey(key));
        PlayerPrefs.Save();
    }
};
