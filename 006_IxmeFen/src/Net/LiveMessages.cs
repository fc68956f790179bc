namespace IxmeFen.Net
{
    /// <summary>
    /// 退出登录：GET {returnUrl}
    /// </summary>
    public class S_OutLogout : NetDataBase
    {
        public static int _ID = 8200;
        public static string _URL = "pc/logout";
    }

    /// <summary>
    /// 实时视频播放地址：POST {deviceCode, mediaType}（mediaType 为 ResolutionTypeEnum 的值）；
    /// code 20004 为设备不在线
    /// </summary>
    public class S_GetDeviceMediaUrl : NetDataBase
    {
        public static int _ID = 8201;
        public static string _URL = "device/mediaUrl";

        public string url;
    }
}
