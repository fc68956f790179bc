namespace DrareTra.UserInfors
{
    /// <summary>
    /// 设备登录信息：a device as the device list hands it to the live grid.
    /// </summary>
    public class UserInfor
    {
        //设备码
        public string uid;
        //设备服务地址
        public string ddns;
        //设备用户名
        public string userName;
        //设备密码
        public string password;
        //在线状态文字
        public string onlineStatus;
        //播放地址
        public string url;
        //当前选中的设备
        public string currentDevice;
        //分辨率，ResolutionTypeEnum 的值
        public int resolution;
    }
}
