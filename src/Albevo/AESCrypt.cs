/*
 * Encrypts and decrypts strings with AES in CBC mode and zero padding, and carries the ciphertext
 * as Base64 text. The one-argument overloads take both key and IV from
 * SystemInfo.deviceUniqueIdentifier, so text encrypted through them decrypts only under the same
 * identifier. DataSaver's encrypted save and load go through those overloads.
 */
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

namespace Albevo
{
    public class AESCrypt
    {
        public static string KeyIv { get => SystemInfo.deviceUniqueIdentifier; }

        /// <summary>
        /// The key is the identifier's first 16 characters and the IV its last 16. An ASCII
        /// identifier gives 16 UTF-8 bytes for each, which is AES-128. An identifier shorter than
        /// 16 characters makes Substring throw.
        /// </summary>
        public static string IDKey { get => KeyIv.Substring(0, 16); }

        public static string IDIv { get => KeyIv.Substring(KeyIv.Length - 16, 16); }

        public static string Encrypt(string toEncrypt, string key, string iv)
        {
            byte[] keyArray = Encoding.UTF8.GetBytes(key);
            byte[] ivArray = Encoding.UTF8.GetBytes(iv);
            byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

            using RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.IV = ivArray;
            rDel.Mode = CipherMode.CBC;
            // Zero padding fills the last block with 0 bytes: a 20-byte plaintext becomes 32 bytes
            // of ciphertext, which is 44 Base64 characters.
            rDel.Padding = PaddingMode.Zeros;

            using ICryptoTransform cTransform = rDel.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string Decrypt(string toDecrypt, string key, string iv)
        {
            byte[] keyArray = Encoding.UTF8.GetBytes(key);
            byte[] ivArray = Encoding.UTF8.GetBytes(iv);
            byte[] toDecryptArray = System.Convert.FromBase64String(toDecrypt);

            using RijndaelManaged rDel = new RijndaelManaged();
            rDel.Key = keyArray;
            rDel.IV = ivArray;
            rDel.Mode = CipherMode.CBC;
            rDel.Padding = PaddingMode.Zeros;

            using ICryptoTransform cTransform = rDel.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);

            // Padding bytes come back here as '\0' characters; only the one-argument Decrypt
            // strips them.
            return Encoding.UTF8.GetString(resultArray);
        }

        public static string Encrypt(string toEncrypt)
        {
            return Encrypt(toEncrypt, IDKey, IDIv);
        }

        public static string Decrypt(string toDecrypt)
        {
            string str = Decrypt(toDecrypt, IDKey, IDIv);
            // Cutting at the first '\0' removes the zero padding, but it also drops anything after
            // a NUL character that was in the original text.
            int index = str.IndexOf('\0');
            if (index >= 0)
            {
                str = str.Substring(0, index);
            }
            return str;
        }
    }
}
