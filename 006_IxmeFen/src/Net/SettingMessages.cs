namespace IxmeFen.Net
{
    /// <summary>
    /// 检查设备固件新版本：POST {deviceCode}
    /// </summary>
    public class S_CheckNewFirmware : NetDataBase
    {
        public static int _ID = 1301;
        public static string _URL = "device/checkNewFirmware";

        public string currentVersion;
        public string newVersion;
        public bool hasNewVersion;
    }

    /// <summary>
    /// 固件升级进度：POST {deviceCode}
    /// progress 0未开始 1下载中 2升级中 3下载失败 5升级完成 6升级失败
    /// </summary>
    public class S_CheckSchedule : NetDataBase
    {
        public static int _ID = 1302;
        public static string _URL = "device/checkSchedule";

        public int progress;
    }

    /// <summary>
    /// 重启设备：POST {deviceCode}
    /// </summary>
    public class S_RebootDevice : NetDataBase
    {
        public static int _ID = 1303;
        public static string _URL = "device/reboot";
    }

    /// <summary>
    /// 发起固件升级：POST {deviceCode}
    /// </summary>
    public class S_ReqForUpgrade : NetDataBase
    {
        public static int _ID = 1304;
        public static string _URL = "device/reqForUpgrade";
    }

    /// <summary>
    /// 修改设备名称：POST {newDeviceName, deviceCode}
    /// </summary>
    public class S_ChangeDeviceName : NetDataBase
    {
        public static int _ID = 1305;
        public static string _URL = "device/changeDeviceName";
    }

    /// <summary>
    /// 解绑设备：POST {deviceCode}
    /// </summary>
    public class S_UnbindDevice : NetDataBase
    {
        public static int _ID = 1306;
        public static string _URL = "device/unbind";
    }

    /// <summary>
    /// 上传日志压缩包：POST 文件（HttpMgr.SendPostByLog）
    /// </summary>
    public class S_UploadFile : NetDataBase
    {
        public static int _ID = 1307;
        public static string _URL = "log/uploadFile";
    }

    /// <summary>
    /// 开放平台检查设备固件新版本：CODE "0" 成功，hasNewVersion "1" 有新版本
    /// </summary>
    public class SDK_e_checkNewFirmware : SDK_Request
    {
        public static int _ID = 1311;
        public static string _URL = "sdk/gateway";

        public string CODE;
        public string currentVersion;
        public string newVersion;
        public string hasNewVersion;

        public SDK_e_checkNewFirmware() : this("") { }

        public SDK_e_checkNewFirmware(string pDeviceCode) : base("e.checkNewFirmware", "{\"uid\":\"" + pDeviceCode + "\"}") { }
    }

    /// <summary>
    /// 开放平台重启设备：CODE "0" 成功
    /// </summary>
    public class SDK_ZJ_RebootDevice : SDK_Request
    {
        public static int _ID = 1312;
        public static string _URL = "sdk/gateway";

        public string CODE;

        public SDK_ZJ_RebootDevice() : this("") { }

        public SDK_ZJ_RebootDevice(string pDeviceCode) : base("ZJ.RebootDevice", "{\"uid\":\"" + pDeviceCode + "\"}") { }
    }
}
