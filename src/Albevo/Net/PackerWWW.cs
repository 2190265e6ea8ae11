/*
 * Static helpers for network payloads: AES encryption to and from Base64 text with a fixed default
 * key and IV, Base64 and byte conversion using the platform's default text encoding, JSON through
 * DataSaver, and a timestamp in seconds since the Unix epoch. The other network classes pair
 * Encrypt with Decrypt around PlayerPrefs values and form fields. Both ends must therefore use the
 * same key, IV and text encoding.
 */
using UnityEngine;
using System.Text;
using Albevo.Net;

namespace Albevo.Net
{
    public class PackerWWW : MonoBehaviour
    {
        public const string PackerKey = "YOUR_PACKER_KEY_";
        public const string PackerIv = "YOUR_PACKER_IV__";
        /// <summary>
        /// 加密为base64的格式的string
        /// </summary>
        public static string Encrypt(string s, string keyStr, string iv)
        {
            return AESCrypt.Encrypt(s, keyStr, iv);
        }
        public static string Decrypt(string s, string keyStr, string iv)
        {
            string data = AESCrypt.Decrypt(s, keyStr, iv);
            // The decrypted text is cut at the first NUL character, which drops that character and
            // everything after it; text without a NUL is returned whole.
            int end = data.IndexOf('\0');
            if (end != -1)
            {
                data = data.Substring(0, end);
            }
            return data;
        }
        public static string Encrypt(string s)
        {
            return Encrypt(s, PackerKey, PackerIv);
        }
        public static string Decrypt(string s)
        {
            return Decrypt(s, PackerKey, PackerIv);
        }
        public static string ToBase64String(string code)
        {
            // Encoding.Default depends on the platform, so text encoded here should be decoded by
            // FromBase64String on the same kind of system.
            byte[] barr = System.Text.Encoding.Default.GetBytes(code);
            return System.Convert.ToBase64String(barr);
        }
        public static string FromBase64String(string code)
        {
            byte[] barr = System.Convert.FromBase64String(code);
            return System.Text.Encoding.Default.GetString(barr);
        }

        public static string Serialize(object obj)
        {
            return DataSaver.ToJson(obj);
        }
        public static T Deserialize<T>(string s)
        {
            return DataSaver.FromJson<T>(s);
        }


        public static string GetTimestamp()
        {
            // Whole seconds since the Unix epoch in UTC; Convert.ToInt64 rounds the fractional
            // seconds to the nearest integer rather than cutting them off.
            return System.Convert.ToInt64((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
        }
        public static byte[] ToBytes(string s)
        {
            return System.Text.Encoding.Default.GetBytes(s);
        }
        public static string ToString(byte[] bytes)
        {
            return System.Text.Encoding.Default.GetString(bytes);
        }
    }
}
