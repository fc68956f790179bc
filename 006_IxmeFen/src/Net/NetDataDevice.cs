using System;

namespace IxmeFen.Net
{
    /// <summary>
    /// 业务后台的设备数据。DeviceItem.CopyFieldValue copies by public field, so these stay fields.
    /// </summary>
    [Serializable]
    public class NetDataDevice
    {
        public string deviceCode;
        public string cameraServerUrl;
        public string equipAdmin;
        public string equipPass;
        public string cameraNickName;
        public string cameraTypeName;
        public string hostPhoneId;
        /// <summary>
        /// "1"：新协议设备
        /// </summary>
        public string isNewFwver;
        /// <summary>
        /// sdk协议版本号
        /// </summary>
        public int? sdkVersion;
        /// <summary>
        /// 1：用户绑定的设备（不在设备列表显示）
        /// </summary>
        public int trademark;
    }

    /// <summary>
    /// 设备能力集
    /// </summary>
    [Serializable]
    public class NetDataFeatureSet
    {
        /// <summary>
        /// 画面翻转
        /// </summary>
        public int imageInversionFlag;
        /// <summary>
        /// 主/子码流编码："H265" 或其它
        /// </summary>
        public string mainStreamCode;
        public string subStreamCode;
        /// <summary>
        /// 2：不指定清晰度
        /// </summary>
        public int IsHDFlag;
    }
}
