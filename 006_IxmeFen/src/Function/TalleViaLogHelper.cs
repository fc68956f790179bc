/*
 * Collects client telemetry records and posts them to a reporting endpoint. Init reads the print
 * flag and MAC id, registers CallBackPeltaroZyPubPCMsg for upload replies, fills the shared
 * TalleViaCommon fields on a background task, and then sends one pc_message record describing the
 * machine. AddTalleViaLog turns an optional NetDataBase response and the caller's fields into a
 * TalleViaLogModel. On a thread-pool task, SendTalleViaLog adds the common fields, live CPU and
 * memory figures and the user id, serializes the record as a one-element JSON array, AES-encrypts
 * it and posts it through HttpMgr. Failures along the way are logged rather than thrown.
 */
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows.Forms;
using System;
using System.Configuration;
using DrareTra.Event;
using DrareTra.Net;
using DrareTra.UserInfors;
using IxmeFen.Models.DataModel;
using DrareTra.Helpers;
using IxmeFen.Net;
using IxmeFen.Models.DataModel.TalleVia;
using IxmeFen.RunData;

namespace IxmeFen.Function
{
    /// <summary>
    /// 云涛埋点
    /// </summary>
    public class TalleViaLogHelper
    {
        /// <summary>
        /// 是否打印日志
        /// </summary>
        static bool m_IsPrintTalleViaLog = false;

        /// <summary>
        /// 初始化
        /// </summary>
        public async static void Init()
        {
            try
            {
                // The flag is on only when the setting converts to 1. A missing setting converts
                // to 0. A non-numeric one throws, which leaves the flag false and also skips
                // setting appMacId.
                m_IsPrintTalleViaLog = Convert.ToInt32(ConfigurationManager.AppSettings["IsPrintTalleViaLog"]) == 1;
                TalleViaCommon.appMacId = ComputerSignHelper.MacId() ?? "";
            }
            catch
            {
                m_IsPrintTalleViaLog = false;
            }
            //云涛埋点
            EventMgr.AddListener(S_PeltaroZyPubPCMsg._ID, CallBackPeltaroZyPubPCMsg);

            // TalleViaCommon is filled on a background thread. Logs sent before this completes carry
            // whatever the static fields held then. The pc_message entry is sent only after they
            // are set.
            await Task.Run(() =>
            {
                TalleViaCommon.appId = DrareTra.Net.NetConfig.productId ?? "";
                TalleViaCommon.appType = "公众版PC端";
                TalleViaCommon.appVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString() ?? "";
                TalleViaCommon.appChannel = "其他";
                TalleViaCommon.appAddressIP = ComputerSignHelper.GetLocalIp() ?? "";
                // Formatted as width*height of the primary screen, for example 1920*1080.
                TalleViaCommon.appResolutionRatio = Screen.PrimaryScreen.Bounds.Width.ToString() + "*" + Screen.PrimaryScreen.Bounds.Height.ToString();
                TalleViaCommon.appScreenSize = ComputerSignHelper.GetScreenSize() ?? "";
                TalleViaCommon.appOSName = ComputerSignHelper.GetOSName() ?? "";
                TalleViaCommon.appOSVersion = ComputerSignHelper.GetOSVersion() ?? "";
                // This machine snapshot is logged at DEBUG and also sent as the et payload of the
                // pc_message record. Its available-memory figure is the helper's value divided by
                // 1024.
                string computerMessage = DrareTra.Helpers.JsonHelper.JsonSerializerByObj(new ComputerMessage
                {
                    PhysicalMemory = DrareTra.Helpers.ComputerSignHelper.GetTotalPhysicalMemory(),
                    OSName = ComputerSignHelper.GetOSName(),
                    CpuName = ComputerSignHelper.CPUName(),
                    GraphicsBoardsName = ComputerSignHelper.GraphicsBoardsName(),
                    AppVersion = ConfigurationManager.AppSettings["windowAppVersion"].ToString(),
                    AvailablePhysicalMemory = (float)(DrareTra.Helpers.ComputerSignHelper.GetMemoryAvailable() / 1024.0),
                }, false);
                LogHelper.WriteLog("系统信息:" + computerMessage, LogType.DEBUG);
                // No response object is passed, so rt, msg, timings and status take the defaults
                // of a new NetDataBase.
                AddTalleViaLog(null, "90000", "", "pc_message", "", computerMessage);
            });

        }

