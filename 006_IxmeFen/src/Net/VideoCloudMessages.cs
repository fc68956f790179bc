using System;
using DrareTra.Helpers;

namespace IxmeFen.Net
{
    /// <summary>
    /// 设备某天的云存录像：POST {deviceCode, phoneId, date}（date 为 yyyyMMdd）
    /// </summary>
    public class S_VideoCloudList : NetDataBase
    {
        public static int _ID = 8301;
        public static string _URL = "video/cloudList";

        public NetDataVideoCloud[] data;
    }

    /// <summary>
    /// 云存录像的播放/下载地址：POST {deviceCode, fileType, id, phoneId}
    /// </summary>
    public class S_VideoCloudURL : NetDataBase
    {
        public static int _ID = 8302;
        public static string _URL = "video/cloudUrl";

        public string url;
    }

    /// <summary>
    /// 设备某天的告警消息：POST {deviceCode, date}（date 为 yyyyMMdd）
    /// </summary>
    public class S_SendMsgList : NetDataBase
    {
        public static int _ID = 8303;
        public static string _URL = "message/alarmList";

        public NetDataSendMsgListModel[] data;
    }

    /// <summary>
    /// 一段云存录像
    /// </summary>
    public class NetDataVideoCloud
    {
        public string id;
        /// <summary>
        /// 文件名：设备号_开始时间_01.mp4，如 IXF0000001_20261212080000_01.mp4（本地文件名取最后一个 '_' 之前）
        /// </summary>
        public string name;
        /// <summary>
        /// 开始/结束时间：yyyyMMddHHmmss
        /// </summary>
        public string startTime;
        public string endTime;
        /// <summary>
        /// 字节数
        /// </summary>
        public long size;
    }

    /// <summary>
    /// 一条告警消息（回放页右侧列表的一行）
    /// </summary>
    public class NetDataSendMsgListModel
    {
        public string id { get; set; }
        /// <summary>
        /// 告警内容
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 告警时间：yyyyMMddHHmmss
        /// </summary>
        public string alarmTime { get; set; }

        public DateTime AlarmDateTime
        {
            get { return DateTimeHelper.GetDateTimeFrom_yyyyMMddHHmmss(alarmTime); }
        }
    }
}
