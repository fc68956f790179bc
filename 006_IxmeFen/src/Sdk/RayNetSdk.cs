/*
 * Declares the entry points of the native RayNetSdk.dll for managed code. These cover library init
 * and de-init, and opening a camera by address, by DDNS or by the Distribute call to get an int
 * device handle. That handle then drives audio, talk-back, PTZ, WiFi, recording search, download,
 * playback, password change, real play and local recording. Every import is StdCall and sends
 * strings as ANSI LPStr. The two imports that return text use ConstCharPtrMarshaler, which copies
 * the text without freeing it. Two nested structs give the byte layout of search-result and WiFi
 * records.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows;

namespace IxmeFen.Sdk
{
    /// <summary>
    /// Has no fields or instances. The open imports return the device handle through ref int, and
    /// that value is what every other import takes as lDeviceHandle.
    /// </summary>
    public class RayNetSdk
    {
        #region "定义回调函数"

        /// <summary>
        /// Plain int constants. The open imports take their display or mode argument as a bare int,
        /// so nothing at compile time limits callers to these two values.
        /// </summary>
        public const int COM_AVD_DEV_CONN_VIEW = 0;								// 0：显示视频图像
        public const int COM_AVD_DEV_CONN_NOVIEW = 1;							// 1：不显示视频图像

        #endregion
        #region "dll函数声明"

        #region "初始化及反初始化"


        /// <summary>
        /// Takes no arguments and returns an int status whose codes are not defined in this class.
        /// </summary>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Init", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Init();

        /// <summary>
        /// Counterpart of COM_AVD_DEV_Init: it also takes no handle and returns an int status.
        /// </summary>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_DeInit", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_DeInit();

        //打开视频
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_OpenCamera", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCamera(ref int plDeviceHandle, [In()][MarshalAs(UnmanagedType.LPStr)] string psSturnIp, int iSturnPort, 
            [In()][MarshalAs(UnmanagedType.LPStr)] string psTurnIp, int iTurnPort, [In()][MarshalAs(UnmanagedType.LPStr)] string psRelayIp, 
            int iRelayPort, [In()][MarshalAs(UnmanagedType.LPStr)] string psUsername, [In()][MarshalAs(UnmanagedType.LPStr)] string psPassword, 
            [In()][MarshalAs(UnmanagedType.LPStr)] string psDeviceIp, int iDevicePort, int iMode, 
            uint u32_connectype, uint u32ChannelID);

        //使用DDNS打开视频
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_OpenCameraByDDNS", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDDNS(ref int plDeviceHandle, [In()][MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer, 
            [In()][MarshalAs(UnmanagedType.LPStr)] string pzDDNSName, int iDisplayMode, uint u32ChannelID);

        //使用DDNS打开视频V2
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_OpenCameraByDDNSV2", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDDNSV2(ref int plDeviceHandle, [In()][MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer,
            [In()][MarshalAs(UnmanagedType.LPStr)] string pzDDNSName, [In()][MarshalAs(UnmanagedType.LPStr)] string pzUserName, [In()][MarshalAs(UnmanagedType.LPStr)] string pzPassword, 
            int iDisplayMode, uint u32ChannelID);

        //使用基站打开视频
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_OpenCameraByDistribute", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_OpenCameraByDistribute(ref int plDeviceHandle, [In()][MarshalAs(UnmanagedType.LPStr)] string pzDDNSServer, [In()][MarshalAs(UnmanagedType.LPStr)] string pzDDNSName, 
            [In()][MarshalAs(UnmanagedType.LPStr)] string pzUserName, [In()][MarshalAs(UnmanagedType.LPStr)] string pzPassword, int iCameraID, int iMode);

        //关闭视频，调用该方法时会同时关闭音频
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_CloseCamera", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_CloseCamera(int lDeviceHandle);

        #endregion
        #region "音频"

        //打开音频
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_StartListen", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StartListen(int lDeviceHandle);

        //关闭音频
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_StopListen", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StopListen(int lDeviceHandle);

        //开对讲
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_StartVoice", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StartVoice(int lDeviceHandle);

        //关对讲
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_StopVoice", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_StopVoice(int lDeviceHandle);

        #endregion
        #region "控制命令"

        //控制
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_PTZ_Ctrl_Standard", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_PTZ_Ctrl_Standard(int lDeviceHandle, uint u32Command, uint u32Speed);

        //预置位
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_PTZ_Ctrl_Preset", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_PTZ_Ctrl_Preset(int lDeviceHandle, int index, int bsetorgo);

        //变倍
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_PTZ_Ctrl_Zoom", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_PTZ_Ctrl_Zoom(int lDeviceHandle, int zoomFlag);

        //获取一幅数据
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_GetVideoData", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_GetVideoData(int lDeviceHandle, IntPtr pContent);

        //获取音频数据
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_GetAudioData", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_GetAudioData(int lDeviceHandle, int iSize, IntPtr pContent);

        //对讲
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_SendVoiceData", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_SendVoiceData(int lDeviceHandle, IntPtr psBuf, uint u32BufLen);

        //声光报警
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_EventNotify", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_EventNotify(int lDeviceHandle);

        //设置wifi
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_SetWifi", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_SetWifi(int lDeviceHandle, [In()][MarshalAs(UnmanagedType.LPStr)] string ssid, [In()][MarshalAs(UnmanagedType.LPStr)] string key, int enbale, int mode, int authtype, int enctype);

        //图像翻转
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_SetImgFlip", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_SetImgFlip(int lDeviceHandle, int iImgFlip);

        #endregion

        #region "录像控制API"
        //设置录像
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_SetRecordState", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_SetRecordState(int lDeviceHandle, int iState);

        //录像状态查询
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_RecordStatus_Query", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_RecordStatus_Query(int lDeviceHandle);

        //获取录像状态信息
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Get_RecordStatus", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr COM_AVD_DEV_Get_RecordStatus(int lDeviceHandle);

        #endregion
        #region "搜索Wifi"


        //搜索wifi
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_GetWifis", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_GetWifis(int lDeviceHandle);

        //获取wifi数据
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_GetWifiData", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ConstCharPtrMarshaler))]
        public static extern string COM_AVD_DEV_GetWifiData(int lDeviceHandle, ref int iCount);

        //搜索视频文件
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Search", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Search(int lDeviceHandle, ushort usVideoType, [In()][MarshalAs(UnmanagedType.LPStr)] string psStartTime
            , [In()][MarshalAs(UnmanagedType.LPStr)] string psEndTime, ushort usOffset, ushort usCount);

        //获取搜索到的视频文件信息
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Get_Search_Data", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(ConstCharPtrMarshaler))]
        public static extern string COM_AVD_DEV_Get_Search_Data(int lDeviceHandle, ref int iCount);

        /// <summary>
        /// Unlike COM_AVD_DEV_Get_Search_Data, which hands back library-owned text and a count
        /// through ref, this variant takes a caller-supplied pointer and its size. pzBuffer must
        /// point to at least iSize bytes of unmanaged memory, for example from
        /// Marshal.AllocHGlobal, and the caller keeps ownership and frees it. The int result is
        /// returned raw.
        /// </summary>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Get_Search_DataV2", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Get_Search_DataV2(int lDeviceHandle, IntPtr pzBuffer, int iSize);

        //开启下载,返回下载句柄
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Start_Download", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Download(int lDeviceHandle, [In()][MarshalAs(UnmanagedType.LPStr)] string pszPath, uint unOffset, ref uint pulDownloadHandle);

        //停止下载
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Stop_Download", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Stop_Download(int lDeviceHandle, uint ulDownloadHandle);

        //获取下载数据
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Get_Download_Data", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Get_Download_Data(int lDeviceHandle, uint ulDownloadHandle, IntPtr buf);

        //开始回放录像文件
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Start_Play_Record", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Play_Record(int lDeviceHandle, [In()][MarshalAs(UnmanagedType.LPStr)] string pszPath);

        //录像文件拖动
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Seek_Play_Record", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Seek_Play_Record(int lDeviceHandle, uint unPercent);

        //停止回放录像文件
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Stop_Play_Record", CallingConvention = CallingConvention.StdCall)]
        public static extern uint COM_AVD_DEV_Stop_Play_Record(int lDeviceHandle);

        //获取录像时长
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Get_Record_Len", CallingConvention = CallingConvention.StdCall)]
        public static extern uint COM_AVD_DEV_Get_Record_Len(int lDeviceHandle);

        //获取时间戳
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Get_Timestamp", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Get_Timestamp(int lDeviceHandle);

        #endregion

        #region "修改密码"

        /// <summary>
        /// Only the new password is passed, with no old one. LPStr marshaling converts it with the
        /// system ANSI code page, so characters outside that code page do not reach the library
        /// unchanged.
        /// </summary>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Modify_Password", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Modify_Password(int lDeviceHandle, [In()][MarshalAs(UnmanagedType.LPStr)] string pzPassword);

        /// <summary>
        /// Takes only the device handle and returns an int, so no password or request data passes
        /// through this call.
        /// </summary>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Get_ModifyPwd_Result", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Get_ModifyPwd_Result(int lDeviceHandle);

        #endregion

        #region "新增获取设备在线列表"

        /// <summary>
        /// Takes no device handle, so the list comes from the library as a whole rather than from
        /// one device. The text stays the library's: read it with Marshal.PtrToStringAnsi and
        /// free nothing.
        /// </summary>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Get_DevList", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr COM_AVD_DEV_Get_DevList();

        #endregion
        #region "新增"
        /// <summary>
        /// 开始实时播放多路设备
        /// </summary>
        /// <param name="lDeviceHandle">设备句柄</param>
        /// <param name="uiChannelNo">通道号,可选0、1、2、3... 限1-100之间,</param>
        /// <returns></returns>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Start_Real_Play", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_Real_Play(int lDeviceHandle, uint uiChannelNo);

        /// <summary>
        /// Takes only the device handle and no channel number, unlike COM_AVD_DEV_Start_Real_Play,
        /// which takes both.
        /// </summary>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Stop_Real_Play", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Stop_Real_Play(int lDeviceHandle);

        /// <summary>
        /// 查询摄像头当前状态
        /// </summary>
        /// <param name="lDeviceHandle">设备句柄</param>
        /// <returns></returns>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Query_Camera_Status", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Query_Camera_Status(int lDeviceHandle);

        /// <summary>
        /// 查询回放状态信息
        /// </summary>
        /// <param name="lDeviceHandle">设备句柄</param>
        /// <returns></returns>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Query_RecordPlay_Status", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Query_RecordPlay_Status(int lDeviceHandle);

        /// <summary>
        /// 设置声光报警开关状态
        /// </summary>
        /// <param name="lDeviceHandle">设备句柄</param>
        /// <param name="iStatus">具体声光报警开关</param>
        /// <returns></returns>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Set_Alarm_Status", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Set_Alarm_Status(int lDeviceHandle, int iStatus);
        #endregion
        #region "SDK2.2.0"
        /// <summary>
        /// 开始本地录像
        /// </summary>
        /// <param name="lDeviceHandle"></param>
        /// <param name="pzSavePath">视频保存路径</param>
        /// <returns></returns>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Start_RS_Record", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Start_RS_Record(int lDeviceHandle, [In()][MarshalAs(UnmanagedType.LPStr)] string pzSavePath, int iScreenIndex);

        /// <summary>
        /// 停止本地录像
        /// </summary>
        /// <param name="lDeviceHandle"></param>
        /// <returns></returns>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Stop_RS_Record", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Stop_RS_Record(int lDeviceHandle);

        /// <summary>
        /// 设置画面显示的OSD
        /// </summary>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Set_CameraOSD", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Set_CameraOSD(int lDeviceHandle, [In()][MarshalAs(UnmanagedType.LPStr)] string pzOSDContent);

        /// <summary>
        /// 设置报警通知邮箱
        /// </summary>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Set_AlarmNoticeEmail", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Set_AlarmNoticeEmail(int lDeviceHandle, [In()][MarshalAs(UnmanagedType.LPStr)] string pzEmail);

        /// <summary>
        /// 设置移动侦测灵敏度
        /// </summary>
        [DllImport("RayNetSdk.dll", EntryPoint = "COM_AVD_DEV_Set_Alarm_Sensitivity", CallingConvention = CallingConvention.StdCall)]
        public static extern int COM_AVD_DEV_Set_Alarm_Sensitivity(int lDeviceHandle, int iIndex, int iSensitivity);
        #endregion





        #endregion



        /// <summary>
        /// Mirror of a native record with the default sequential layout and Ansi char set: 128
        /// inline bytes, then 16 inline bytes, then a 32-bit unsigned value, 148 bytes in all by
        /// Marshal.SizeOf. No import here takes or returns it directly, so entries are read from
        /// unmanaged memory with Marshal.PtrToStructure.
        /// </summary>
        public struct COMSearchVideoInfo
        {
            /// <summary>
            /// ByValTStr with SizeConst 128 is an inline null-terminated char array, 128 bytes
            /// under Ansi. When it is marshaled to native, a longer string is cut to 127 characters
            /// so the terminator fits.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szPath;

            /// <summary>
            /// 16 inline bytes, so at most 15 characters plus the terminator. The text's format is
            /// set by the library, not here.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string szTime;
            /// <summary>
            /// Starts at byte offset 144 (128 + 16), which is already 4-byte aligned, so no padding
            /// is added.
            /// </summary>
            public uint unSize;


        }

        /// <summary>
        /// Marshaled size is 32 + 4 × 4 = 48 bytes: a 32-byte inline SSID, then four uints at
        /// offsets 32, 36, 40 and 44. No import here takes or returns it directly.
        /// </summary>
        public struct WifiInfo
        {
            /// <summary>
            /// Holds up to 32 ANSI bytes inline. When marshaled from managed to native, a string is
            /// cut to 31 characters so the terminator fits.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string sSsID;
            /// <summary>
            /// A raw uint; no scale or range is fixed by the declarations here.
            /// </summary>
            public uint u32Quality;
            /// <summary>
            /// COM_AVD_DEV_SetWifi takes its authtype and enctype arguments as int, so passing
            /// these uint values there needs an explicit cast.
            /// </summary>
            public uint u32Auth;
            public uint u32Enc;
            /// <summary>
            /// Likewise a uint, while SetWifi's mode parameter is int, so it needs a cast if passed
            /// there.
            /// </summary>
            public uint u32Mode;
        }

    }

    /// <summary>
    /// SDK 返回的 const char*：按 ANSI 读成字符串；内存归 SDK 所有，不释放
    /// </summary>
    public class ConstCharPtrMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// One shared instance with no state, so the same object can serve every call.
        /// </summary>
        private static readonly ConstCharPtrMarshaler instance = new ConstCharPtrMarshaler();

        /// <summary>
        /// The interop runtime finds a custom marshaler through this static GetInstance(string)
        /// method. No MarshalCookie is set on the imports, and the cookie is ignored either way.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie) => instance;

        /// <summary>
        /// Copies the native text up to its first null into a new managed string using the ANSI
        /// code page. A null pointer gives null.
        /// </summary>
        public object MarshalNativeToManaged(IntPtr pNativeData) => Marshal.PtrToStringAnsi(pNativeData);

        /// <summary>
        /// Throws NotSupportedException because the imports use this marshaler only on return
        /// values. Putting it on a string parameter would fail when the call is made.
        /// </summary>
        public IntPtr MarshalManagedToNative(object managedObj) => throw new NotSupportedException();

        /// <summary>
        /// Empty, so the pointer returned by the import is never freed. A plain string return type
        /// would make the runtime free the native buffer with CoTaskMemFree.
        /// </summary>
        public void CleanUpNativeData(IntPtr pNativeData) { }

        /// <summary>
        /// Nothing to release, since the managed string is an ordinary garbage-collected object.
        /// </summary>
        public void CleanUpManagedData(object managedObj) { }

        /// <summary>
        /// Reports the size of a pointer, 4 bytes in a 32-bit process and 8 in a 64-bit one,
        /// because the native side is a single char pointer.
        /// </summary>
        public int GetNativeDataSize() => IntPtr.Size;
    }
}
