using System;
using System.Security.Cryptography;
using System.Text;

namespace IxmeFen.Sdk
{
    /// <summary>
    /// 视频帧解密：AES（CBC，PKCS7），密钥与向量取自配置的 AesKey / AesIv（UTF-8 文本）
    /// </summary>
    public class FrameDeCryptor
    {
        private readonly byte[] _key;
        private readonly byte[] _iv;

        public FrameDeCryptor(string aesKey, string aesIv)
        {
            _key = Encoding.UTF8.GetBytes(aesKey ?? "");
            _iv = Encoding.UTF8.GetBytes(aesIv ?? "");
        }

        /// <summary>
        /// 返回解密后的数据；密钥无效或数据无法解密时返回 null
        /// </summary>
        public byte[] Decrypt(byte[] data)
        {
            try
            {
                using (var aes = Aes.Create())
                using (var decryptor = aes.CreateDecryptor(_key, _iv))
                {
                    return decryptor.TransformFinalBlock(data, 0, data.Length);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
