/*
 * Static state shared by the whole program: the last login reply, per-index device menu settings,
 * the current device and cloud-video selection strings, and a playing list.
 */
using System.Collections.Generic;
using DrareTra.Event;
using IxmeFen.Net;

namespace IxmeFen.RunData
{
    public class RunDataMgr
    {
        public static S_Login login = null;
        public static DeviceMenu deviceMenu = new DeviceMenu();

        public static string CurrentDeviceName = null;
        public static string CurrentDeviceCode = null;
        public static string CurrentDeviceCodeEncryto = null;
        public static string CurrentCloudVideoDate = null;

        public static List<string> CurrentPlayingList = new List<string>();

        /// <summary>
        /// login stays null until an S_Login._ID event reaches LoginCB, so any reader of it, such
        /// as SaveMgr's file name, needs that event first.
        /// </summary>
        public static void Init()
        {
            login = null;
            EventMgr.AddListener(S_Login._ID, LoginCB);
        }

        /// <summary>
        /// A payload that is not an S_Login sets login to null, since as returns null instead of
        /// throwing.
        /// </summary>
        private static void LoginCB(object pArg)
        {
            login = pArg as S_Login;
        }
    }
}
