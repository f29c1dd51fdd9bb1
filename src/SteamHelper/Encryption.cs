/*
 * Obscures strings with a repeating XOR against a key built by interleaving a fixed salt with the
 * current Steam user ID. The key is built on first use and cached; Encrypt and Decrypt run the
 * same XOR, since applying it twice restores the input.
 */
using System;
using System.Text;
using UnityEngine;
using Steamworks;
using System.Security.Cryptography;

namespace SteamHelper {
    public static class Encryption {
        private const string fakeSalt = "SALT_PLACEHOLDER";
        
        private static string _key = null;
        /// <summary>
        /// Interleaves the two strings character by character, then appends the rest of the longer
        /// one; e.g. "abc" and "12345" give "a1b2c345". With equal lengths, key counts as the
        /// shorter one and its characters come first.
        /// </summary>
        private static string Mix(string fakeS, string key) {
            string shorterKey;
            string longerKey;

            if(fakeS.Length < key.Length) {
                shorterKey = fakeS;
                longerKey = key;
            } else {
                shorterKey = key;
                longerKey = fakeS;
            }

            var adjustedKey = string.Empty;
            var keyIndex = 0;            
            
            foreach(var i in shorterKey) {
                adjustedKey += i + string.Empty + longerKey[keyIndex];
                keyIndex += 1;
            }

            adjustedKey += longerKey.Substring(keyIndex, longerKey.Length - keyIndex);
            return adjustedKey;
        }
        
        public static string key {
            get {
                if(_key == null) {
                    // The first access reads the user ID through SteamUser, so Steam must be
                    // initialized by then.
                    _key = Mix(fakeSalt, SteamUser.GetSteamID().ToString());
                }

                return _key;
            }
        }

        public static string Encrypt(string input) {
            return EncryptOrDecrypt(input, key);
        }

        public static string Decrypt(string input) {
            return EncryptOrDecrypt(input, key);
        }

        private static string EncryptOrDecrypt(string text, string key) {
            var result = new StringBuilder();

            for(var c = 0; c < text.Length; c ++)
            {
                // Each character is XORed with the key character at the same position modulo the
                // key length, so the key repeats over longer input; the output can hold any UTF-16
                // value, control characters included.
                result.Append((char)((uint)text[c] ^ (uint)key[c % key.Length]));
            }

            return result.ToString();
        }
        
        private static byte[] GetBytes(string str)
        {
            var bytes = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }
    }
}
