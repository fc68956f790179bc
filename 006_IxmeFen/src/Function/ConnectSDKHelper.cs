/*
 * Builds the signed and encrypted parts of a request. SetParams fills placeholders in a data
 * template, puts the current access token in front and AES-CBC encrypts the result with the app
 * secret. SetSignature turns a fixed-order key/value string into a lowercase hex HMAC-SHA256, and
 * GetTimeStamp and GuidTo16String supply the timestamp and nonce that go into it. The app id,
 * secret, client type and version are shared static fields set when the type is first used, so
 * changing one affects every later call. SetSignature and SetParams log failures and return an
 * empty string instead of throwing.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using DrareTra.Helpers;
using DrareTra.Net;

namespace IxmeFen.Function
{
    /// <summary>
    /// 互联网应用开发辅助方法
    /// </summary>
    public static class ConnectSDKHelper
    {
        /// <summary>
        /// Read once from NetConfig when the type initializes, so later changes to NetConfig are
        /// not picked up here.
        /// </summary>
        public static string appId = NetConfig.appId;

        /// <summary>
        /// Used as the HMAC key in SetSignature and as the AES key in SetParams. Characters 16 to
        /// 31 also form the IV, so the string needs at least 32 characters, and its UTF-8 byte
        /// length must be a valid AES key size.
        /// </summary>
        public static string appKey = NetConfig.appsecret;

        public static int clientType = 3000;

        public static string version = "1.0";
        /// <summary>
        /// 签名&验签
        /// </summary>
        public static string SetSignature(string method, string nonce, string params_, long timestamp)
        {
            string retSign = "";
            try
            {
                // The first label is followed by appId. After formatting, every '=' and '&' is
                // removed. For example, with clientType 3000 and version 1.0 the signed text
                // starts "appKey" + appId + "clientType3000method..." and ends "version1.0".
                retSign = HmacSHA256ToString((string.Format("appKey={0}clientType={1}method={2}nonce={3}params={4}timestamp{5}version={6}", appId, clientType, method, nonce, params_, timestamp, version)).Replace("=", "").Replace("&", ""), appKey);
            }
            catch (Exception ex)
            {
                // An exception is only logged at INFO level and the empty initial value is
                // returned, so an empty signature means failure.
                LogHelper.WriteLog(string.Format("SetSignature 出错,错误信息:{0}", ex.Message), LogType.INFO);
            }
            return retSign;
        }

        /// <summary>
        /// 参数加密
        /// </summary>
        public static string SetParams(string dataStr, int seqId = 0, string did = null)
        {
            string retParams = string.Empty;
            try
            {
                // A key shorter than 32 characters throws here, and the catch below handles it.
                string IVP = appKey.Substring(16, 16);
                // Every "tokenStr" placeholder in the template becomes the current access token.
                dataStr = dataStr.Replace("tokenStr", DrareTra.Net.HttpMgr.accessToken);
                // SeqIdSTR is replaced only for positive ids. With the default 0 the placeholder
                // text stays in the data.
                if (seqId > 0)
                {
                    dataStr = dataStr.Replace("SeqIdSTR", seqId.ToString());
                }
                if (!string.IsNullOrEmpty(did))
                {
                    dataStr = dataStr.Replace("userDid", did);
                }
                // The plaintext is "accessToken=<token>&data=<template>". It is encrypted with
                // appKey as key and the IV taken from appKey above.
                retParams = AESEncrypt((string.Format("accessToken={0}&data={1}", DrareTra.Net.HttpMgr.accessToken, dataStr)), appKey, IVP);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(string.Format("SetParams 出错,错误信息:{0}", ex.Message), LogType.INFO);
            }
            return retParams;

        }

        /// <summary>
        /// 获取时间戳
        /// </summary>
        public static long GetTimeStamp()
        {
            // Seconds since the Unix epoch in UTC. Convert.ToInt64 rounds the fractional seconds
            // to the nearest whole number instead of truncating.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return Convert.ToInt64(ts.TotalSeconds);
        }

        /// <summary>
        /// 随机字符串
        /// </summary>
        public static string GuidTo16String()
        {
            long i = 1;
            // Multiplies (byte + 1) over all 16 GUID bytes in a long, which wraps on overflow in
            // the default unchecked context. The current local tick count is then subtracted, and
            // the result is written as lowercase hex. A negative result prints in two's-complement
            // form.
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= (b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }

        /// <summary> 
        /// AES加密⽅式：AES-128-CBC 
        /// </summary > 
        /// <param name="Data">加密的字符串</param > 
        /// <param name="Key">key</param > 
        /// <param name="Vector">iv</param > 
        public static string AESEncrypt(string Data, string Key, string Vector)
        {
            Byte[] bKey = Encoding.UTF8.GetBytes(Key);
            Byte[] bData = Encoding.UTF8.GetBytes(Data);

            // The key size follows the UTF-8 byte count of Key, and Vector must encode to 16 bytes
            // for the 128-bit block. With PKCS7 padding the ciphertext is always a whole number of
            // 16-byte blocks.
            Byte[] bEncrypt = new RijndaelManaged { Key = bKey, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7, IV = Encoding.UTF8.GetBytes(Vector) }.CreateEncryptor().TransformFinalBlock(bData, 0, bData.Length);

            StringBuilder ret = new StringBuilder();
            foreach (byte b in bEncrypt)
            {
                // Two lowercase hex digits per byte, so the output length is a multiple of 32
                // characters. For example, a 20-byte input pads to 32 bytes and gives 64
                // characters.
                ret.AppendFormat("{0:x2}", b);
            }

            return ret.ToString();
        }


        /// <summary>
        /// HMACSHA256加密
        /// </summary>
        public static string HmacSHA256ToString(string text, string key)
        {
            string hashValue = string.Empty;

            // The 32-byte HMAC-SHA256 result is returned as 64 lowercase hex characters.
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder ret = new StringBuilder();
                foreach (byte b in hash)
                {
                    ret.AppendFormat("{0:x2}", b);
                }
                hashValue = ret.ToString();
            }
            return hashValue;
        }
    }
}
