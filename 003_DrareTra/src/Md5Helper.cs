using System;
using System.Linq;
using System.Text;

namespace DrareTra
{
    public class Md5Helper
    {
        /// <summary>
        /// 把一个字符串以Utf-8编码转换成md5哈希值，返回32位小写16进制字符串。
        /// </summary>
        public static string Md5Hex(string data)
        {
            // The provider is disposable but is not disposed here; each call creates a fresh
            // instance, so calls never share hashing state.
            var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            var buffer = md5.ComputeHash(Encoding.UTF8.GetBytes(data));
            var stringBuilder = new StringBuilder();
            // "x2" pads each byte to two hex digits, so 16 bytes always give 32 characters, e.g.
            // byte 10 becomes "0a".
            foreach (byte b in buffer)
                stringBuilder.Append(b.ToString("x2"));
            return stringBuilder.ToString();
        }
    }
}
