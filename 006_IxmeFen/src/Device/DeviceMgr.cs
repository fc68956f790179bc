/*
 * Builds and serves a static cache of devices keyed by device code by merging two lists: one from
 * the business backend and one from the SDK endpoint. RefreshAllDevice resets a shared callback
 * counter and sends both list requests. Each list callback fills its own dictionary, bumps the
 * counter and calls SetDeviceList, which merges only once the counter reaches two. After a merge
 * it requests device names in batches and line states in one call, then raises AllDevice. Later
 * callbacks patch fields on the cached DeviceItems and raise update events. Init must run first so
 * that responses reach these handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using IxmeFen.Event;
using IxmeFen.Function;
using IxmeFen.Models.NetModel.DeviceList;
using IxmeFen.Net;

namespace IxmeFen.Device
{
    class DeviceMgr
    {
        public static event Action DeviceTreeCleared;

        /// <summary>
        /// While true, RefreshAllDevice sends no requests and re-raises AllDevice with the cached
        /// list; a failed business list response and the end of DoRefreshLineState both clear it.
        /// </summary>
        static bool m_InRefreshAllDevice = false;
        /// <summary>
        /// The merged cache that GetDevice, GetAllDevice and every status and name callback read
        /// from or write into.
        /// </summary>
        private static Dictionary<string, DeviceItem> m_DeviceDict = new Dictionary<string, DeviceItem>();
        /// <summary>
        /// Feature sets per device code, filled by OnDeviceAbilitySwitch and read by GetFeatureSet.
        /// </summary>
        private static Dictionary<string, NetDataFeatureSet> m_NetDataFeatureSetDict = new Dictionary<string, NetDataFeatureSet>();

        #region 20210816 优化刷新几秒不显示设备问题

        /// <summary>
        /// Business-backend devices by code; it is cleared only when a valid business response
        /// arrives, so after a failed one it keeps its previous contents.
        /// </summary>
        private static Dictionary<string, DeviceItem> m_DeviceDictBusiness = new Dictionary<string, DeviceItem>();
        private static Dictionary<string, DeviceList_SDK> m_DeviceDictSDK = new Dictionary<string, DeviceList_SDK>();
        /// <summary>
        /// Counts list callbacks since the last RefreshAllDevice, including failed ones. For
        /// example, the business reply arrives (1) and SetDeviceList returns, then the SDK reply
        /// arrives (2) and the merge runs.
        /// </summary>
        private static int m_DeviceListCallBackTime = 0;
        #endregion
        #region 监听事件

        #region 注册初始化

        /// <summary>
        /// Binds each response ID to its handler; the IDs match the ones the send methods below
        /// post under.
        /// </summary>
        public static void Init()
        {
            EventMgr.AddListener(S_DeviceList._ID, OnAllDeviceCallBack);
            EventMgr.AddListener(S_DeviceState._ID, OnDeviceLineStateCallBack);
            EventMgr.AddListener(S_PackageList._ID, OnPackageListCallBack);
            EventMgr.AddListener(S_GetDeviceAbilitySwitch._ID, OnDeviceAbilitySwitch);
            EventMgr.AddListener(SDK_e_getDeviceList._ID, OnGetDeviceList_SDK_CallBack);        // 20210804新增的获取设备列表方法，替代原获取设备列表接口S_GetDeviceList
            EventMgr.AddListener(S_GetDevNameFromWh._ID, GetDevNameFromWhCallBack);         // 批量获取设备名称（新增的一个方法）       20210805
            EventMgr.AddListener(SDK_batchGetDeviceStatus._ID, GetDeviceStatusCallBack);      // 批量设备状态：在线|离线|休眠
        }

        #endregion

        #region 刷新设备列表

        public static void RefreshAllDevice()
        {
            if (!m_InRefreshAllDevice)
            {
                // Reset before both requests go out so that their two callbacks count exactly 1
                // and 2.
                m_DeviceListCallBackTime = 0;       // 20210804
                HttpMgr.SendPost(S_DeviceList._ID, S_DeviceList._URL);

                GetDeviceList_SDK();        // 20210804
            }
            else
            {
                // An empty cache raises nothing, so listeners never get an empty AllDevice from
                // this branch.
                if (m_DeviceDict.Count > 0)
                {
                    EventMgr.TriggerEvent(EventId.AllDevice, m_DeviceDict);
                }
            }
        }

        #endregion

        #region 网关地址重置

        /// <summary>
        /// OnDeviceAbilitySwitch takes the device code from index 2 of the array it receives, so
        /// the order of pUser and pDeviceCode here matters.
        /// </summary>
        public static void RefreshDeviceFeatureSet(string pDeviceCode, int pUser)
        {
            Dictionary<string, string> _dict = new Dictionary<string, string>();
            _dict.Add("deviceCode", pDeviceCode);
            _dict.Add("featureSet", "['imageInversionFlag','mainStreamCode','subStreamCode']");
            _dict.Add("deviceType", "0");
            HttpMgr.SendPost(S_GetDeviceAbilitySwitch._ID, S_GetDeviceAbilitySwitch._URL, _dict, new object[] { pUser, pDeviceCode });
        }

        #endregion

        #region 设置摄像头方向

        public static void SetDeviceDirection(string pDeviceCode, int pDirection)
        {
            Dictionary<string, string> _dict = new Dictionary<string, string>();
            _dict.Add("deviceCode", pDeviceCode);
            // Built by concatenation, so a pDirection of 1 gives {'imageInversionFlag':1}.
            string _featureJson = "{'imageInversionFlag':" + pDirection + "}";
            _dict.Add("featureJson", _featureJson);
            _dict.Add("deviceType", "0");

            HttpMgr.SendPost(S_UpdateDeviceAbilitySwitch._ID, S_UpdateDeviceAbilitySwitch._URL, _dict, new object[] { pDeviceCode, pDirection });
        }

        public static void GetSecurityCode(string pDeviceCode)
        {
            Dictionary<string, string> _dict = new Dictionary<string, string>();
            _dict.Add("deviceCode", pDeviceCode);
            HttpMgr.SendPost(S_UpdateDeviceAbilitySwitch._ID, S_UpdateDeviceAbilitySwitch._URL, _dict, new object[] { pDeviceCode });
        }

        #endregion

        #endregion

        #region 获取设备

        /// <summary>
        /// Returns null for an unknown code; a null pDeviceCode makes Dictionary.TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        public static DeviceItem GetDevice(string pDeviceCode)
        {
            DeviceItem _device = null;
            m_DeviceDict.TryGetValue(pDeviceCode, out _device);
            return _device;
        }

        #endregion

        #region 获取全部设置

        /// <summary>
        /// Returns the live dictionary rather than a copy, so callers see every later merge and
        /// status change.
        /// </summary>
        public static Dictionary<string, DeviceItem> GetAllDevice()
        {
            return m_DeviceDict;
        }

        #endregion

        #region 获取设备状态

        //获取设备当前的连接状态：1在线，2离线,3休眠,5异常
        public static int GetDeviceLineState(string pDeviceCode)
        {
            DeviceItem _device = GetDevice(pDeviceCode);
            if (_device == null)
            {
                // -1 marks a code missing from the cache and lies outside the state values listed
                // above.
                return -1;
            }
            return _device.lineState;
        }

        #endregion

        #region 网络-事件回调

        #region 全部设备列表回调

        private static void OnAllDeviceCallBack(object pArg)
        {
            // Counted before any check, so a null or failed reply still uses up one of the two
            // slots SetDeviceList waits for.
            m_DeviceListCallBackTime++;

            if (pArg == null)
            {
                m_InRefreshAllDevice = false;
                return;
            }

            S_DeviceList _res = pArg as S_DeviceList;



            if (_res == null || _res.data == null)
            {
                m_InRefreshAllDevice = false;
                return;
            }

            TalleViaLogHelper.AddTalleViaLog(_res, "20000", S_DeviceList._URL);


            // Each non-null entry becomes a new DeviceItem; if a code repeats, the last entry
            // wins.
            m_DeviceDictBusiness.Clear();
            foreach (NetDataDevice _device in _res.data)
            {
                if (_device != null)
                {
                    DeviceItem _item = new DeviceItem();
                    _item.CopyFieldValue(_device);

                    m_DeviceDictBusiness[_device.deviceCode] = _item;
                }
            }
            // Has no effect until the SDK reply has also been counted and stored.
            SetDeviceList();        // 20210805
        }

        #endregion

        #region 创建设备列表

        /// <summary>
        /// 20210804
        /// </summary>
        public static void GetDeviceList_SDK()
        {
            // The SDK request object supplies method, nonce, params, signature and timestamp;
            // these are joined with the app settings in a fixed field order and posted as the
            // body.
            SDK_e_getDeviceList _device = new SDK_e_getDeviceList();

            // “?”号 首先基于get请求
            string _url = string.Format("appKey={0}&clientType={1}&method={2}&nonce={3}&params={4}&signature={5}&timestamp={6}&version={7}", ConnectSDKHelper.appId, ConnectSDKHelper.clientType, _device.method, _device.nonce, _device.params_, _device.signature, _device.timestamp, ConnectSDKHelper.version);

            HttpMgr.SendPostNormal(SDK_e_getDeviceList._ID, SDK_e_getDeviceList._URL, _url);
        }

        /// <summary>
        /// // 20210804 设备列表集合设置
        /// </summary>
        private static void SetDeviceList()
        {
            // Merges only when SDK devices are present and both list callbacks have been counted;
            // any other arrival order or count leaves the cache untouched.
            if (m_DeviceDictSDK == null || m_DeviceDictSDK.Count() == 0) return;
            if (m_DeviceListCallBackTime != 2) return;

            // Cleared first, so any device absent from the SDK list drops out of the cache.
            m_DeviceDict.Clear();       // 情况设备列表集合，让业务后台的列表集合存储其中一份

            // 1.遍历设备列表，存储已商标的设备列表，优先获取SDK设备列表。
            var outerGroup = from sdk in m_DeviceDictSDK
                             join buss in m_DeviceDictBusiness
                                  on sdk.Key equals buss.Key into totalData

                             from temp in totalData.DefaultIfEmpty()            // defaultIfEmpty可以解决 右连接对应的数据库集合为null的情况
                             where temp.Value?.trademark != 1        // 不是用户绑定的设备
                             select new
                             {
                                 sdkKey = sdk.Key,
                                 sdkValue = sdk.Value,
                                 bussKey = temp.Key,
                                 bussValue = temp.Value
                             };

            // The query is a left join from SDK devices to business devices. SDK-only devices get
            // a default pair whose Value is null, so `?.trademark` yields null and they pass the
            // filter. Matched devices with trademark 1 are dropped. Business-only devices never
            // appear. For example, SDK {A,B} and business {B(trademark 1),C} yield only A.
            foreach (var item in outerGroup)
            {
                DeviceItem _item = new DeviceItem();
                // No business record, so all fields come from the SDK entry.
                if (item.bussValue == null)
                {
                    _item.CopyFieldValue(item.sdkValue);

                    m_DeviceDict[item.sdkKey] = _item;
                }
                else
                {
                    // This writes into the DeviceItem held in m_DeviceDictBusiness, so that
                    // dictionary also carries the SDK firmware flag and version afterwards.
                    item.bussValue.isNewFwver = item.sdkValue.isNewFwver;
                    item.bussValue.sdkVersion = item.sdkValue.sdkVersion;       // sdk协议版本号

                    _item.CopyFieldValue(item.bussValue);
                    m_DeviceDict[item.bussKey] = _item;
                }
            }

            // Can still be empty when every matched device has trademark 1; no follow-up requests
            // or events are sent then.
            if (m_DeviceDict == null || m_DeviceDict.Count() == 0) return;

            // 获取配置在服务器上设备名称,同步更新缓存
            List<string> _deviceCodeList = (from t in m_DeviceDict select t.Key).ToList();
            GetDeviceName(_deviceCodeList);

            // 获取设备状态
            List<string> _deviceIdList = (from t in m_DeviceDict select t.Value.deviceCode).ToList();

            GetDeviceStatus(_deviceIdList);

            // Raised before the name and status replies arrive; those arrive later as
            // UpdateDeviceName and DeviceLineState events.
            EventMgr.TriggerEvent(EventId.AllDevice, m_DeviceDict);
            EventMgr.TriggerEvent(EventId.SetLastSquare, null);
            EventMgr.TriggerEvent(EventId.PlayLastDevice, null);
        }

        #endregion

        #region 获取所有设备的当前连接状态

        /// <summary>
        /// Runs on a thread pool task. It snapshots the cached devices whose isNewFwver is not "1"
        /// into an array, calls RefreshLineState on each one in turn, and clears
        /// m_InRefreshAllDevice when the loop ends.
        /// </summary>
        private static async void DoRefreshLineState()
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                var _deviceItemList = m_DeviceDict.Where(t => t.Value.isNewFwver != "1").Select(t => t.Value).ToArray();     // isNewFwver=1是10版本等新协议
                if (null != _deviceItemList)
                {
                    foreach (DeviceItem _device in _deviceItemList)
                    {
                        if (_device != null)
                        {
                            _device.RefreshLineState();
                            System.Threading.Thread.Sleep(20);      // 防止并发调用同一个方法，又有要求返回结果，导致串号（返回结果赋值到有些设备上了），故加上时间间隔
                        }
                    }
                }
                m_InRefreshAllDevice = false;
            });
        }

        #endregion

        #region 从服务器获取设备名称（批量获取）

        private static void GetDeviceName(List<string> deviceCodeList)
        {
            // Batch size for name requests.
            int _reqCount = 20;

            // Number of batches, rounded up: 45 codes give ceil(45/20) = 3, while 0 codes give 0,
            // so the loop does not run.
            var _count = Math.Ceiling(Convert.ToDecimal(deviceCodeList.Count()) / _reqCount);
            // Size of the last batch: 45 % 20 = 5, while 40 codes give a remainder of 0 and so a
            // full last batch of 20.
            var maxCount = deviceCodeList.Count % _reqCount == 0 ? _reqCount : deviceCodeList.Count % _reqCount;         // 取余数

            for (int i = 0; i < _count; i++)
            {
                List<string> _item = new List<string>();
                if (i == _count - 1)
                {
                    // For 45 codes the batches are indexes 0–19, 20–39 and 40–44; without the
                    // reduced count, GetRange would throw on the last batch.
                    _item = deviceCodeList.GetRange(_reqCount * i, maxCount);
                }
                else
                {
                    _item = deviceCodeList.GetRange(_reqCount * i, _reqCount);
                }
                // Each batch is posted as one comma-separated devCodeList, one request per batch.
                var item = string.Join(",", _item);
                Dictionary<string, string> _dict = new Dictionary<string, string>();
                _dict.Add("devCodeList", item);
                HttpMgr.SendPost(S_GetDevNameFromWh._ID, S_GetDevNameFromWh._URL, _dict);
            }
        }
        #endregion

        #region 获取设备下线状态

        /// <summary>
        /// All codes go into a single signed request, handled by GetDeviceStatusCallBack.
        /// </summary>
        private static void GetDeviceStatus(List<string> deviceCodeList)
        {
            SDK_batchGetDeviceStatus _device = new SDK_batchGetDeviceStatus(string.Join(",", deviceCodeList));

            string _url = string.Format("appKey={0}&clientType={1}&method={2}&nonce={3}&params={4}&signature={5}&timestamp={6}&version={7}", ConnectSDKHelper.appId, ConnectSDKHelper.clientType, _device.method, _device.nonce, _device.params_, _device.signature, _device.timestamp, ConnectSDKHelper.version);

            HttpMgr.SendPostNormal(SDK_batchGetDeviceStatus._ID, SDK_batchGetDeviceStatus._URL, _url);
        }

        /// <summary>
        /// 20210810  查询设备当前版本是否为最新
        /// </summary>
        /// <param name="deviceCodeList"></param>
        private static void GetDeviceVersionStatus(List<string> deviceCodeList)
        {
            // Same signed form layout as the other SDK calls, carrying a comma-joined code list to
            // query firmware info.
            SDK_e_queryDeviceListFirmwareInfo _device = new SDK_e_queryDeviceListFirmwareInfo(string.Join(",", deviceCodeList));

            string _url = string.Format("appKey={0}&clientType={1}&method={2}&nonce={3}&params={4}&signature={5}&timestamp={6}&version={7}", ConnectSDKHelper.appId, ConnectSDKHelper.clientType, _device.method, _device.nonce, _device.params_, _device.signature, _device.timestamp, ConnectSDKHelper.version);

            HttpMgr.SendPostNormal(SDK_e_queryDeviceListFirmwareInfo._ID, SDK_e_queryDeviceListFirmwareInfo._URL, _url);
        }

        private static void GetSDKDeviceStatus(List<string> deviceCodeList)
        {
            // Builds a signed status request from the SDK_DeviceStatus type, whose replies the
            // first branch of GetDeviceStatusCallBack reads.
            SDK_DeviceStatus _device = new SDK_DeviceStatus(string.Join(",", deviceCodeList));

            string _url = string.Format("appKey={0}&clientType={1}&method={2}&nonce={3}&params={4}&signature={5}&timestamp={6}&version={7}", ConnectSDKHelper.appId, ConnectSDKHelper.clientType, _device.method, _device.nonce, _device.params_, _device.signature, _device.timestamp, ConnectSDKHelper.version);

            HttpMgr.SendPostNormal(SDK_DeviceStatus._ID, SDK_DeviceStatus._URL, _url);
        }

        #endregion

        /// <summary>
        /// 20210804 获取设备列表回调，POST接口的新方法
        /// </summary>
        /// <param name="pArg"></param>
        private static void OnGetDeviceList_SDK_CallBack(object pArg)
        {
            // Counted before the checks, as in OnAllDeviceCallBack.
            m_DeviceListCallBackTime++;

            if (pArg == null) return;

            SDK_e_getDeviceList _res = pArg as SDK_e_getDeviceList;
            // An empty reply returns before the clear, so the previous SDK list survives and no
            // merge is attempted.
            if (_res == null || _res.data == null || _res.data.Count() == 0) return;

            TalleViaLogHelper.AddTalleViaLog(_res, "20001", SDK_e_getDeviceList._URL);

            // Each entry is stored as-is, keyed by device code; if a code repeats, the last one
            // wins.
            m_DeviceDictSDK.Clear();
            foreach (DeviceList_SDK _device in _res.data)
            {
                if (_device != null)
                {
                    m_DeviceDictSDK[_device.deviceCode] = _device;
                }
            }
            SetDeviceList();        // 20210805
        }

        /// <summary>
        /// 批量设备状态回调
        /// </summary>
        private static void GetDeviceStatusCallBack(object pArg)
        {
            if (pArg == null) return;

            // SDK
            if (pArg is SDK_DeviceStatus)
            {
                SDK_DeviceStatus _res = pArg as SDK_DeviceStatus;

                if (_res == null || _res.Data == null) return;

                TalleViaLogHelper.AddTalleViaLog(_res, "20004", SDK_DeviceStatus._URL);

                foreach (var item in _res.Data)
                {
                    var _device = GetDevice(item.Did);
                    if (_device == null)
                    {
                        LogHelper.WriteLog("DeviecItem is null, deviceCode:" + item.Did, LogType.ERROR);
                        continue;
                    }
                    // Convert.ToInt32 throws if the status value cannot be parsed, which stops the
                    // loop for the remaining devices.
                    _device.lineState = Convert.ToInt32(item.Status);        // 状态:1在线|2离线|3休眠
                }
            }
            // 新API
            else if (pArg is SDK_batchGetDeviceStatus)
            {
                SDK_batchGetDeviceStatus _res = pArg as SDK_batchGetDeviceStatus;

                if (_res == null || _res.data == null || _res.data.Count < 1) return;

                TalleViaLogHelper.AddTalleViaLog(_res, "20004", SDK_batchGetDeviceStatus._URL);

                foreach (var item in _res.data)
                {
                    var _device = GetDevice(item.uid);
                    if (_device == null)
                    {
                        LogHelper.WriteLog("DeviecItem is null, deviceCode:" + item.uid, LogType.ERROR);
                        continue;
                    }
                    _device.lineState = Convert.ToInt32(item.status);       // 状态:1在线|2离线|3休眠
                }
            }

            // 显示在设备列表中
            // 根据设备ID找到对应的设备----设置状态 
            EventMgr.TriggerEvent(EventId.DeviceLineState, m_DeviceDict);
        }

        /// <summary>
        /// 从服务器批量获取设备名称
        /// </summary>
        /// <param name="pArg"></param>
        private static void GetDevNameFromWhCallBack(object pArg)
        {
            if (pArg == null) return;
            S_GetDevNameFromWh _res = pArg as S_GetDevNameFromWh;
            if (_res == null || _res.data == null) return;      // 20210809 之前代码引起的异常data为空


            TalleViaLogHelper.AddTalleViaLog(_res, "20002", S_GetDevNameFromWh._URL);

            if (m_DeviceDict == null
                || m_DeviceDict.Keys == null
                || m_DeviceDict.Keys.Count() == 0) return;

            // The inner join keeps only codes that are already cached and have a non-empty name
            // from the server.
            var res = (from netData in _res.data
                       join deviceDict in m_DeviceDict on netData.deviceCode equals deviceDict.Key
                       where !string.IsNullOrEmpty(netData.deviceName)
                       select new
                       {
                           netDataCode = netData.deviceCode,
                           netDataName = netData.deviceName
                       });

            foreach (var item in res)
            {
                // When nothing matches, FirstOrDefault gives a default pair whose Value is null,
                // hence the check below.
                DeviceItem _item = m_DeviceDict.Where(t => t.Key == item.netDataCode).FirstOrDefault().Value;
                if (_item != null)
                    _item.cameraNickName = item.netDataName;
            }

            // Count re-runs the query; the event is raised only when at least one name was
            // applied.
            if (res.Count() > 0)
                EventMgr.TriggerEvent(EventId.UpdateDeviceName, m_DeviceDict);

        }

        #region 设备线路状态回调

        /// <summary>
        /// Handles a single-device state push where ddnsname serves as the device code.
        /// </summary>
        private static void OnDeviceLineStateCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            S_DeviceState _res = pArg as S_DeviceState;
            if (_res == null || _res.device == null)
            {
                return;
            }


            TalleViaLogHelper.AddTalleViaLog(_res, "20003", S_DeviceState._URL, "", _res.device.ddnsname);


            DeviceItem _device = GetDevice(_res.device.ddnsname);
            if (_device == null)
            {
                LogHelper.WriteLog("DeviecItem is null, deviceCode:" + _res.device.ddnsname, LogType.ERROR);
                return;
            }
            _device.lineState = _res.device.status;
            // Unlike the batch handler, this sends the single DeviceItem, so DeviceLineState
            // listeners receive two payload shapes.
            EventMgr.TriggerEvent(EventId.DeviceLineState, _device);
        }

        #endregion

        #region 云标签套餐数据回调

        /// <summary>
        /// Updates cloudTag on the cached device without raising any event; replies for codes not
        /// in the cache are ignored.
        /// </summary>
        private static void OnPackageListCallBack(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            S_PackageList _res = pArg as S_PackageList;
            if (_res == null || _res.data == null)
            {
                return;
            }
            DeviceItem _device = GetDevice(_res.data.deviceCode);
            if (_device == null)
            {
                return;
            }
            _device.cloudTag = _res.data.cloudTag;
        }


        #endregion

        #region 网关地址回调

        /// <summary>
        /// Expects the response at index 0 and the device code at index 2; shorter arrays or other
        /// types are ignored.
        /// </summary>
        private static void OnDeviceAbilitySwitch(object pArg)
        {
            object[] _res = pArg as object[];
            if (_res == null || _res.Length < 3)
            {
                return;
            }
            S_GetDeviceAbilitySwitch _res1 = _res[0] as S_GetDeviceAbilitySwitch;
            if (_res1 == null)
            {
                return;
            }
            string _deviceCode = (string)_res[2];
            // Inserts or replaces, so the latest reply per device wins.
            if (m_NetDataFeatureSetDict.ContainsKey(_deviceCode))
            {
                m_NetDataFeatureSetDict[_deviceCode] = _res1.featureSet;
            }
            else
            {
                m_NetDataFeatureSetDict.Add(_deviceCode, _res1.featureSet);
            }
        }

        /// <summary>
        /// Returns null for an empty code or a device with no stored feature set; the empty check
        /// keeps a null key away from TryGetValue.
        /// </summary>
        public static NetDataFeatureSet GetFeatureSet(string pDevice)
        {
            NetDataFeatureSet _value = null;
            if (string.IsNullOrEmpty(pDevice))
            {
                return _value;
            }
            m_NetDataFeatureSetDict.TryGetValue(pDevice, out _value);
            return _value;
        }

        #endregion

        #endregion
    }
}
