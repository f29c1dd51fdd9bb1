/*
 * Stores string settings in CloudOnce cloud variables and mirrors every write into a PlayerPrefs
 * repository built from the same baseKey and divider. Reads and key checks go to the cloud unless
 * HasCloudFailed reports a guest Google Play Games user or a cloud provider other than CloudOnce,
 * in which case they go to the PlayerPrefs repository instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal.Providers;

public class CloudOnceRepository : StorageRepository {
    public PlayerPrefsRepository playerPrefsFallback;
    
    public CloudOnceRepository(string baseKey, string divider = ".") {
        this.baseKey = baseKey;
        this.divider = divider;

        playerPrefsFallback = new PlayerPrefsRepository(baseKey, divider);
    }

    /// <summary>
    /// Wraps a getter and setter pair so that each cloud variable property can be reached through a
    /// string key.
    /// </summary>
    public class VariableHelper {
        Func<string> get;
        Action<string> set;

        public VariableHelper(Func<string> get, Action<string> set) {
            this.get = get;
            this.set = set;
        }

        public string Get() {
            return get.Invoke();
        }

        public void Set(string value) {
            set.Invoke(value);
        }
    }

    /// <summary>
    /// The keys are full assembled keys, so a lookup matches only when baseKey, divider and key
    /// combine into one of them, e.g. baseKey "InBetween", divider "_" and key "HasDied". Any other
    /// key makes the indexer throw KeyNotFoundException on the cloud paths of GetString, SetString
    /// and DeleteKey.
    /// </summary>
    private Dictionary<string, VariableHelper> lookupTable = new Dictionary<string, VariableHelper>() {
        { "InBetween_InBetweenLastPlayedLevel", new VariableHelper(get: () => CloudVariables.InBetween_InBetweenLastPlayedLevel, set: (v) => CloudVariables.InBetween_InBetweenLastPlayedLevel = v) },
        { "InBetween_InBetweenProgress", new VariableHelper(get: () => CloudVariables.InBetween_InBetweenProgress, set: (v) => CloudVariables.InBetween_InBetweenProgress = v) },
        { "InBetween_HasDied", new VariableHelper(get: () => CloudVariables.InBetween_HasDied, set: (v) => CloudVariables.InBetween_HasDied = v) }
    };

    public override string GetString(string key, string defaultValue = "") {
        if(HasCloudFailed()) {
            return playerPrefsFallback.GetString(key, defaultValue);
        }

        var data = lookupTable[AssembleKey(key)].Get();
        // A null or empty cloud value counts as unset and yields defaultValue.
        if(string.IsNullOrEmpty(data)) {
            data = defaultValue;
        }

        return data;
    }

    /// <summary>
    /// Writes the cloud variable and saves cloud storage even when HasCloudFailed is true, then
    /// writes the fallback, so both stores end up holding the value.
    /// </summary>
    public override void SetString(string key, string value) {
        lookupTable[AssembleKey(key)].Set(value);
        Cloud.Provider.Storage.Save();
        
        playerPrefsFallback.SetString(key, value);
    }

    public override bool HasKey(string key) {
        if(HasCloudFailed()) {
            return playerPrefsFallback.HasKey(key);
        } 

        // Reports only whether the key is mapped, not whether its variable holds a value.
        return lookupTable.ContainsKey(AssembleKey(key));
    }


    private bool HasCloudFailed() {
        return GooglePlayGamesCloudProvider.IsGuestUserDefault || Startup.m_cloudProvider != Startup.CloudProvider.CloudOnce;
    }

    /// <summary>
    /// When the cloud has failed, GetString already reads from the fallback, so this writes the
    /// fallback's own value back to it.
    /// </summary>
    public void SaveToFallback(string key) {
        playerPrefsFallback.SetString(key, GetString(key, String.Empty));
    }

    /// <summary>
    /// SetString also rewrites the fallback with the same value it was read from.
    /// </summary>
    public void SaveToCloud(string key) {
        SetString(key, playerPrefsFallback.GetString(key, String.Empty));
    }

    public override void DeleteKey(string key) {
        var val = AssembleKey(key);
        // HasDied is reset to "false" rather than emptied; other variables are cleared to an empty
        // string, which GetString then treats as unset.
        if(val == "InBetween_HasDied") {
            lookupTable[AssembleKey(key)].Set("false");
        } else {
            lookupTable[AssembleKey(key)].Set(String.Empty);
        }

        playerPrefsFallback.DeleteKey(key);
    }
}
