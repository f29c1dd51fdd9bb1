/*
 * Keeps all key/value pairs in one encrypted Steam Remote Storage text file named after
 * Encryption.key, loaded into a dictionary at construction and rewritten in full on every change.
 * Keys are used as given, without the AssembleKey prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;

using SteamHelper;

public class SteamRemoteRepository: StorageRepository {
    const char separator = '§';
    const char keySeparator = '~';

    TextFile file;
    Dictionary<string, string> keyStore;

    public SteamRemoteRepository(string baseKey, string divider = ".") {
        this.baseKey = baseKey;
        this.divider = divider;
        
        var fileName = Encryption.key + ".txt";

        // Deletes every remote file whose name does not contain this user's file name before the
        // file is opened.
        FileIterator.ForEach((path, size) => {
            if(!path.Contains(fileName)) {
                SteamRemoteStorage.FileDelete(path);
            }
        });

        this.file = new TextFile(fileName,true);
        GetKeyStore();
    }

    /// <summary>
    /// Parses the format written by SetKeyStore, e.g. "a~1§b~2" becomes a→1 and b→2. Pieces without
    /// exactly one '~' are dropped, including the single empty piece of an empty file, and of
    /// duplicate keys the first one wins.
    /// </summary>
    private void GetKeyStore() {
        var _keyStore = new Dictionary<string, string>();

        var content = file.ReadAll(string.Empty);
        var combinedKeyValues = content.Split(separator);

        foreach(var combinedKeyValue in combinedKeyValues) {
            var keyValue = combinedKeyValue.Split(keySeparator);
            if(keyValue.Length == 2) {
                var key = keyValue[0];
                var value = keyValue[1];

                if(!_keyStore.ContainsKey(key)) {
                    _keyStore.Add(key, value);
                }
            }
        }

        this.keyStore = _keyStore;
    }

    /// <summary>
    /// Joins pairs with '§' between them and '~' inside each, then writes the whole file again.
    /// </summary>
    private void SetKeyStore() {
        int index = 0;
        var content = string.Empty;

        foreach(var kvp in keyStore) {
            if(index > 0) {
                content += separator;
            }

            content += kvp.Key + keySeparator + kvp.Value;
            index += 1;
        }
    
        file.WriteAll(content);
    }

    public override string GetString(string key, string defaultValue = "") {
        if(keyStore.ContainsKey(key)) {
            return keyStore[key];
        }

        return defaultValue;
    }

    public override void SetString(string key, string value) {
        // Separator characters in the value become spaces so it cannot split into extra pairs when
        // parsed again; e.g. "x~y" is stored as "x y".
        value = value.Replace(separator, ' ');
        value = value.Replace(keySeparator, ' ');

        if(keyStore.ContainsKey(key)) {
            keyStore[key] = value;
        } else {
            keyStore.Add(key, value);
        }

        SetKeyStore();
    }

    public override bool HasKey(string key) {
        return keyStore.ContainsKey(key);
    }

    public override void DeleteKey(string key) {
        if(keyStore.ContainsKey(key)) {
            keyStore.Remove(key);
            SetKeyStore();
        }
    }
};
