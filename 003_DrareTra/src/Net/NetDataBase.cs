namespace IxmeFen.Net
{
    /// <summary>
    /// 网络消息基类：every reply (S_*, SDK_* in IxmeFen.Net) derives from it. It sits in DrareTra
    /// because HttpMgr fills it, under the namespace of the replies so that they reach it as they are.
    /// A reply class names its event id in a static int field _ID; HttpMgr finds the class by it.
    /// </summary>
    public class NetDataBase
    {
        /// <summary>
        /// 返回码：0 成功；-1 请求失败（ResultCodeEnum.TimeOut）
        /// </summary>
        public int code;

        /// <summary>
        /// 返回信息，请求失败时为错误信息
        /// </summary>
        public string msg;

        /// <summary>
        /// 请求耗时（秒）
        /// </summary>
        public long requestTime;

        /// <summary>
        /// HTTP 状态码（没有回应时为 0）
        /// </summary>
        public int statusCode;

        /// <summary>
        /// 请求超时：1 超时，0 未超时
        /// </summary>
        public int requestTimeOut;

        /// <summary>
        /// 播放耗时（秒）
        /// </summary>
        public long td;

        /// <summary>
        /// 连接耗时（秒）
        /// </summary>
        public long tdi;
    }
}
