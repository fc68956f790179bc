/*
 * Offers two connectivity checks: a WinINet query of whether the machine reports any Internet
 * connection, and a single ICMP echo to a named host or IP. The ping counts as reachable only when
 * the reply status is Success. Any exception, such as a name that cannot be resolved, yields false
 * rather than propagating.
 */
using System;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;

namespace DrareTra.Helpers
{
    /// <summary>
    /// 判断网络是否正常
    /// </summary>
    public class InternetCheck
    {
        /// <summary>
        /// 获取系统网络环境信息
        /// </summary>
        /// <param name="Description"></param>
        /// <param name="ReservedValue"></param>
        /// <returns></returns>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(int Description, int ReservedValue);

        /// <summary>
        /// 调用系统方法判断网路状态
        /// </summary>
        /// <returns></returns>
        public static bool IsConnectInternet()
        {
            // 描述对Internet的连接
            int Description = 0;

            // Description goes in by value, so only the boolean result is used and no connection
            // flags are read back.
            return InternetGetConnectedState(Description, 0);
        }

        /// <summary>
        /// Ping判断网络是否连通
        /// </summary>
        /// <param name="strIpOrDName"></param>
        /// <returns></returns>
        public static bool PingIpOrDomainName(string strIpOrDName)
        {
            try
            {
                using (Ping objPingSender = new Ping())
                {
                    PingOptions objPinOptions = new PingOptions();
                    objPinOptions.DontFragment = true;
                    string data = "";
                    // An empty string encodes to a zero-byte payload, so the echo carries no data.
                    byte[] buffer = Encoding.UTF8.GetBytes(data);
                    // The timeout is 120 ms; a host that answers more slowly counts as
                    // unreachable.
                    int intTimeout = 120;
                    PingReply objPinReply = objPingSender.Send(strIpOrDName, intTimeout, buffer, objPinOptions);
                    string strInfo = objPinReply.Status.ToString();

                    if (strInfo == "Success")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
