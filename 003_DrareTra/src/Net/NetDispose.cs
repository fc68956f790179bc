using System;

namespace DrareTra.Net
{
    /// <summary>
    /// 网址处理
    /// </summary>
    public static class NetDispose
    {
        /// <summary>
        /// 取网址中一个查询参数的值（已解码），没有时返回空串
        /// </summary>
        public static string GetParamValue(string url, string name)
        {
            int start = url?.IndexOf('?') ?? -1;
            if (start < 0)
                return string.Empty;
            string query = url.Substring(start + 1).Split('#')[0];
            foreach (string pair in query.Split('&'))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                if (Uri.UnescapeDataString(key) == name)
                    return eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return string.Empty;
        }
    }
}
