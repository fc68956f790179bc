namespace IxmeFen.Net
{
    /// <summary>
    /// 获取登录页地址：GET {returnUrl}
    /// </summary>
    public class S_LoginEncode : NetDataBase
    {
        public static int _ID = 8001;
        public static string _URL = "pc/loginEncode";

        /// <summary>
        /// 登录网页地址（登录完成后回跳 returnUrl?paras=...）
        /// </summary>
        public string redirectUrl;
    }

    /// <summary>
    /// 登录：GET {paras}（登录网页回跳地址带的 paras）
    /// </summary>
    public class S_Login : NetDataBase
    {
        public static int _ID = 8002;
        public static string _URL = "pc/login";

        /// <summary>
        /// 登录方式："-1".."4"
        /// </summary>
        public string loginMode;
        public string accessToken;
        public string mobileName;
        public string openId;
        /// <summary>
        /// "true"：记住账号
        /// </summary>
        public string isSaveName;
        public string saveNameType;
        public string loginDateTime;
    }

    /// <summary>
    /// 登记本机为PC端账号：POST，无参数，无人处理回应
    /// </summary>
    public class S_SetPcAccount : NetDataBase
    {
        public static int _ID = 8003;
        public static string _URL = "pc/setPcAccount";
    }

    /// <summary>
    /// 检查客户端版本：POST {code, channel, type}
    /// code 0/1 有新版本，2/3 已是最新
    /// </summary>
    public class S_JudgeOnline : NetDataBase
    {
        public static int _ID = 8004;
        public static string _URL = "app/judgeOnline";

        public string version;
        /// <summary>
        /// "1"：强制更新
        /// </summary>
        public string forceFlage;
        public string remarks;
        /// <summary>
        /// 安装包地址
        /// </summary>
        public string url;
        /// <summary>
        /// 安装包MD5
        /// </summary>
        public string md5;
    }

    /// <summary>
    /// 云涛埋点上报：POST AES 加密的 JSON 数组
    /// </summary>
    public class S_PeltaroZyPubPCMsg : NetDataBase
    {
        public static int _ID = 8005;
        public static string _URL = "log/pubPcMsg";
    }
}
