using System;
using UnityEngine;
using Steamworks;

namespace SteamHelper {
    public static class FileIterator {
        public static void ForEach(Action<string, int> Callback) {
            int fileCount = SteamRemoteStorage.GetFileCount();
            for(int i=0; i<fileCount; i++) {
                int fileSize = 0;
                string fileName = SteamRemoteStorage.GetFileNameAndSize(i, out fileSize);
                
                Callback.Invoke(fileName, fileSize);
            }
        }
    }
}
