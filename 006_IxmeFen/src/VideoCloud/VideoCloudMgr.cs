using System;
using System.Collections.Generic;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using IxmeFen.Actions;
using IxmeFen.Device;
using IxmeFen.Event;
using IxmeFen.Net;
using IxmeFen.RunData;

namespace IxmeFen.VideoCloud
{
    /// <summary>
    /// 云存录像：设备某天的录像列表（缓存，供回放时间轴与录像下载）、回放地址、当天的告警消息
    /// </summary>
    public static class VideoCloudMgr
    {
        /// <summary>
        /// 录像列表，键为 设备编号_yyyyMMdd
        /// </summary>
        private static readonly Dictionary<string, NetDataVideoCloud[]> m_VideoCloudDict = new Dictionary<string, NetDataVideoCloud[]>();

        /// <summary>
        /// 最后一次请求的设备和日期：先前请求的回应不再交给回放页
        /// </summary>
        private static string m_VideoKey;
        private static string m_MsgKey;

        static VideoCloudMgr()
        {
            EventMgr.AddListener(S_VideoCloudList._ID, OnVideoCloudListCallBack);
            EventMgr.AddListener(S_VideoCloudURL._ID, OnVideoCloudURLCallBack);
            EventMgr.AddListener(S_SendMsgList._ID, OnSendMsgListCallBack);
        }

        #region 录像列表

        /// <summary>
        /// 请求设备某天的录像：回来后缓存，经 TimerulerAction 交给回放时间轴
        /// </summary>
        public static void RefreshAllVideo(string pDeviceCode, DateTime pDate)
        {
            string _date = pDate.ToString("yyyyMMdd");
            m_VideoKey = pDeviceCode + "_" + _date;
            Dictionary<string, string> _dict = new Dictionary<string, string>();
            _dict.Add("deviceCode", pDeviceCode);
            _dict.Add("phoneId", GetPhoneId(pDeviceCode));
            _dict.Add("date", _date);
            HttpMgr.SendPost(S_VideoCloudList._ID, S_VideoCloudList._URL, _dict, m_VideoKey);
        }

        /// <summary>
        /// 当前设备（RunDataMgr.CurrentDeviceCode）在 RunDataMgr.CurrentCloudVideoDate 那天的录像；没有时为空数组
        /// </summary>
        public static NetDataVideoCloud[] GetAllVideo()
        {
            NetDataVideoCloud[] _data;
            lock (m_VideoCloudDict)
            {
                m_VideoCloudDict.TryGetValue(RunDataMgr.CurrentDeviceCode + "_" + RunDataMgr.CurrentCloudVideoDate, out _data);
            }
            return _data ?? new NetDataVideoCloud[0];
        }

        private static void OnVideoCloudListCallBack(object pArg)
        {
            object[] _res = pArg as object[];
            S_VideoCloudList _list = _res?[0] as S_VideoCloudList;
            if (_list == null)
                return;
            string _key = (string)_res[1];
            NetDataVideoCloud[] _data = _list.data ?? new NetDataVideoCloud[0];
            if (_list.code == 0)
            {
                lock (m_VideoCloudDict)
                {
                    m_VideoCloudDict[_key] = _data;
                }
            }
            else
            {
                LogHelper.WriteLog("云存列表获取失败 " + _key + "：" + _list.msg, LogType.Warn);
            }
            if (_key != m_VideoKey)
                return;
            TimerulerAction.GetNetDataVideoCloud(_data);
        }

        #endregion

        #region 回放地址

        /// <summary>
        /// 请求一段录像的回放地址：回应以 EventId.VideoCloudURL 发出（S_VideoCloudURL）
        /// </summary>
        public static void RefreshVideoURL(string pDeviceCode, string pFileId)
        {
            Dictionary<string, string> _dict = new Dictionary<string, string>();
            _dict.Add("deviceCode", pDeviceCode);
            _dict.Add("fileType", "1");
            _dict.Add("id", pFileId);
            _dict.Add("phoneId", GetPhoneId(pDeviceCode));
            HttpMgr.SendPost(S_VideoCloudURL._ID, S_VideoCloudURL._URL, _dict);
        }

        private static void OnVideoCloudURLCallBack(object pArg)
        {
            // 录像下载的请求带着行（object[]），由 vm_CloudVideoDownLoad 处理；这里只转发回放的
            S_VideoCloudURL _res = pArg as S_VideoCloudURL;
            if (_res == null)
                return;
            EventMgr.TriggerEvent(EventId.VideoCloudURL, _res);
        }

        #endregion

        #region 告警消息

        /// <summary>
        /// 请求设备某天的告警消息：回来后以 EventId.NotifySendMsgList 发出（List&lt;NetDataSendMsgListModel&gt;）
        /// </summary>
        public static void RefreshMsgList(string pDeviceCode, DateTime pDate)
        {
            string _date = pDate.ToString("yyyyMMdd");
            m_MsgKey = pDeviceCode + "_" + _date;
            Dictionary<string, string> _dict = new Dictionary<string, string>();
            _dict.Add("deviceCode", pDeviceCode);
            _dict.Add("date", _date);
            HttpMgr.SendPost(S_SendMsgList._ID, S_SendMsgList._URL, _dict, m_MsgKey);
        }

        private static void OnSendMsgListCallBack(object pArg)
        {
            object[] _res = pArg as object[];
            S_SendMsgList _list = _res?[0] as S_SendMsgList;
            if (_list == null || (string)_res[1] != m_MsgKey)
                return;
            if (_list.code != 0)
                LogHelper.WriteLog("告警消息获取失败 " + m_MsgKey + "：" + _list.msg, LogType.Warn);
            EventMgr.TriggerEvent(EventId.NotifySendMsgList, new List<NetDataSendMsgListModel>(_list.data ?? new NetDataSendMsgListModel[0]));
        }

        #endregion

        /// <summary>
        /// 设备所属账号（设备列表里的 hostPhoneId），不在列表里为空
        /// </summary>
        private static string GetPhoneId(string pDeviceCode)
        {
            return DeviceMgr.GetDevice(pDeviceCode)?.hostPhoneId ?? "";
        }
    }
}
