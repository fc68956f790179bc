using DrareTra.Helpers;

namespace IxmeFen.Configs
{
    /// <summary>
    /// config.ini 读写：在 IniHelper 上加默认值与整数读写
    /// </summary>
    public class IniFile : IniHelper
    {
        public IniFile(string path) : base(path)
        {
        }

        /// <summary>
        /// 键不存在或为空时返回默认值
        /// </summary>
        public string GetString(string section, string key, string defaultValue)
        {
            string value = IniReadValue(section, key);
            return value == "" ? defaultValue : value;
        }

        /// <summary>
        /// 键不存在或不是整数时返回默认值
        /// </summary>
        public int GetInt32(string section, string key, int defaultValue)
        {
            return int.TryParse(IniReadValue(section, key), out int value) ? value : defaultValue;
        }

        public void WriteValue(string section, string key, string value)
        {
            IniWriteValue(section, key, value);
        }

        public void WriteValue(string section, string key, int value)
        {
            IniWriteValue(section, key, value.ToString());
        }
    }
}
