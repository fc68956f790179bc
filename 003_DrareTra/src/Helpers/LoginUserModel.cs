namespace DrareTra.Helpers
{
    /// <summary>
    /// 当前登录用户
    /// </summary>
    public class LoginUserModel
    {
        /// <summary>
        /// 登录手机号
        /// </summary>
        public static string phone;
    }
}
