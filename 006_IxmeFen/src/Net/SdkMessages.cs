using System.Collections.Generic;
using IxmeFen.Function;
using IxmeFen.Models.NetModel.DeviceList;

namespace IxmeFen.Net
{
    /// <summary>
    /// 开放平台请求：the parts of the signed form that DeviceMgr sends with SendPostNormal
    /// (appKey=..&amp;clientType=..&amp;method&amp;nonce&amp;params&amp;signature&amp;timestamp&amp;version=1.0).
    /// params is the AES-encrypted "accessToken=..&amp;data=pData" (ConnectSDKHelper.SetParams).
    /// </summary>
    public class SDK_Request : NetDataBase
    {
        public string method;
        public string nonce;
        public string params_;
        public string signature;
        public long timestamp;

        protected SDK_Request(string pMethod, string pData)
        {
            method = pMethod;
            nonce = ConnectSDKHelper.GuidTo16String();
            timestamp = ConnectSDKHelper.GetTimeStamp();
            params_ = ConnectSDKHelper.SetParams(pData ?? "");
            signature = ConnectSDKHelper.SetSignature(method, nonce, params_, timestamp);
        }
    }

    /// <summary>
    /// 开放平台设备列表
    /// </summary>
    public class SDK_e_getDeviceList : SDK_Request
    {
        public static int _ID = 8111;
        public static string _URL = "sdk/gateway";

        public List<DeviceList_SDK> data;

        public SDK_e_getDeviceList() : base("e.getDeviceList", "{}") { }
    }

    /// <summary>
    /// 批量设备状态：1在线|2离线|3休眠
    /// </summary>
    public class SDK_batchGetDeviceStatus : SDK_Request
    {
        public static int _ID = 8112;
        public static string _URL = "sdk/gateway";

        public List<DeviceStatus> data;

        public SDK_batchGetDeviceStatus() : this("") { }

        /// <param name="pDeviceCodes">逗号分隔的设备编号</param>
        public SDK_batchGetDeviceStatus(string pDeviceCodes) : base("batchGetDeviceStatus", "{\"uids\":\"" + pDeviceCodes + "\"}") { }

        public class DeviceStatus
        {
            public string uid;
            public string status;
        }
    }

    /// <summary>
    /// 设备状态（旧接口）
    /// </summary>
    public class SDK_DeviceStatus : SDK_Request
    {
        public static int _ID = 8113;
        public static string _URL = "sdk/gateway";

        public List<DeviceStatus> Data;

        public SDK_DeviceStatus() : this("") { }

        public SDK_DeviceStatus(string pDeviceCodes) : base("DeviceStatus", "{\"dids\":\"" + pDeviceCodes + "\"}") { }

        public class DeviceStatus
        {
            public string Did;
            public string Status;
        }
    }

    /// <summary>
    /// 查询设备固件版本
    /// </summary>
    public class SDK_e_queryDeviceListFirmwareInfo : SDK_Request
    {
        public static int _ID = 8114;
        public static string _URL = "sdk/gateway";

        public SDK_e_queryDeviceListFirmwareInfo() : this("") { }

        public SDK_e_queryDeviceListFirmwareInfo(string pDeviceCodes) : base("e.queryDeviceListFirmwareInfo", "{\"uids\":\"" + pDeviceCodes + "\"}") { }
    }
}