        /// <summary>
        /// 添加日志
        /// </summary>
        static public void AddTalleViaLog(object pArg, string fty, string url, string ctid = "", string deviceCode = "", object et = null)
        {
            try
            {
                // Any pArg that is not a NetDataBase, including null, is replaced by an empty one.
                NetDataBase netData = pArg as NetDataBase;
                if (netData == null)
                {
                    netData = new NetDataBase();
                }

                // pt is the creation time in local time to the millisecond. ri is a 32-character
                // GUID with its dashes removed, which also travels to the reply callback. Null
                // string arguments and a null et are stored as empty strings.
                TalleViaLogModel talleViaLogModel = new TalleViaLogModel()
                {
                    pt = System.DateTime.Now.ToString("yyyyMMdd-HHmmss.fff"),
                    dc = deviceCode ?? "",
                    fty = fty ?? "",
                    url = url ?? "",
                    ctid = ctid ?? "",
                    ri = Guid.NewGuid().ToString().Replace("-", ""),
                    rt = netData.code,
                    msg = netData.msg ?? "",
                    tt = netData.requestTime,
                    hs = netData.statusCode,
                    wt = netData.requestTimeOut,
                    td = netData.td,
                    tdi = netData.tdi,
                    et = et ?? "",
                };
                // Returns straight away, because the send itself runs on a background task.
                SendTalleViaLog(talleViaLogModel);
            }
            catch (Exception ex)
            {
                // Catches errors raised while building the model. SendTalleViaLog does its work
                // after returning, so its exceptions do not reach this block.
                DrareTra.Helpers.LogHelper.WriteLog("云涛埋点上报异常：" + ex.ToString(), LogType.ERROR);
            }

        }

        /// <summary>
        /// 发送日志
        /// </summary>
        static public async void SendTalleViaLog(TalleViaLogModel talleViaLogModel)
        {
            // Declared async void, so callers cannot await it or observe when it finishes.
            await Task.Run(() =>
            {
                lock (talleViaLogModel)
                {
                    if (talleViaLogModel == null)
                    {
                        return;
                    }
                    talleViaLogModel.appid = TalleViaCommon.appId;
                    talleViaLogModel.ct = TalleViaCommon.appType;
                    talleViaLogModel.vs = TalleViaCommon.appVersion;
                    talleViaLogModel.ch = TalleViaCommon.appChannel;
                    talleViaLogModel.ip = TalleViaCommon.appAddressIP;
                    talleViaLogModel.mac = TalleViaCommon.appMacId;
                    talleViaLogModel.scrrs = TalleViaCommon.appResolutionRatio;
                    talleViaLogModel.scrsz = TalleViaCommon.appScreenSize;
                    talleViaLogModel.osty = TalleViaCommon.appOSName;
                    talleViaLogModel.osvs = TalleViaCommon.appOSVersion;
                    // CPU and memory are sampled again for each record when the task runs. Process
                    // CPU usage is rounded to one decimal place.
                    talleViaLogModel.totalcu = ComputerSignHelper.GetCpuLoad();
                    talleViaLogModel.procu = Math.Round(ComputerSignHelper.GetUsingProcess(), 1);
                    talleViaLogModel.totalms = ComputerSignHelper.GetPhysicalMemory();
                    talleViaLogModel.proms = ComputerSignHelper.GetCurrentAppMemory();
                    talleViaLogModel.freems = ComputerSignHelper.GetMemoryAvailable();
                    // ut is the upload time, set at send time, while pt was set when the record
                    // was created.
                    talleViaLogModel.ut = System.DateTime.Now.ToString("yyyyMMdd-HHmmss.fff");
                    // Uses LoginUserModel.phone, or RunDataMgr.login's mobileName when phone is
                    // null or whitespace, and an empty string when neither is available.
                    talleViaLogModel.uid = (string.IsNullOrWhiteSpace(LoginUserModel.phone) ? RunDataMgr.login?.mobileName : LoginUserModel.phone) ?? "";
                    //请求参数
                    string zDataStr = DrareTra.Helpers.JsonHelper.JsonSerializerByObj(talleViaLogModel, false);
                    // The endpoint always receives a JSON array, even for a single record, in the
                    // form [{...}].
                    zDataStr = "[" + zDataStr + "]";
                    // Encrypted with the literal key and IV passed here, not ConnectSDKHelper's
                    // app secret. The object array sent with the post holds the plaintext JSON and
                    // the record id, which the reply callback logs as indexes 1 and 2.
                    string aesEncryptStr = DrareTra.Helpers.AESHelper.AESEncrypt(zDataStr, "AES_KEY_16_CHARS", "AES_IV__16_CHARS");

                    //请求包 
                    HttpMgr.SendPostNormal(S_PeltaroZyPubPCMsg._ID, S_PeltaroZyPubPCMsg._URL, aesEncryptStr, new object[] { zDataStr, talleViaLogModel.ri });

                    // The plaintext is written to the log only when IsPrintTalleViaLog is 1.
                    if (m_IsPrintTalleViaLog)
                        LogHelper.WriteLog(string.Format("发出上传云涛日志请求:{0}", zDataStr), LogType.DEBUG);
                }
            });
        }

