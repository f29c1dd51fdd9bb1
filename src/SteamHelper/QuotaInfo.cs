/*
 * Reports Steam Remote Storage quota, asking Steam afresh on every property read.
 */
using UnityEngine;
using Steamworks;

namespace SteamHelper {
    public static class QuotaInfo {
        private static int totalSpace;
        private static int availableSpace;
        
        public static int TotalSpace {
            get {
                GetQuota();
                return totalSpace;
            }
        }
        
        public static int AvailableSpace {
            get {
                GetQuota();
                return availableSpace;
            }
        }

        /// <summary>
        /// Fills both fields in one call; reading both properties therefore queries Steam twice,
        /// and the two values may come from different moments.
        /// </summary>
        private static void GetQuota() {
            SteamRemoteStorage.GetQuota(out totalSpace, out availableSpace);
        }
    }
}
