/*
 * Keeps each account's preview layout choices in an INI file, one section per account name: the
 * layout style, the single-screen video id, and four slot ids stored under Squared4_ID0 to
 * Squared4_ID3. The account name is static, so SetAccount on any instance chooses the section that
 * every instance reads and writes. Each call opens a new IniHelper on the same path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DrareTra.Helpers;

namespace IxmeFen.ViewModels
{
   public class IniUser
    {
        /// <summary>
        /// Set once in the constructor; an empty or whitespace argument falls back to GetFilePath,
        /// which may create the folder and the file.
        /// </summary>
        public string path;   //INI文件名 
        /// <summary>
        /// Static and shared by all instances; it stays empty until SetAccount is called.
        /// </summary>
        public static string _Account = String.Empty;   //账户名 
        private string _FileName = "UserInfor.ini";


        public IniUser(string INIPath = "")
        {
            path = INIPath;
            if (string.IsNullOrWhiteSpace(path))
            {

                path = GetFilePath();
            }
        }

        /// <summary>
        /// Defaults to Documents\IxmeFen\UserInfor.ini and creates the folder and an empty file if
        /// they are missing.
        /// </summary>
        private string GetFilePath()
        {
            string fileAppPath = "";

            try
            {

                // Personal is the user's Documents folder; the path is joined with backslashes.
                var dirAppPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\IxmeFen";//获取文档目录下的配置路径
                fileAppPath = dirAppPath + "\\" + _FileName;// UserInfor.ini 文件名称

                if (!Directory.Exists(dirAppPath))
                {
                    Directory.CreateDirectory(dirAppPath);
                }


                if (!File.Exists(fileAppPath))
                {

                    // Dispose closes the stream returned by File.Create, so the file is not left
                    // open for later INI reads and writes.
                    File.Create(fileAppPath).Dispose();// 文件不存在 创建 
                }


            }
            catch (Exception exc)
            {

                // Any error from creating the folder or the file is thrown on, so it escapes the
                // constructor.
                throw exc;
            }


            return fileAppPath;
        }

        /// <summary>
        /// 设置账户
        /// </summary>
        /// <param name="Account">账户</param>
        public void SetAccount(string Account)
        {
            _Account = Account;
            // Writes the key "other" with an empty value so that the account's section exists in
            // the file.
            new IniHelper(path).IniWriteValue(Account, "other", "");//初始化UserInfor.ini 其他配置 
        }

        /// <summary>
        /// 获取用户选择预览窗口样式
        /// </summary>
        /// <returns></returns>
        public string GetUserChoose()
        {
            return new IniHelper(path).IniReadValue(_Account, "SquaredChoose");
        }

        /// <summary>
        /// 设置用户选择预览窗口样式
        /// </summary>
        /// <param name="SquaredChoose">预览样式 0-4 0单屏  1-4四屏</param>
        public void SetUserChoose(string SquaredChoose)
        {
            new IniHelper(path).IniWriteValue(_Account, "SquaredChoose", SquaredChoose);//设置用户选择预览窗口样式

        }

        /// <summary>
        /// 设置1-屏列表视频号
        /// </summary>
        /// <param name="SquaredChoose"></param>
        public void SetSquared1Id(string SquaredChoose)
        {
            new IniHelper(path).IniWriteValue(_Account, "Squared1_ID", SquaredChoose);

        }

        /// <summary>
        /// 获取1-屏列表视频号
        /// </summary>
        /// <returns></returns>
        public string GetSquared1Id()
        {
            return new IniHelper(path).IniReadValue(_Account, "Squared1_ID");
        }

        /// <summary>
        /// 设置4屏列表视频号
        /// </summary>
        /// <param name="SquaredChoose"></param>
        public void SetSquared4IdList(List<string> list)
        {
            // Writes one key per item in list order: a 3-item list writes ID0 to ID2 and leaves
            // any earlier ID3 in place, and a 5-item list also writes ID4, which GetSquared4IdList
            // never reads.
            int i = 0;
            var iniHelper = new IniHelper(path);
            foreach (var s in list)
            {
                iniHelper.IniWriteValue(_Account, string.Format("Squared4_ID{0}", i), s);
                i++;
            }
        }

        /// <summary>
        /// 获取4屏列表视频号
        /// </summary>
        /// <returns></returns>
        public List<string> GetSquared4IdList()
        {
            List<string> tempStrings = new List<string>();
            var iniHelper = new IniHelper(path);
            // Always reads exactly four keys, so the list has four entries even when some keys are
            // absent.
            for (int i = 0; i < 4; i++)
            {
                tempStrings.Add(iniHelper.IniReadValue(_Account, string.Format("Squared4_ID{0}", i)));
            }
            return tempStrings;
        }
    }
}
