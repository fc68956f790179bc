using System;

namespace IxmeFen.Models.NetModel.DeviceList
{
    /// <summary>
    /// 开放平台设备列表的一项。Fields named as in NetDataDevice are copied by DeviceItem.CopyFieldValue.
    /// </summary>
    [Serializable]
    public class DeviceList_SDK
    {
        public string deviceCode;
        public string cameraNickName;
        /// <summary>
        /// "1"：新协议设备
        /// </summary>
        public string isNewFwver;
        /// <summary>
        /// sdk协议版本号
        /// </summary>
        public int? sdkVersion;
    }
}
