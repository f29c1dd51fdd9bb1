using System;
using UnityEngine;
using Steamworks;

namespace SteamHelper {
    public static class FileIterator {
        /// <summary>
        /// Calls Callback with the name and size of every file in this app's Steam Remote Storage.
        /// </summary>
        public static void ForEach(Action<string, int> Callback) {
            int fileCount = SteamRemoteStorage.GetFileCount();
            // Backwards, so the callback may delete the file it is given without skipping the next one.
            for(int i=fileCount-1; i>=0; i--) {
                int fileSize = 0;
                // fileSize receives the size Steam reports for file i.
                string fileName = SteamRemoteStorage.GetFileNameAndSize(i, out fileSize);
                
                Callback.Invoke(fileName, fileSize);
            }
        }
    }
}
