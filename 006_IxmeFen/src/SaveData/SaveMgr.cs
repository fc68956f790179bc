/*
 * Loads the per-user SaveData from encrypted JSON stored in an INI file, one file per login openId
 * under the Documents folder, and writes it back. InitData creates and starts the single instance
 * once, then reads the file. Save only raises a flag, and the DoWork override writes when it sees
 * that flag, so several Saves can collapse into one write. RunDataMgr.login must be set before
 * InitData, data or Save are used.
 */
using System;
using IxmeFen.Function;
using DrareTra.Helpers;
namespace IxmeFen.SaveData
{
    public class SaveMgr : AsyncBase
    {
        static SaveMgr m_Instance = null;

        /// <summary>
        /// Throws NullReferenceException until InitData has run, since m_Instance starts null.
        /// </summary>
        public static SaveData data
        {
            get { return m_Instance.m_SaveData; }
        }

        public static void InitData()
        {
            if (m_Instance == null)
            {
                m_Instance = new SaveMgr();
                // Start runs before the path is set; this is harmless because DoWork returns at
                // once until Save raises the flag.
                m_Instance.SetSleepTime(2);
                m_Instance.Start();
                m_Instance.SetSavePath();
            }
            // Runs on every call, so each InitData replaces m_SaveData with a fresh read of the
            // current login's file.
            m_Instance.ReadData();

        }
        /// <summary>
        /// Several calls before the next DoWork pass produce one write of the data as it stands at
        /// that moment.
        /// </summary>
        public static void Save()
        {
            m_Instance.SetSaveMark();
        }

        private bool m_NeedSave = false;

        private SaveData m_SaveData;

        private string m_SavePath = null;

        private void SetSaveMark()
        {
            m_NeedSave = true;
        }

        private void SetSavePath()
        {
            try
            {
                // Personal is the user's Documents folder on Windows, and the literal backslashes
                // assume Windows paths.
                m_SavePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\IxmeFen\\";
                if (!System.IO.Directory.Exists(m_SavePath))
                {
                    System.IO.Directory.CreateDirectory(m_SavePath);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.ToString(), LogType.Error);
            }
        }

        private string GetSaveFile()
        {
            // With login null this throws NullReferenceException. Both callers catch it, so
            // reading falls back to a fresh SaveData and writing only logs the error.
            return m_SavePath + RunData.RunDataMgr.login.openId + ".data";
        }

        override public void DoWork()
        {
            if (!m_NeedSave)
                return;
            // Cleared before the data is read, so a Save made while this pass writes is written by
            // the next pass; a pass that fails is not tried again until the next Save.
            m_NeedSave = false;
            string sValue = string.Empty;
            try
            {
                sValue = JsonHelper.JsonSerializerByObj(m_SaveData, false);
                // Keyed by TalleViaCommon.appMacId, so the file reads back only with the same key
                // value.
                sValue = XXTeaHelper.Encrypt(sValue, TalleViaCommon.appMacId);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.ToString(), LogType.Error);
            }


            // An empty value, as left when serialization throws, is skipped, so the existing file
            // is kept.
            if (string.IsNullOrEmpty(sValue))
            {
                return;
            }
            try
            {
                IniHelper ini = new IniHelper(GetSaveFile());
                ini.IniWriteValue("save", "save", sValue);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.ToString(), LogType.Error);
            }
        }

        void ReadData()
        {
            // After this method m_SaveData is never null: any read, decrypt or parse failure, or a
            // null result, yields a fresh initialized SaveData.
            m_SaveData = null;
            try
            {
                IniHelper ini = new IniHelper(GetSaveFile());

                string sValue = ini.IniReadValue("save", "save");
                sValue = XXTeaHelper.Decrypt(sValue, TalleViaCommon.appMacId);
                m_SaveData = JsonHelper.JsonDeserializeByObj<SaveData>(sValue);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("ObjectToJson:" + ex.ToString(), LogType.Error);
            }

            if (m_SaveData == null)
            {
                m_SaveData = new SaveData();
                m_SaveData.Init();
            }
        }
    }
}
