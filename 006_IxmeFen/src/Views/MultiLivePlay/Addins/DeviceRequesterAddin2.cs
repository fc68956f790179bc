/*
 * Holds the same request fields as DeviceRequesterAddin but has no base class and no methods, and
 * its display Id is set from outside.
 */
using System;
using DrareTra.Enums;
using DrareTra.Net;
using DrareTra.Helpers;
using IxmeFen.Net;

namespace IxmeFen.Views.MultiLivePlay.Addins
{
    public class DeviceRequesterAddin2
    {
        /// <summary>
        /// 出现新的实时视频地址的事件
        /// </summary>
        public Action<string> RtspUrlRequested;

        /// <summary>
        /// 获取到设备的使用状态事件
        /// </summary>
        public Action<bool?> DeviceStateRequested;

        /// <summary>
        /// Uses the device code where DeviceRequesterAddin uses the play uid; Id 2 and code "D7"
        /// give "RSTPURL2D7".
        /// </summary>
        private string _cacheUrlKey => $"RSTPURL{Id}{UserDeviceCode}";

        /// <summary>
        /// rstp存在的地址
        /// </summary>
        public string RtspUrl { get; private set; }

        /// <summary>
        /// 用户绑定的设备号
        /// </summary>
        public string UserDeviceCode { get; private set; }
        /// <summary>
        /// 多窗口中的显示Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 不能获取设备：就用服务器的配置咯
        /// </summary>
        public ResolutionTypeEnum Resolution { get; private set; }

    }
}
