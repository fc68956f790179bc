using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace DrareTra.Helpers
{
    /// <summary>
    /// ini配置帮助类
    /// </summary>
    public class IniHelper
    {
        /// <summary>
        /// 写值方法
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// 读值方法
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="def"></param>
        /// <param name="retVal"></param>
        /// <param name="size"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        private String _FileName = "appconfig.ini";//INI文件名  
        public string path;//INI文件路径

        /// <summary>
        /// 构造方法，默认文件根路径
        /// </summary>
        /// <param name="INIPath"></param>
        public IniHelper(String INIPath="")
        {
            path = INIPath;
            // An empty or whitespace path falls back to appconfig.ini under Documents\IxmeFen.
            if (string.IsNullOrWhiteSpace(path))
                path = GetFilePath();
        }//类的构造函数，传递INI文件名


        /// <summary>
        /// 得到该软件的文档目录
        /// </summary>
        /// <returns></returns>
        private string GetFilePath()
        {
            string filePath = "";
            try
            {
                // 得到该软件的文档目录
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\IxmeFen";

                filePath = path + "\\" + _FileName;
                // The folder and an empty file are created up front, so later reads find an
                // existing file.
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                if (!File.Exists(filePath))
                    File.Create(filePath).Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return filePath;
        }


        /// <summary>
        /// 写INI文件(自动创建)
        /// </summary>
        /// <param name="Section">小节名</param>
        /// <param name="Key">键名</param>
        /// <param name="Value">值</param>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            // Per the Win32 API, a null Key removes the whole section and a null Value removes the
            // key.
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// 读INI文件
        /// </summary>
        /// <param name="Section"></param>
        /// <param name="Key"></param>
        /// <returns></returns>
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(99999);
            // A missing section or key yields the empty default "". Values longer than 99998
            // characters are cut to fit the buffer.
            GetPrivateProfileString(Section, Key, "", temp, 99999, this.path);
            return temp.ToString();
        }

    }
}
