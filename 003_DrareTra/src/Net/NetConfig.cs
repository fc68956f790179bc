using System.Configuration;

namespace DrareTra.Net
{
    /// <summary>
    /// 网络配置：read from the program's App.config appSettings, so that a user points the program
    /// at a server. A missing setting reads as an empty string.
    /// </summary>
    public static class NetConfig
    {
        /// <summary>
        /// 云服务地址：the cloud service that relative _URLs are sent to
        /// </summary>
        public static string serverURL = Get("serverURL");

        /// <summary>
        /// 开放平台应用ID (SDK appKey)
        /// </summary>
        public static string appId = Get("appId");

        /// <summary>
        /// 开放平台应用密钥：ConnectSDKHelper uses it as the AES key and characters 16-31 as the IV,
        /// so it must be 32 ASCII characters.
        /// </summary>
        public static string appsecret = Get("appsecret");

        /// <summary>
        /// 客户端版本
        /// </summary>
        public static string appVersion = Get("appVersion");

        /// <summary>
        /// 产品ID（埋点 appid）
        /// </summary>
        public static string productId = Get("productId");

        /// <summary>
        /// 登录页地址
        /// </summary>
        public static string tyLoginURL = Get("tyLoginURL");

        /// <summary>
        /// 登录成功后回跳地址
        /// </summary>
        public static string tyLoginReturnURL = Get("tyLoginReturnURL");

        private static string Get(string pKey)
        {
            try
            {
                return ConfigurationManager.AppSettings[pKey] ?? string.Empty;
            }
            catch (ConfigurationErrorsException)
            {
                return string.Empty;
            }
        }
    }
}
