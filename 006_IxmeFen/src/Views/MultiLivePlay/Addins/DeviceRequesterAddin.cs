/*
 * Asks a server for a device's live video address and waits for the answer to appear in a shared
 * cache. TryConnect clears the cache entry keyed by this block and issues the request through
 * GetLiveUrl. It then polls the entry on a worker thread until other code fills it, the block's
 * play uid turns blank, or the poll limit passes, and keeps what it finds in RtspUrl. GetLiveUrl
 * also records the time of each request per device code in the static dtBegin map.
 */
using System;
using System.Collections.Generic;
using DrareTra.Enums;
using DrareTra.Net;
using DrareTra.Helpers;
using System.Threading.Tasks;
using IxmeFen.Net;

namespace IxmeFen.Views.MultiLivePlay.Addins
{
    public class DeviceRequesterAddin : AddinAbstract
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
        /// With Id 3 and uid "u1" the key is "RSTPURL3u1"; TryConnect clears this entry and then
        /// waits on it.
        /// </summary>
        private string _cacheUrlKey => $"RSTPURL{PBlock.Id}{PBlock.PlayInfo.uid}";

        /// <summary>
        /// rstp存在的地址
        /// </summary>
        public string RtspUrl { get; private set; }

        /// <summary>
        /// 用户绑定的设备号
        /// </summary>
        public string UserDeviceCode { get; private set; }

        /// <summary>
        /// 不能获取设备：就用服务器的配置咯
        /// </summary>
        public ResolutionTypeEnum Resolution { get; private set; }

        public DeviceRequesterAddin(VlcPlayerBlockItemVM block) : base(block)
        {
        }

        /// <summary>
        /// 处置资源
        /// </summary>
        public void Disposed()
        {

        }

        /// <summary>
        /// 尝试连接
        /// </summary>
        public async Task<string> TryConnect(string userDeviceCode)
        {
            this.UserDeviceCode = userDeviceCode;
            // A blank code returns null before any cache change or request is made, but
            // UserDeviceCode has already been replaced.
            if (string.IsNullOrWhiteSpace(userDeviceCode))
            {
                return null;
            }
            // The wait loop ends on any non-null value, so the entry is reset first to keep an
            // earlier answer from ending the wait at once.
            CodingHelper.SetCache(_cacheUrlKey, null);

            Console.WriteLine($"TryConnect-SendPost---{PBlock.Id}");
            LogHelper.WriteLog($"{userDeviceCode}请求rtspUrl！", LogType.LogType_Debug);
            // A blank uid counts as cancelled: the entry is set to an empty string and read back
            // at once, and no request is sent.
            if (string.IsNullOrWhiteSpace(PBlock.PlayInfo.uid))
            {
                CodingHelper.SetCache(_cacheUrlKey, string.Empty);
                LogHelper.WriteLog("TryConnect已被取消.......(可能是轮巡，需确定)");
                RtspUrl = CodingHelper.PopCache(_cacheUrlKey) as string;
                return RtspUrl;
            }
            //存在多次播放，只取最后那个
            // A request that could not be issued gives null at once, as a wait that times out does.
            if (!GetLiveUrl(UserDeviceCode, (ResolutionTypeEnum)PBlock.PlayInfo.resolution))
                return null;
            System.DateTime dtTaskWaitBegin = System.DateTime.Now;

            await Task.Run(() =>
            {
                int wait = 0;
                while (CodingHelper.GetCache(_cacheUrlKey) == null)
                {
                    System.Threading.Thread.Sleep(5);

                    if (string.IsNullOrWhiteSpace(PBlock.PlayInfo.uid))
                    {
                        CodingHelper.SetCache(_cacheUrlKey, string.Empty);
                        LogHelper.WriteLog($"TryConnect已被取消.......轮巡已结束");
                        break;
                    }
                    // wait++ compares the old value, so the loop breaks on its 802nd pass, after
                    // at least 802 sleeps of 5 ms, about 4 s.
                    if (wait++ > 800)
                    {
                        break;
                    }
                }
                System.DateTime dtTaskWaitEnd = System.DateTime.Now;
                System.Console.WriteLine($"{UserDeviceCode}:CodingHelper.WaitForTrue耗时：{dtTaskWaitEnd.Subtract(dtTaskWaitBegin).TotalSeconds}秒");
                LogHelper.WriteLog($"{UserDeviceCode}CodingHelper.WaitForTrue耗时：{dtTaskWaitEnd.Subtract(dtTaskWaitBegin).TotalSeconds}秒", LogType.LogType_Debug);
            });
            // After a timeout nothing may have been written, so RtspUrl can be null here.
            RtspUrl = CodingHelper.PopCache(_cacheUrlKey) as string;
            return RtspUrl;
        }

        /// <summary>
        /// 视频源变化
        /// </summary>
        public bool GetLiveUrl(string userDeviceCode, ResolutionTypeEnum resolution)
        {
            try
            {
                // Holds the time of the latest request for each device code; the map is static, so
                // every instance shares it.
                if (!dtBegin.ContainsKey(userDeviceCode))
                {
                    dtBegin.Add(userDeviceCode, System.DateTime.Now);
                }
                else
                {
                    dtBegin[userDeviceCode] = System.DateTime.Now;
                }
                Dictionary<string, string> parms = new Dictionary<string, string>();
                parms.Add("deviceCode", userDeviceCode);
                parms.Add("mediaType", Convert.ToInt32(resolution).ToString());
                // The response is not read here; returning true only means the post was issued
                // without an exception.
                HttpMgr.SendPost(S_GetDeviceMediaUrl._ID, S_GetDeviceMediaUrl._URL, parms, LogType.LogType_Url, PBlock.Id.ToString(), userDeviceCode);
                LogHelper.WriteLog($"{userDeviceCode}请求：{S_GetDeviceMediaUrl._URL}地址", LogType.LogType_Debug);
                // Resolution changes only when the post did not throw.
                Resolution = resolution;
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("获取实时视频播放地址:" + ex.ToString(), panel: LogType.LogType_Err);
                return false;
            }
        }

        public static Dictionary<string, DateTime> dtBegin = new Dictionary<string, DateTime>();
    }
}
