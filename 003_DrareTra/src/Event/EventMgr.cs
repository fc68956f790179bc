using System;
using System.Collections.Generic;
using DrareTra.Helpers;

namespace DrareTra.Event
{
    /// <summary>
    /// 事件管理：one id space for EventId and the net messages' _IDs. Listeners are called in the
    /// order they were added, on the triggering thread.
    /// </summary>
    public static class EventMgr
    {
        private static readonly Dictionary<int, List<EventCallBack>> m_ListenerDict = new Dictionary<int, List<EventCallBack>>();

        /// <summary>
        /// 添加监听
        /// </summary>
        public static void AddListener(int pId, EventCallBack pCallBack)
        {
            lock (m_ListenerDict)
            {
                List<EventCallBack> list;
                if (!m_ListenerDict.TryGetValue(pId, out list))
                    m_ListenerDict[pId] = list = new List<EventCallBack>();
                list.Add(pCallBack);
            }
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        public static void RemoveListener(int pId, EventCallBack pCallBack)
        {
            lock (m_ListenerDict)
            {
                List<EventCallBack> list;
                if (m_ListenerDict.TryGetValue(pId, out list))
                    list.Remove(pCallBack);
            }
        }

        /// <summary>
        /// 触发事件：a copy of the listeners is called, so that a listener may remove itself
        /// </summary>
        public static void TriggerEvent(int pId, object pArgs)
        {
            EventCallBack[] callBacks;
            lock (m_ListenerDict)
            {
                List<EventCallBack> list;
                if (!m_ListenerDict.TryGetValue(pId, out list))
                    return;
                callBacks = list.ToArray();
            }
            foreach (EventCallBack callBack in callBacks)
            {
                try
                {
                    callBack(pArgs);
                }
                catch (Exception ex)
                {
                    // One failing listener does not keep the event from the others.
                    LogHelper.WriteLog("事件" + pId + "处理异常：" + ex, LogType.Error);
                }
            }
        }
    }
}
