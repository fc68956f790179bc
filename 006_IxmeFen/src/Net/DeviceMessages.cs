using System.Collections.Generic;

namespace IxmeFen.Net
{
    /// <summary>
    /// 业务后台设备列表：POST
    /// </summary>
    public class S_DeviceList : NetDataBase
    {
        public static int _ID = 8101;
        public static string _URL = "device/list";

        public List<NetDataDevice> data;
    }

    /// <summary>
    /// 设备在线状态：GET 设备所在服务器 http://cameraServerUrl/ + _URL {bean.ddns, bean.userId, oper}
    /// </summary>
    public class S_DeviceState : NetDataBase
    {
        public static int _ID = 8102;
        public static string _URL = "device/state";

        public DeviceState device;
    }

    /// <summary>
    /// 设备云存储套餐：POST {deviceCode}
    /// </summary>
    public class S_PackageList : NetDataBase
    {
        public static int _ID = 8103;
        public static string _URL = "device/packageList";

        public PackageData data;

        public class PackageData
        {
            public string deviceCode;
            public int cloudTag;
        }
    }

    /// <summary>
    /// 批量获取设备名称：POST {devCodeList}（逗号分隔，每次最多20个）
    /// </summary>
    public class S_GetDevNameFromWh : NetDataBase
    {
        public static int _ID = 8104;
        public static string _URL = "device/names";

        public List<DeviceName> data;

        public class DeviceName
        {
            public string deviceCode;
            public string deviceName;
        }
    }

    /// <summary>
    /// 获取设备能力集：POST {deviceCode, featureSet, deviceType}
    /// </summary>
    public class S_GetDeviceAbilitySwitch : NetDataBase
    {
        public static int _ID = 8105;
        public static string _URL = "device/abilitySwitch";

        public NetDataFeatureSet featureSet;
    }

    /// <summary>
    /// 修改设备能力集：POST {deviceCode, featureJson, deviceType}
    /// </summary>
    public class S_UpdateDeviceAbilitySwitch : NetDataBase
    {
        public static int _ID = 8106;
        public static string _URL = "device/updateAbilitySwitch";
    }
}
