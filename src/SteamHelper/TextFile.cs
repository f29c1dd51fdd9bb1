/*
 * Keeps one Steam Remote Storage file as a string, optionally XOR-obscured by Encryption, and
 * mirrors the latest read into the content field. Strings are stored as their raw UTF-16 code
 * units, two bytes per character.
 */
using System;
using UnityEngine;
using Steamworks;

namespace SteamHelper {
    public class TextFile {
        private string path;
        public string content;
        public bool shouldEncrypt;
        
        public TextFile(string path, bool shouldEncrypt = true) {
            this.path = path;
            this.shouldEncrypt = shouldEncrypt;
            // Passing null as the default makes a missing file detectable; it is then created
            // empty and read back.
            this.content = ReadAll(null);

            if(content == null){
                WriteAll(string.Empty);
                this.content = ReadAll(string.Empty);
            }
        }
        public bool Delete() {
            return SteamRemoteStorage.FileDelete(path);
        }

        public bool WriteAll(string content) {
            if(shouldEncrypt) {
                content = Encryption.Encrypt(content);
            }

            var bytes = GetBytes(content);
            var write = SteamRemoteStorage.FileWrite(path, bytes, bytes.Length);
            
            // Reading the file back refreshes the content field, which the parameter of the same
            // name shadows in this method.
            this.content = ReadAll(string.Empty);
          
            return write;
        }

        /// <summary>
        /// A missing file yields defaultValue, which is still passed through Decrypt when
        /// shouldEncrypt is on and it is not null. Every call also overwrites content with the
        /// result.
        /// </summary>
        public string ReadAll(string defaultValue = "") {
            string result = defaultValue;
         
            if(SteamRemoteStorage.FileExists(path)) {
                int filesize = SteamRemoteStorage.GetFileSize(path);
                byte[] data = new byte[filesize];

                SteamRemoteStorage.FileRead(path, data, filesize);
                result = GetString(data);
            }

            if(shouldEncrypt && result != null) {
                result = Encryption.Decrypt(result);
            }

            content = result;
            return result;
        }

        private static byte[] GetBytes(string str) 
        {
            // Copies the in-memory chars byte for byte with no text encoding; GetString reverses
            // the copy.
            var bytes = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }
        
        private static string GetString(byte[] bytes)
        {
            var chars = new char[bytes.Length / sizeof(char)];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
    };
}
