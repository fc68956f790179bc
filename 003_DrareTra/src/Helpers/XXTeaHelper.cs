using System;
using System.Text;

namespace DrareTra.Helpers
{
    /// <summary>
    /// XXTEA 加解密：UTF-8 text, a key of its first 16 UTF-8 bytes (zero-padded), the length kept in
    /// the last word, Base64 cipher text.
    /// </summary>
    public class XXTeaHelper
    {
        private const uint DELTA = 0x9E3779B9;

        public static string Encrypt(string pData, string pKey)
        {
            if (string.IsNullOrEmpty(pData))
                return string.Empty;
            return Convert.ToBase64String(ToBytes(Encrypt(ToUInts(Encoding.UTF8.GetBytes(pData), true), GetKey(pKey)), false));
        }

        /// <summary>
        /// 解密，密钥不对时返回 null
        /// </summary>
        public static string Decrypt(string pData, string pKey)
        {
            if (string.IsNullOrEmpty(pData))
                return string.Empty;
            byte[] data = ToBytes(Decrypt(ToUInts(Convert.FromBase64String(pData), false), GetKey(pKey)), true);
            return data == null ? null : Encoding.UTF8.GetString(data);
        }

        private static uint[] GetKey(string pKey)
        {
            byte[] key = new byte[16];
            byte[] bytes = Encoding.UTF8.GetBytes(pKey ?? string.Empty);
            Array.Copy(bytes, key, Math.Min(16, bytes.Length));
            return ToUInts(key, false);
        }

        private static uint MX(uint sum, uint y, uint z, int p, uint e, uint[] k)
        {
            return (((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (k[(p & 3) ^ (int)e] ^ z));
        }

        private static uint[] Encrypt(uint[] v, uint[] k)
        {
            int n = v.Length - 1;
            if (n < 1)
                return v;
            uint z = v[n], y, sum = 0, e;
            int p, q = 6 + 52 / (n + 1);
            while (q-- > 0)
            {
                sum += DELTA;
                e = (sum >> 2) & 3;
                for (p = 0; p < n; p++)
                {
                    y = v[p + 1];
                    z = v[p] += MX(sum, y, z, p, e, k);
                }
                y = v[0];
                z = v[n] += MX(sum, y, z, p, e, k);
            }
            return v;
        }

        private static uint[] Decrypt(uint[] v, uint[] k)
        {
            int n = v.Length - 1;
            if (n < 1)
                return v;
            uint z, y = v[0], e;
            int p, q = 6 + 52 / (n + 1);
            uint sum = unchecked((uint)(q * DELTA));
            while (sum != 0)
            {
                e = (sum >> 2) & 3;
                for (p = n; p > 0; p--)
                {
                    z = v[p - 1];
                    y = v[p] -= MX(sum, y, z, p, e, k);
                }
                z = v[n];
                y = v[0] -= MX(sum, y, z, p, e, k);
                sum -= DELTA;
            }
            return v;
        }

        private static uint[] ToUInts(byte[] pData, bool pWithLength)
        {
            int n = (pData.Length + 3) / 4;
            uint[] result = new uint[pWithLength ? n + 1 : n];
            for (int i = 0; i < pData.Length; i++)
                result[i >> 2] |= (uint)pData[i] << ((i & 3) << 3);
            if (pWithLength)
                result[n] = (uint)pData.Length;
            return result;
        }

        private static byte[] ToBytes(uint[] pData, bool pWithLength)
        {
            int n = pData.Length << 2;
            if (pWithLength)
            {
                // The length word must fit the words before it, else the key was wrong.
                n -= 4;
                long m = pData[pData.Length - 1];
                if (m < n - 3 || m > n)
                    return null;
                n = (int)m;
            }
            byte[] result = new byte[n];
            for (int i = 0; i < n; i++)
                result[i] = (byte)(pData[i >> 2] >> ((i & 3) << 3));
            return result;
        }
    }
}
