/*
 * Keeps connection, video and login settings in memory and saves them to an INI file next to the
 * executable. Load reads every key with a fallback default, or resets to defaults when the file is
 * missing. Save rewrites the file from scratch. Passwords and the AES key go through Protect on
 * save and Unprotect on load, while the IV and all other values are stored as plain text.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace IxmeFen.Configs
{
    /// <summary>
    /// Settings live in config.ini in the executable's directory, in sections "Config" and "App".
    /// The passwords and the AES key are written protected for the current Windows user.
    /// </summary>
    public class Config
    {
        private readonly string _configPath;

        public bool Remember { get; set; }
        public string ClientUserName { get; set; }
        public string ClientPassword { get; set; }
        public string Ddns { get; set; }
        public string Uid { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int Stream { get; set; }
        public int Channel { get; set; }
        public int Model { get; set; }
        public int DecodeType { get; set; }
        public int DrawMethod { get; set; }
        public bool DecryptVideoStream { get; set; }
        public string AesKey { get; set; }
        public string AesIv { get; set; }

        public Config()
        {
            // StartupPath is the executable's folder, so the file follows the program rather than
            // the working directory.
            _configPath = Path.Combine(System.Windows.Forms.Application.StartupPath, "config.ini");
        }

        private void LoadDefault()
        {
            Ddns = "";
            Uid = "";
            UserName = "";
            Password = "";
            Channel = 0;
            Model = 0;
            Stream = 0;
            DecodeType = 0;
            DrawMethod = 0;
            DecryptVideoStream = false;
            AesKey = "";
            AesIv = "";
        }

        public void Load()
        {
            if (File.Exists(_configPath))
            {
                IniFile ini = new IniFile(_configPath);
                Ddns = ini.GetString("Config", "Ddns", "");
                Uid = ini.GetString("Config", "Uid", "");
                UserName = ini.GetString("Config", "UserName", "");
                Password = Unprotect(ini.GetString("Config", "Password", ""));
                Channel = ini.GetInt32("Config", "Channel", 0);
                Model = ini.GetInt32("Config", "Model", 0);
                Stream = ini.GetInt32("Config", "Stream", 0);
                DecodeType = ini.GetInt32("Config", "DecodeType", 0);
                DrawMethod = ini.GetInt32("Config", "DrawMethod", 0);
                // Booleans are stored as integers, and only 1 reads as true, so 2 or a missing key
                // reads as false.
                DecryptVideoStream = ini.GetInt32("Config", "DecryptVideoStream", 0) == 1;
                AesKey = Unprotect(ini.GetString("Config", "AesKey", ""));
                AesIv = ini.GetString("Config", "AesIv", "");
                // The App section holds Remember and a second user name and password, read by the
                // same rules.
                Remember = ini.GetInt32("App", "Remember", 0) == 1;
                ClientUserName = ini.GetString("App", "UserName", "");
                ClientPassword = Unprotect(ini.GetString("App", "Password", ""));
                return;
            }
            LoadDefault();
        }

        public void Save()
        {
            if (File.Exists(_configPath))
            {
                // Deleting the file first means keys that are no longer written, or that were left
                // in a hand-edited file, do not survive the save.
                File.Delete(_configPath);
            }
            IniFile ini = new IniFile(_configPath);
            ini.WriteValue("Config", "Ddns", Ddns);
            ini.WriteValue("Config", "Uid", Uid);
            ini.WriteValue("Config", "UserName", UserName);
            ini.WriteValue("Config", "Password", Protect(Password));
            ini.WriteValue("Config", "Stream", Stream);
            ini.WriteValue("Config", "Channel", Channel);
            ini.WriteValue("Config", "Model", Model);
            ini.WriteValue("Config", "DecodeType", DecodeType);
            ini.WriteValue("Config", "DrawMethod", DrawMethod);
            ini.WriteValue("Config", "DecryptVideoStream", DecryptVideoStream ? 1 : 0);
            ini.WriteValue("Config", "AesKey", Protect(AesKey));
            ini.WriteValue("Config", "AesIv", AesIv);
            ini.WriteValue("App", "Remember", Remember ? 1 : 0);
            ini.WriteValue("App", "UserName", ClientUserName);
            ini.WriteValue("App", "Password", Protect(ClientPassword));
        }

        private static string Protect(string pValue)
        {
            // Null or empty values are returned unchanged, so an unset password stays blank in the
            // file.
            if (string.IsNullOrEmpty(pValue))
                return pValue;
            // The UTF-8 bytes are encrypted with DPAPI for the current Windows user, with no extra
            // entropy, then Base64-encoded for the text file, so another Windows user cannot
            // unprotect them.
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(pValue), null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// A value that was not written protected, as in a config.ini written by hand, is read as it stands.
        /// </summary>
        private static string Unprotect(string pValue)
        {
            try
            {
                // Example: a hand-typed "abc" is not valid Base64 because its length is not a
                // multiple of 4, so FromBase64String throws and "abc" is returned. A value
                // protected by another Windows user fails in Unprotect and comes back as its
                // Base64 text.
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(pValue), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
                return pValue;
            }
        }
    }
}
