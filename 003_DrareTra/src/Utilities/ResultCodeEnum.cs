/*
 * Result codes that mix HTTP-style statuses with negative local codes for timeout and network
 * failure, each carrying a Desc description.
 */
using Newtonsoft.Json;

namespace DrareTra.Utilities
{
    /// <summary>
    /// 返回值编号
    /// </summary>
    public enum ResultCodeEnum
    {
        [Desc("超时")]
        TimeOut = -1,
        [Desc("成功")]
        Success = 200,
        [Desc("失败")]
        Fail = 400,
        [Desc("发生错误")]
        Error = 500,
        [Desc("认证错误")]
        AuthError = 401,
        [Desc("网络异常")]
        NetError = -9998,
    }
}
