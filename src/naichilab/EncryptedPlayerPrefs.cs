using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace naichilab
{
    /// <summary>
    /// PlayerPrefs with both keys and values stored AES-encrypted, so the save can't be read or edited
    /// by hand. A key that is missing, or saved empty, loads its default.
    /// </summary>
    public static class EncryptedPlayerPrefs
    {
        const string Passphrase = "EncryptedPlayerPrefs.SaveData";

        static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes(Passphrase));

        // A fixed IV keeps a key's cipher text the same, so it can be looked up again.
        static readonly byte[] IV = MD5.HashData(Encoding.UTF8.GetBytes(Passphrase));

        public static void SaveInt(string key, int value) => SaveString(key, value.ToString(CultureInfo.InvariantCulture));

        public static int LoadInt(string key, int defaultValue) =>
            int.TryParse(LoadString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public static void SaveDouble(string key, double value) => SaveString(key, value.ToString("R", CultureInfo.InvariantCulture));

        public static double LoadDouble(string key, double defaultValue) =>
            double.TryParse(LoadString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public static void SaveBool(string key, bool value) => SaveString(key, value.ToString());

        public static bool LoadBool(string key, bool defaultValue) => bool.TryParse(LoadString(key, null), out var v) ? v : defaultValue;

        public static void SaveString(string key, string value) => PlayerPrefs.SetString(Encrypt(key), Encrypt(value));

        public static string LoadString(string key, string defaultValue)
        {
            var stored = PlayerPrefs.GetString(Encrypt(key), string.Empty);
            var value = stored == string.Empty ? string.Empty : Decrypt(stored);
            return value == string.Empty ? defaultValue : value;
        }

        static string Encrypt(string plain)
        {
            using var aes = Aes.Create();
            aes.Key = Key;
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), IV));
        }

        static string Decrypt(string cipher)
        {
            using var aes = Aes.Create();
            aes.Key = Key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipher), IV));
        }
    }
}
