using System.Security.Cryptography;
using System.Text;

namespace DrareTra.Helpers
{
    /// <summary>
    /// AES 加密
    /// </summary>
    public class AESHelper
    {
        /// <summary>
        /// AES-CBC/PKCS7，key 与 iv 取 UTF-8 字节（16/24/32 与 16 字节），返回小写十六进制
        /// </summary>
        public static string AESEncrypt(string data, string key, string iv)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = Encoding.UTF8.GetBytes(key);
                aes.IV = Encoding.UTF8.GetBytes(iv);
                byte[] bytes = Encoding.UTF8.GetBytes(data);
                StringBuilder sb = new StringBuilder();
                foreach (byte b in aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length))
                    sb.AppendFormat("{0:x2}", b);
                return sb.ToString();
            }
        }
    }
}