        /// <summary>
        /// 云涛日志上报结果回调
        /// </summary>
        static void CallBackPeltaroZyPubPCMsg(object pArg)
        {
            // A null reply is logged as a warning and otherwise ignored.
            if (pArg == null)
            {
                LogHelper.WriteLog("接口名称：" + S_PeltaroZyPubPCMsg._ID + "  返回参数：NULL", LogType.WARN);
                return;
            }

            // Expects an object array whose first element is the parsed S_PeltaroZyPubPCMsg
            // response.
            object[] objArray = pArg as object[];
            S_PeltaroZyPubPCMsg zData = objArray[0] as S_PeltaroZyPubPCMsg;

            // The placeholders are out of order: {2} is the serialized response and {3} is
            // objArray[2], the record id.
            if (m_IsPrintTalleViaLog)
                LogHelper.WriteLog(string.Format("收到云涛请求结果:错误码:{0},错误信息:{1}, 唯一码:{3}, 返回参数:{2}", zData.code, zData.msg, DrareTra.Helpers.JsonHelper.JsonSerializerByObj(zData, false), objArray[2].ToString()), LogType.KTDEBUG);

            //错误提示报错接口
            if (zData.code != 0)
            {
                // A non-zero code is logged together with the request plaintext whether or not the
                // print flag is set.
                LogHelper.WriteLog("接口名称：" + S_PeltaroZyPubPCMsg._ID + "  请求参数：" + objArray[1].ToString() + "  返回参数：" + JsonHelper.JsonSerializerByObj(zData, false), LogType.KTDEBUG);
            }
        }
        #region
        /// <summary>
        /// Serialized once in Init and sent as pc_message. Memory values are floats.
        /// </summary>
        [Serializable]
        [DataContract]
        public class ComputerMessage
        {
            /// <summary>
            /// 应用版本
            /// </summary>
            [DataMember]
            public string AppVersion { get; set; }
            /// <summary>
            /// 总物理内存
            /// </summary>
            [DataMember]
            public float PhysicalMemory { get; set; }
            /// <summary>
            /// 可用物理内存
            /// </summary>
            [DataMember]
            public float AvailablePhysicalMemory { get; set; }
            /// <summary>
            /// 操作系统型号
            /// </summary>
            [DataMember]
            public string OSName { get; set; }
            /// <summary>
            /// CPU型号
            /// </summary>           
            [DataMember]
            public string CpuName { get; set; }
            /// <summary>
            /// 显卡型号
            /// </summary>           
            [DataMember]
            public string GraphicsBoardsName { get; set; }
        }
        #endregion
    }
    /// <summary>
    /// Process-wide values shared by every record. Init sets appMacId directly and fills the rest
    /// on a background task, and SendTalleViaLog copies them into each record when it sends.
    /// </summary>
    public class TalleViaCommon
    {
        public static string appId;
        public static string appType;
        public static string appVersion;
        public static string appChannel;
        public static string appAddressIP;
        public static string appMacId;
        public static string appResolutionRatio;
        public static string appScreenSize;
        public static string appOSName;
        public static string appOSVersion;
    }
}
