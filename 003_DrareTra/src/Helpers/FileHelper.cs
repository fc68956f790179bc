/*
 * Computes the MD5 digest of a file's bytes as a lowercase 32-character hex string. The file is
 * opened read-only with FileShare.ReadWrite, so it can be hashed while another handle has it open
 * for writing. Any failure is rethrown as a plain Exception carrying only the original message.
 */
using System;
using System.Linq;
using System.Text;

namespace DrareTra.Helpers
{
    /// <summary>
    /// 文件相关操作帮助类
    /// </summary>
    public class FileHelper
    {

        /// <summary>
        /// 获取指定文件的MD5摘要值
        /// </summary>
        /// <param name="fileName">指定的文件全路径</param>
        /// <returns></returns>
        public static String GetMD5HashFromFile(String fileName)
        {

            try
            {

                byte[] retVal;

                using (System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {

                    System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

                    retVal = md5.ComputeHash(file);

                }



                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < retVal.Length; i++)
                {

                    // "x2" gives two lowercase hex digits per byte, so the 16-byte digest becomes
                    // 32 characters.
                    sb.Append(retVal[i].ToString("x2"));

                }

                return sb.ToString();

            }

            catch (Exception ex)
            {

                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);

            }

        }


    }
}
