/*
 * Exposes whether Steam Cloud is usable and logs the stored "test" value at start.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

using SteamHelper;

public class SteamTest : MonoBehaviour {
    public static bool IsCloudEnabled {
        get {
            if(SteamManager.Initialized) {
                bool result = SteamRemoteStorage.IsCloudEnabledForAccount();
                // The app-level check runs only when the account-level one passed; both must hold,
                // and Steam that is not initialized reports false.
                result = result ? SteamRemoteStorage.IsCloudEnabledForApp() : result;
                return result;
            }

            return false;
        }
    }
    
    void Start () {
        Debug.Log(StorageInspector.repository.GetString("test", string.Empty));
	}
}
