using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Utilities;
using IxmeFen.Net;
using Newtonsoft.Json;

namespace DrareTra.Net
{
    /// <summary>
    /// 网络请求：each request runs off the calling thread; its JSON reply is read into the message
    /// class whose static _ID is the request's id and handed to EventMgr under that id, alone or as
    /// object[] { reply, args… }, one reply at a time. A failed request hands on a reply with code -1
    /// and the error in msg.
    /// The plain forms carry accessToken; the Normal forms (SDK gateway, camera server) don't.
    /// </summary>
    public static class HttpMgr
    {
        /// <summary>
        /// 登录令牌
        /// </summary>
        public static string accessToken = string.Empty;

        private static readonly HttpClient m_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        private static readonly ConcurrentDictionary<int, Type> m_MsgTypeDict = new ConcurrentDictionary<int, Type>();

        /// <summary>
        /// 回调排队：the listeners are written for replies that arrive one after the other
        /// </summary>
        private static readonly object m_DispatchLock = new object();

        public static void SendGet(int pId, string pUrl, Dictionary<string, string> pParams, LogType pLogType)
        {
            Send(pId, HttpMethod.Get, pUrl + GetQuery(pUrl, pParams), null, true, pLogType, null);
        }

        public static void SendGetNormal(int pId, string pUrl, Dictionary<string, string> pParams)
        {
            Send(pId, HttpMethod.Get, pUrl + GetQuery(pUrl, pParams), null, false, LogType.Request, null);
        }

        public static void SendPost(int pId, string pUrl)
        {
            SendPost(pId, pUrl, string.Empty);
        }

        public static void SendPost(int pId, string pUrl, string pBody)
        {
            Send(pId, HttpMethod.Post, pUrl, () => FormBody(pBody), true, LogType.Request, null);
        }

        public static void SendPost(int pId, string pUrl, Dictionary<string, string> pParams, params object[] pArgs)
        {
            SendPost(pId, pUrl, pParams, LogType.Request, pArgs);
        }

        public static void SendPost(int pId, string pUrl, Dictionary<string, string> pParams, LogType pLogType, params object[] pArgs)
        {
            Send(pId, HttpMethod.Post, pUrl, () => new FormUrlEncodedContent(pParams), true, pLogType, pArgs);
        }

        public static void SendPostNormal(int pId, string pUrl, string pBody, params object[] pArgs)
        {
            Send(pId, HttpMethod.Post, pUrl, () => FormBody(pBody), false, LogType.Request, pArgs);
        }

        /// <summary>
        /// 上传文件（日志压缩包），表单字段 file
        /// </summary>
        public static void SendPostByLog(int pId, string pUrl, string pFilePath, params object[] pArgs)
        {
            Send(pId, HttpMethod.Post, pUrl, () =>
            {
                var content = new MultipartFormDataContent();
                content.Add(new ByteArrayContent(File.ReadAllBytes(pFilePath)), "file", Path.GetFileName(pFilePath));
                return content;
            }, true, LogType.Request, pArgs);
        }

        private static HttpContent FormBody(string pBody)
        {
            return new StringContent(pBody ?? string.Empty, Encoding.UTF8, "application/x-www-form-urlencoded");
        }

        private static string GetQuery(string pUrl, Dictionary<string, string> pParams)
        {
            if (pParams == null || pParams.Count == 0)
                return string.Empty;
            return (pUrl.Contains("?") ? "&" : "?") + string.Join("&", pParams.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
        }

        /// <summary>
        /// 相对地址发往 NetConfig.serverURL
        /// </summary>
        private static string GetFullUrl(string pUrl)
        {
            if (Uri.IsWellFormedUriString(pUrl, UriKind.Absolute))
                return pUrl;
            return NetConfig.serverURL.TrimEnd('/') + "/" + pUrl.TrimStart('/');
        }

        private static void Send(int pId, HttpMethod pMethod, string pUrl, Func<HttpContent> pContent, bool pWithToken, LogType pLogType, object[] pArgs)
        {
            Task.Run(async () =>
            {
                Type msgType = GetMsgType(pId);
                DateTime begin = DateTime.Now;
                int statusCode = 0;
                NetDataBase reply;
                try
                {
                    var method = pMethod == HttpMethod.Get ? System.Net.Http.HttpMethod.Get : System.Net.Http.HttpMethod.Post;
                    using (var request = new HttpRequestMessage(method, GetFullUrl(pUrl)))
                    {
                        request.Content = pContent?.Invoke();
                        if (pWithToken && !string.IsNullOrEmpty(accessToken))
                            request.Headers.Add("accessToken", accessToken);
                        using (HttpResponseMessage response = await m_Client.SendAsync(request).ConfigureAwait(false))
                        {
                            statusCode = (int)response.StatusCode;
                            response.EnsureSuccessStatusCode();
                            string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            LogHelper.WriteLog("接口：" + pUrl + " 返回：" + text, pLogType);
                            reply = (NetDataBase)JsonConvert.DeserializeObject(text, msgType) ?? throw new InvalidDataException("空回应");
                        }
                    }
                }
                catch (Exception ex)
                {
                    reply = (NetDataBase)Activator.CreateInstance(msgType);
                    reply.code = (int)ResultCodeEnum.TimeOut;
                    reply.msg = ex.GetBaseException().Message;
                    reply.requestTimeOut = ex is TaskCanceledException ? 1 : 0;
                    LogHelper.WriteLog("接口：" + pUrl + " 请求失败：" + reply.msg, pLogType);
                }
                reply.statusCode = statusCode;
                reply.requestTime = Convert.ToInt64(DateTime.Now.Subtract(begin).TotalSeconds);
                lock (m_DispatchLock)
                    EventMgr.TriggerEvent(pId, pArgs == null || pArgs.Length == 0 ? reply : (object)new object[] { reply }.Concat(pArgs).ToArray());
            });
        }

        /// <summary>
        /// 消息类：the NetDataBase subclass of a loaded assembly whose static _ID is pId
        /// </summary>
        private static Type GetMsgType(int pId)
        {
            Type msgType;
            if (m_MsgTypeDict.TryGetValue(pId, out msgType))
                return msgType;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                catch (Exception) { continue; }
                foreach (Type type in types.Where(IsMsgType))
                {
                    FieldInfo field = type.GetField("_ID", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
                    if (field != null && field.FieldType == typeof(int) && (int)field.GetValue(null) == pId)
                        return m_MsgTypeDict.GetOrAdd(pId, type);
                }
            }
            // Without a class of its own the reply still carries code and msg.
            return typeof(NetDataBase);
        }

        /// <summary>
        /// 消息类：a type that can't load here (its fields or bases need WPF, as under Mono) isn't one
        /// </summary>
        private static bool IsMsgType(Type pType)
        {
            try { return typeof(NetDataBase).IsAssignableFrom(pType) && !pType.IsAbstract; }
            catch (TypeLoadException) { return false; }
        }
    }
}
