/*
 * Computes HMAC-SHA1 and HMAC-SHA256 of a text under a key, both encoded as UTF-8, and returns the
 * digest as hex or Base64. Each call creates and disposes its own hasher, so nothing is shared
 * between calls. Hex case differs: the SHA1 variant gives lowercase and the SHA256 variant gives
 * uppercase.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DrareTra.Helpers
{
    public class HmacSHAHelper
    {
        /// <summary>
        /// HMACSHA1加密算法
        /// </summary>
        /// <param name="text"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string HMACSHA1TextToString(string text, string key)
        {
            using (HMACSHA1 hmacsha1 = new HMACSHA1())
            {
                // The parameterless constructor starts with a random key; assigning Key replaces
                // it with the caller's bytes.
                hmacsha1.Key = System.Text.Encoding.UTF8.GetBytes(key);
                byte[] rgbText = System.Text.Encoding.UTF8.GetBytes(text);
                byte[] hash = hmacsha1.ComputeHash(rgbText);
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    // The 20-byte SHA1 digest becomes 40 lowercase hex characters.
                    sb.AppendFormat("{0:x2}", b);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// HMACSHA1加密算法返回base64字符串
        /// </summary>
        /// <param name="text"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string HMACSHA1TextToBase64(string text, string key)
        {
            using (HMACSHA1 hmacsha1 = new HMACSHA1())
            {
                hmacsha1.Key = System.Text.Encoding.UTF8.GetBytes(key);
                byte[] rgbText = System.Text.Encoding.UTF8.GetBytes(text);
                byte[] hash = hmacsha1.ComputeHash(rgbText);
                // Base64 of 20 bytes is 28 characters, ending in one "=" pad.
                return Convert.ToBase64String(hash);
            }
        }

        /// <summary>
        /// sha256加密算法返回base64字符串
        /// </summary>
        /// <param name="text"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string HmacSHA256ToBase64(string text, string key)
        {
            string result = string.Empty;
            // Here the key is given to the constructor, with the same effect as setting Key
            // afterwards.
            using (var hmacsha256 = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hash = hmacsha256.ComputeHash(Encoding.UTF8.GetBytes(text));

                // The 32-byte digest becomes 44 Base64 characters.
                result = Convert.ToBase64String(hash);
            }
            return result;
        }

        /// <summary>
        /// sha256加密算法
        /// </summary>
        /// <param name="text"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string HmacSHA256ToString(string text, string key)
        {
            string result = string.Empty;
            using (var hmacsha256 = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hash = hmacsha256.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.AppendFormat("{0:x2}", b);
                }
                // 64 hex characters, upper-cased, so string comparisons with lowercase hex need to
                // ignore case.
                result = sb.ToString().ToUpper();
            }
            return result;
        }

    }
}
