/*
 * Wraps a libvlc instance, media player and current media behind native handles, and turns
 * libvlc's log lines and player events into log entries, timing measurements and calls on
 * VLCActions. A caller first runs a createPlayer overload to build the instance and player and
 * attach EventCallback to the player's events. It then calls playUrl or playLocalVideo to load a
 * media, attach the media events and start playback, and finally release or Close to free the
 * handles. Most public controls act only while isOpen, set by the last play call, is true. Each
 * native callback receives an ANSI string built from eventPara; LogCallback and EventCallback
 * split it on '|' to recover the id and DeviceCode, and the id selects the player in the static
 * _vlcPlayerDict, while reconnect detection keeps its counters in static fields shared by every
 * player.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using DrareTra.Enums;
using DrareTra.Helpers;

namespace TELNERIO.VLC
{
    /// <summary>
    /// vlc播放器 1.0.0.0 仅用于云回看
    /// </summary>
    [Obsolete("仅用于云回看")]
    public class VLCPlayerV1 : IDisposable
    {
        /// <summary>
        /// Maps the id given to createPlayer(handle, arg, id) to its player, and a later
        /// registration with the same id replaces the earlier one. EventCallback looks players up
        /// here by the id it parses from the callback string, and gets null for an id nobody
        /// registered.
        /// </summary>
        public static Dictionary<int, VLCPlayerV1> _vlcPlayerDict = new Dictionary<int, VLCPlayerV1>();

        /// <summary>
        /// Handle returned by libvlc_new through Create_Media_Instance. It is zero until created
        /// and again after release() or Close(); the play helpers, the log setup and
        /// Set_Render_Window all check it for zero first.
        /// </summary>
        private IntPtr lit = IntPtr.Zero;

        /// <summary>
        /// Media player handle from Create_MediaPlayer; most public controls pass it straight to
        /// libvlc once isOpen is true.
        /// </summary>
        private IntPtr lmpt = IntPtr.Zero;

        /// <summary>
        /// Media handle stored by NetWork_Media_Play or Local_Media_Play. The pointer is kept after
        /// libvlc_media_release there, and getVideoDuration, mediaGetState and mediaAddOption pass
        /// it on to libvlc.
        /// </summary>
        private IntPtr lmt = IntPtr.Zero;

        /// <summary>
        /// Delegates handed to native code are held in static fields so they stay reachable, and
        /// are not collected, while libvlc may still call them.
        /// </summary>
        internal static unsafe InternalLogCallback LogCallbackHandle = LogCallback;

        internal static InternalEventCallback EventCallbackHandle = EventCallback;

        /// <summary>
        /// Set from the result of the last playUrl or playLocalVideo and cleared by release() and
        /// Close(); most public controls return a failure value while it is false.
        /// </summary>
        private bool isOpen = false;

        /// <summary>
        /// Length in chars of the stack buffer LogCallback formats into, which with two-byte chars
        /// is 20480 bytes.
        /// </summary>
        private const int BUFFER_SIZE = 1024 * 10;


        /// <summary>
        /// Counts consecutive MediaPlayerVout events that report zero outputs. It is changed only
        /// through Interlocked and, being static, is shared by all players.
        /// </summary>
        static int countVoutIsZero = 0;//判断第一帧画面开始的次数，次数如果不为0，说明画面开始了,
        /// <summary>
        /// Set once a reconnect has been signalled, so the vout check and the 'can't get output
        /// picture' check fire at most once; NetWork_Media_Play clears it before each play.
        /// </summary>
        static bool isOpenReconnectDialog = false;
        /// <summary>
        /// Becomes true on the first Vout event with a nonzero count; afterwards EventCallback
        /// ignores Vout events until NetWork_Media_Play clears it again.
        /// </summary>
        static bool isVoutSucess = false;//画面正常输出


        /// <summary>
        /// Id of this player. It is -2 until createPlayer(handle, arg, id) sets it, and
        /// OnPlayerTimeStats handles only timing notices whose frame equals it.
        /// </summary>
        private int squareNumber = -2;
        /// <summary>
        /// Static, so the arguments from the most recent createPlayer call on any player are the
        /// ones playUrl uses when it has to create an instance.
        /// </summary>
        private static string[] arguments;
        private string deviceCode;

        private DateTime initTime;
        /// <summary>
        /// Source of the string passed to libvlc as callback data. Its id and DeviceCode are set
        /// before each ToString so the callbacks can tell which player and stream a message belongs
        /// to.
        /// </summary>
        private libvlc_event_para eventPara;

        /// <summary>
        /// Stage timestamps for OnPlayerTimeStats. Each is DateTime.MinValue until its stage is
        /// seen, so a span measured from an unseen stage comes out near two thousand years.
        /// </summary>
        private DateTime logstartTime;
        private DateTime rtspStartTime;
        private DateTime rtspEndTime;
        private DateTime firstFrameTime;


        public string DeviceCode { get { return deviceCode; } set { deviceCode = value; } }


        public event Action<PlayerStateTypeEnum> PlayerStateChanged;

        public event Action<object, object> CallBackTrigger;




        /// <summary>
        /// 通过构造函数可以判断多个视频框的操作问题
        /// </summary>
        public VLCPlayerV1()
        {
        }

        #region 以实现IDisposable接口
        /// <summary>
        /// Guards Dispose(bool) so its body runs once. The native handles are not touched there;
        /// only release() and Close() free them.
        /// </summary>
        private bool m_disposed;
        /// <summary>
        /// 公开的实现Dispose方法
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) runs first, then GC.SuppressFinalize keeps the finalizer from calling
            // Dispose(false) a second time.
            Dispose(true);
            GC.SuppressFinalize(this);

            LogHelper.WriteLog("Dispose", LogType.Error);
        }
        /// <summary>
        /// 受保护的实现Dispose方法
        /// </summary>
        /// <param name="disposing">true:释放所有资源；false:释放非托管资源</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                }
                m_disposed = true;
            }
        }
        ~VLCPlayerV1()
        {
            // Reached only when Dispose was never called; false means only unmanaged cleanup would
            // be done.
            Dispose(false);
        }
        #endregion

        #region 创建脚本
        /// <summary>
        /// Builds or reuses the instance, replaces the player with a new one drawing into handle,
        /// registers this object under id and attaches EventCallback to every listed player event.
        /// The log callback gets a string carrying id as both id and DeviceCode, and playUrl later
        /// swaps it for one carrying the url. A second call releases the old player but keeps lit,
        /// so the instance and its arguments stay as first created.
        /// </summary>
        public void createPlayer(IntPtr handle, string[] arg, int id)
        {
            // Assigned with = rather than +=; release() detaches it again with -=.
            VLCActions.PlayerTimeHandler = OnPlayerTimeStats;
            arguments = arg;
            //设置播放器和树形结点信息的对应表
            squareNumber = id;
            // Either branch leaves this object as the one stored for id, replacing any earlier
            // player with that id.
            if (_vlcPlayerDict.ContainsKey(id))
            {
                _vlcPlayerDict[id] = this;
            }
            else
            {
                _vlcPlayerDict.Add(id, this);
            }

            //创建媒体实例
            if (lit == IntPtr.Zero)
            {
                // A nonzero lit from an earlier call is reused, so the new arg only reaches libvlc
                // when no instance exists yet.
                lit = Create_Media_Instance(arg);
            }
            eventPara.id = id;
            eventPara.DeviceCode = id.ToString();
            // Allocated with StringToHGlobalAnsi and never freed here, so the pointer stays valid
            // for as long as libvlc may pass it back. The same block serves the log callback and
            // every player event below.
            IntPtr data4Log = Marshal.StringToHGlobalAnsi(eventPara.ToString());
            // The log is set only when an instance exists; a zero lit also makes
            // Create_MediaPlayer return zero, which ends the method at the check below.
            if (lit != IntPtr.Zero)
                SafeNativeMethodsV1.libvlc_log_set(lit, LogCallbackHandle, data4Log);

            //创建媒体播放器
            // The player of an earlier call is released, not left running beside the new one.
            Release_MediaPlayer(lmpt);
            lmpt = Create_MediaPlayer(lit, handle);

            // With no instance or no player no events are attached; a log callback set on an
            // existing instance stays installed.
            if ((lit == IntPtr.Zero) || (lmpt == IntPtr.Zero))
                return;

            // The player's event manager is fetched once and shared by all the attach calls that
            // follow.
            IntPtr p2eventPlayer = SafeNativeMethodsV1.libvlc_media_player_event_manager(lmpt);

            // Every event uses the same static delegate and data pointer; EventCallback tells them
            // apart by evt.type and by the id inside the string.
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerMediaChanged, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerNothingSpecial, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerOpening, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerBuffering, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerPlaying, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerPaused, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerStopped, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerForward, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerBackward, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerEndReached, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerEncounteredError, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerTimeChanged, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerPositionChanged, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerSeekableChanged, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerPausableChanged, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerTitleChanged, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerSnapshotTaken, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerLengthChanged, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerVout, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerScrambledChanged, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerESAdded, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerESDeleted, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerESSelected, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerCorked, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerUncorked, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerMuted, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerUnmuted, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerAudioVolume, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerAudioDevice, EventCallbackHandle, data4Log);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerChapterChanged, EventCallbackHandle, data4Log);

        }


        /// <summary>
        /// Receives stage notices that LogCallback raises through VLCActions.PlayerTime, and logs
        /// the spans between stages. Each stage time is DateTime.Now when the notice is handled,
        /// not the time argument. Example: rtspStartTime at t = 2.2 s and rtspEndTime at t = 2.7 s
        /// give a logged 0.5 seconds from sendOptionsCommand to sendPlayCommand.
        /// </summary>
        private void OnPlayerTimeStats(int frame, VLCActions.PlayerTimeTypeEnum type, DateTime time, string deviceCodestr)
        {
            // Timing notices from every player arrive here; only those whose frame id matches this
            // player's squareNumber are used.
            if (frame == squareNumber)
            {
                switch (type)
                {

                    case VLCActions.PlayerTimeTypeEnum.rtspStartTime:
                        rtspStartTime = System.DateTime.Now;
                        break;
                    case VLCActions.PlayerTimeTypeEnum.rtspEndTime:
                        rtspEndTime = System.DateTime.Now;
                        // Span from sendOptionsCommand to sendPlayCommand, both taken from libvlc
                        // log lines.
                        TimeSpan totalTimeRtsp = rtspEndTime.Subtract(this.rtspStartTime);
                        LogHelper.WriteLog("[" + deviceCodestr + "]:" + "sendOptionsCommand to sendPlayCommand:" + totalTimeRtsp.TotalSeconds.ToString(), LogType.Error);



                        break;
                    case VLCActions.PlayerTimeTypeEnum.firstFrameTime:
                        firstFrameTime = System.DateTime.Now;
                        TimeSpan totalTimeFirstRtspEnd = firstFrameTime.Subtract(rtspEndTime);
                        TimeSpan totalTimeFirstRtspstart = firstFrameTime.Subtract(rtspStartTime);
                        TimeSpan totalTimeFirstlog = firstFrameTime.Subtract(logstartTime);
                        LogHelper.WriteLog("[" + deviceCodestr + "]:" + "sendPlayCommand to first i frame:" + totalTimeFirstRtspEnd.TotalSeconds.ToString()+",sendOptionsCommand to first i frame: "+ totalTimeFirstRtspstart.TotalSeconds.ToString()+",init to first i frame:"+ totalTimeFirstlog.TotalSeconds.ToString(), LogType.Error);
                        break;
                    case VLCActions.PlayerTimeTypeEnum.vpsFrameTime:
                        // VPS, PPS and SPS arrivals are only logged, not stored, so each of them
                        // measures from firstFrameTime, rtspEndTime and logstartTime rather than
                        // from one another.
                        DateTime vpsFrameTime = System.DateTime.Now;
                        TimeSpan totalTimeVPSfirstFrame = vpsFrameTime.Subtract(firstFrameTime);
                        TimeSpan totalTimeVPSRtsp = vpsFrameTime.Subtract(rtspEndTime);
                        TimeSpan totalTimeVPSlog= vpsFrameTime.Subtract(logstartTime);
                        LogHelper.WriteLog("[" + deviceCodestr + "]:" + "first i frame to VPS arrive:" + totalTimeVPSfirstFrame.TotalSeconds.ToString() + ",sendOptionsCommand to VPS arrive: " + totalTimeVPSRtsp.TotalSeconds.ToString() + ",init to VPS arrive:" + totalTimeVPSlog.TotalSeconds.ToString(), LogType.Error);
                        break;
                    case VLCActions.PlayerTimeTypeEnum.ppsFrameTime:
                        DateTime ppsFrameTime = System.DateTime.Now;
                        TimeSpan totalTimePPSfirstFrame = ppsFrameTime.Subtract(firstFrameTime);
                        TimeSpan totalTimePPSRtsp = ppsFrameTime.Subtract(rtspEndTime);
                        TimeSpan totalTimePPSlog = ppsFrameTime.Subtract(logstartTime);
                        LogHelper.WriteLog("[" + deviceCodestr + "]:" + "first i frame to PPS arrive:" + totalTimePPSfirstFrame.TotalSeconds.ToString() + ",sendOptionsCommand to PPS arrive: " + totalTimePPSRtsp.TotalSeconds.ToString() + ",init to PPS arrive:" + totalTimePPSlog.TotalSeconds.ToString(), LogType.Error);
                        break;
                    case VLCActions.PlayerTimeTypeEnum.spsFrameTime:
                        DateTime spsFrameTime= System.DateTime.Now;
                        TimeSpan totalTimeSPSfirstFrame = spsFrameTime.Subtract(firstFrameTime);
                        TimeSpan totalTimeSPSRtsp = spsFrameTime.Subtract(rtspEndTime);
                        TimeSpan totalTimeSPSlog = spsFrameTime.Subtract(logstartTime);
                        LogHelper.WriteLog("[" + deviceCodestr + "]:" + "first i frame to SPS arrive:" + totalTimeSPSfirstFrame.TotalSeconds.ToString() + ",sendOptionsCommand to SPS arrive: " + totalTimeSPSRtsp.TotalSeconds.ToString() + ",init to SPS arrive:" + totalTimeSPSlog.TotalSeconds.ToString(), LogType.Error);

                        break;
                    case VLCActions.PlayerTimeTypeEnum.logstartTime:
                        // Set when LogCallback sees the libvlc startup banner; every 'init to'
                        // span is measured from here.
                        logstartTime = System.DateTime.Now;
                        break;
                    case VLCActions.PlayerTimeTypeEnum.VoutTime:
                        DateTime vouttime= System.DateTime.Now;
                        // Logged as a TimeSpan in its default hh:mm:ss format rather than as
                        // seconds like the other stages.
                        TimeSpan totalTimeVout=vouttime.Subtract(logstartTime);
                        LogHelper.WriteLog("[" + deviceCodestr + "]--------打开播放器到画面输出的耗时::" + totalTimeVout, LogType.Error);
                        
                        break;
                } 
            }
        }

        /// <summary>
        /// 创建本地播放器
        /// </summary>
        /// <param name="arg">vlc播放器所需参数</param>
        /// <param name="id">序号</param>
        public void createPlayer(string[] arg, int id)
        {
            // Windowless variant. It always creates a new instance and player, sets no log
            // callback and registers nothing in _vlcPlayerDict, so EventCallback finds a player
            // for this id only if another object registered it.
            arguments = arg;
            //创建媒体实例
            lit = Create_Media_Instance(arg);
            //创建媒体播放器
            lmpt = Create_MediaPlayer(lit);

            // If either handle is missing no events are attached and the method just returns;
            // callers learn of it later when play calls return false.
            if ((lit == IntPtr.Zero) || (lmpt == IntPtr.Zero))
                return;

            eventPara.id = id;
            // Only id is set on eventPara here, and DeviceCode keeps whatever value it had; the
            // callbacks read both out of this string.
            IntPtr data = Marshal.StringToHGlobalAnsi(eventPara.ToString());
            IntPtr p2eventPlayer = SafeNativeMethodsV1.libvlc_media_player_event_manager(lmpt);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerMediaChanged, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerNothingSpecial, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerOpening, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerBuffering, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerPlaying, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerPaused, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerStopped, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerForward, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerBackward, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerEndReached, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerEncounteredError, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerTimeChanged, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerPositionChanged, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerSeekableChanged, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerPausableChanged, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerTitleChanged, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerSnapshotTaken, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerLengthChanged, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerVout, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerScrambledChanged, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerESAdded, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerESDeleted, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerESSelected, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerCorked, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerUncorked, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerMuted, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerUnmuted, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerAudioVolume, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerAudioDevice, EventCallbackHandle, data);
            SafeNativeMethodsV1.libvlc_event_attach(p2eventPlayer, EventType.MediaPlayerChapterChanged, EventCallbackHandle, data);
        }

        /// <summary>
        /// 判断播放器处于可播放状态
        /// </summary>
        /// <returns>true可播放/false没法播放</returns>
        public bool VideoIsOpen()
        {
            // Reports the flag from the last play call, not libvlc's own state; IsPlaying is the
            // one that asks libvlc.
            return isOpen;
        }
        #endregion

        #region 网络流媒体播放函数

        /// <summary>
        /// 媒体播放
        /// </summary>
        /// <param name="url">传入注册登录视频节点播放url</param>
        /// <returns>true/false</returns>
        public bool playUrl(string url, IntPtr? handle = null)
        {
            // The url doubles as DeviceCode, so log lines and events from this stream are tagged
            // with the url itself.
            DeviceCode = url;

            eventPara.DeviceCode = url;
            // With a window handle, missing handles are built on demand using the static arguments
            // from the last createPlayer. Without one, the existing lit and lmpt are used, and
            // playback fails if either is zero.
            if (handle.HasValue)
            {
                //创建媒体实例
                if (lit == IntPtr.Zero)
                {
                    lit = Create_Media_Instance(arguments);
                }
                //创建媒体播放器
                if (lmpt == IntPtr.Zero)
                {
                    lmpt = Create_MediaPlayer(lit, handle.Value);
                }
            }
            initTime = System.DateTime.Now;

            eventPara.DeviceCode = DeviceCode;
            // A new data string, now carrying the url, replaces the log callback's data; the unset
            // before the set removes the callback installed by createPlayer with its older string.
            IntPtr data = Marshal.StringToHGlobalAnsi(eventPara.ToString());
            if (lit != IntPtr.Zero)
            {
                SafeNativeMethodsV1.libvlc_log_unset(lit);
                SafeNativeMethodsV1.libvlc_log_set(lit, LogCallbackHandle, data);
            }

            // Blocks for about half a second on success, because NetWork_Media_Play sleeps before
            // returning.
            isOpen = NetWork_Media_Play(lit, lmpt, url);

            return isOpen;
        }
        public bool playLocalVideo(string path)
        {
            // Uses the existing handles only. No instance or player is created here, and the
            // reconnect flags are not reset as they are for network playback.
            isOpen = Local_Media_Play(lit, lmpt, path);
            return isOpen;
        }

        #endregion

        #region 销毁播放器释放资源

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <returns>true 成功释放</returns>
        public bool? release()
        {
            // Three results: null when either handle was already zero (after only detaching the
            // timing handler and the log), true after stopping and freeing both, and false if
            // anything threw, with the message logged.
            try
            {
                VLCActions.PlayerTimeHandler -= OnPlayerTimeStats;

                // The log callback is removed before the handles go, so no log line arrives for a
                // freed instance.
                if (lit != IntPtr.Zero)
                    SafeNativeMethods.libvlc_log_unset(lit);
                if ((lmpt == IntPtr.Zero) || (lit == IntPtr.Zero))
                    return null;
                Console.WriteLine("vlcplayer-release");


                DrareTra.Helpers.LogHelper.WriteLog("vlcplayer-release", LogType.Error);


                // Stop first, then the instance, then the player. The fields are zeroed here
                // because the Release helpers clear only their own parameters.
                MediaPlayer_Stop(lmpt);
                Release_Media_Instance(lit);
                Release_MediaPlayer(lmpt);
                lit = IntPtr.Zero;
                lmpt = IntPtr.Zero;
                isOpen = false;

                return true;
            }
            catch (Exception e)
            {
                DrareTra.Helpers.LogHelper.WriteLog("release" + e.Message, LogType.Error);
                return false;
            }
        }
        #endregion

        public void Close()
        {
            // Like release() but pauses instead of stopping, returns nothing and leaves the timing
            // handler and log callback in place; Release_MediaPlayer still stops the player if
            // libvlc reports it playing.
            if ((lmpt == IntPtr.Zero) || (lit == IntPtr.Zero))
                return;
            SafeNativeMethodsV1.libvlc_media_player_pause(lmpt);
            Release_Media_Instance(lit);
            Release_MediaPlayer(lmpt);
            Console.WriteLine("vlcplayer-Close");
            DrareTra.Helpers.LogHelper.WriteLog("Close", LogType.Error);
            lit = IntPtr.Zero;
            lmpt = IntPtr.Zero;
            isOpen = false;
        }

        /// <summary>
        /// 判断播放器状态
        /// </summary>
        /// <returns>true/false 播放/停止状态</returns>
        public bool IsPlaying()
        {
            if (isOpen)
            {
                // Asks libvlc only when the last play call succeeded; a closed player reports
                // false without a native call.
                return MediaPlayer_IsPlaying(lmpt);
            }
            return false;
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        /// <returns>true视频停止播放</returns>
        public bool Stop()
        {
            if (isOpen)
            {
                LogHelper.WriteLog($"VlcPlayer--Stop 标识：{squareNumber}", LogType.Debug);
                // MediaPlayer_Stop returns true even when it skips the native stop because
                // videoCanPlay is not 1.
                return MediaPlayer_Stop(lmpt);
            }
            return false;
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        /// <returns>true暂停播放退出函数</returns>
        public bool Pause()
        {
            if (isOpen)
            {
                // The handles are checked again here besides isOpen. MediaPlayer_Pause returns
                // false when libvlc says the media can't be paused.
                if ((lmpt != IntPtr.Zero) && (lit != IntPtr.Zero))
                {
                    Console.WriteLine("暂停播放");
                    DrareTra.Helpers.LogHelper.WriteLog("暂停播放", LogType.Error);
                    return MediaPlayer_Pause(lmpt);
                }
            }
            return false;
        }

        /// <summary>
        /// 静音
        /// </summary>
        /// <param name="status">0关闭,1开启</param>
        /// <returns>true</returns>
        public bool setMute(int status)
        {
            if (isOpen)
            {
                // status goes to libvlc unchanged; the result is true whenever isOpen holds,
                // whatever libvlc does with the value.
                SafeNativeMethodsV1.libvlc_audio_set_mute(lmpt, status);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取视频时长毫秒级别
        /// </summary>
        /// <returns>long 时长/-1失败</returns>
        public long getVideoDuration()
        {
            if (isOpen)
            {
                // The media on lmt is parsed before its duration is read, so this call can wait on
                // parsing; the duration is in milliseconds.
                SafeNativeMethodsV1.libvlc_media_parse(lmt);
                return SafeNativeMethodsV1.libvlc_media_get_duration(lmt);
            }
            return -1;
        }

        /// <summary>
        /// 获取视频播放时间毫秒级别
        /// </summary>
        /// <returns>视频时间/-1失败</returns>
        public long getVideoTime()
        {
            if (isOpen)
            {
                // libvlc also returns -1 when there is no media, so -1 alone doesn't show whether
                // the player was closed.
                return SafeNativeMethodsV1.libvlc_media_player_get_time(lmpt);
            }
            return -1;
        }

        /// <summary>
        /// 设置播放时间
        /// </summary>
        /// <param name="time">毫秒</param>
        /// <returns>成功true/false</returns>
        public bool setVideoTime(long time)
        {
            if (isOpen)
            {
                SafeNativeMethodsV1.libvlc_media_player_set_time(lmpt, time);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 视频快进
        /// </summary>
        /// <param name="time">毫秒</param>
        /// <returns>true/false 成功/失败</returns>
        public bool fastForward(long time)
        {
            if (isOpen)
            {
                // Relative seek from the current time: at 30000 ms, time 5000 sets 35000. The sum
                // is not clamped to the media length.
                long nowTime = SafeNativeMethodsV1.libvlc_media_player_get_time(lmpt);
                SafeNativeMethodsV1.libvlc_media_player_set_time(lmpt, nowTime + time);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 视频快退
        /// </summary>
        /// <param name="time">毫秒</param>
        /// <returns>true/false 成功/失败</returns>
        public bool fastBackward(long time)
        {
            if (isOpen)
            {
                // At 3000 ms, time 5000 sets -2000; nothing here clamps the result at zero, so
                // libvlc gets the negative value.
                long nowTime = SafeNativeMethodsV1.libvlc_media_player_get_time(lmpt);
                SafeNativeMethodsV1.libvlc_media_player_set_time(lmpt, nowTime - time);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取当前音量,只限于用户在应用程序窗口主动发送信息
        /// </summary>
        /// <returns>int类型音量</returns>
        public int getVideoVolume()
        {
            if (isOpen)
            {
                // -1 here means the player isn't open; libvlc can also return -1 itself, so the
                // two cases look the same.
                return SafeNativeMethodsV1.libvlc_audio_get_volume(lmpt);
            }
            return -1;
        }

        /// <summary>
        /// 设置音量  
        /// </summary>
        /// <param name="volumn">音量值</param>
        /// <returns>true设置成功/false设置失败</returns>
        public bool setVideoVolume(int volumn)
        {
            if (isOpen)
            {
                // volumn is passed on without a range check; true reflects only isOpen.
                SafeNativeMethodsV1.libvlc_audio_set_volume(lmpt, volumn);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 播放器是否可以播放视频
        /// </summary>
        /// <returns>1可以播放/0不可以播放/-1条件尚未满足播放</returns>
        public int videoCanPlay()
        {
            if (isOpen)
            {
                // Returns libvlc's will_play result unchanged; MediaPlayer_Stop issues its native
                // stop only when this is 1.
                return SafeNativeMethodsV1.libvlc_media_player_will_play(lmpt);
            }
            return -1;
        }

        /// <summary>
        /// 获取当前视频播放状态
        /// </summary>
        /// <returns>返回播放状态请参考vlc官方文档</returns>
        public libvlc_state_t mediaGetState()
        {
            if (isOpen)
            {
                // State of the media on lmt rather than of the player; ERROR is returned when the
                // player isn't open.
                return SafeNativeMethodsV1.libvlc_media_get_state(lmt);
            }
            return libvlc_state_t.ERROR;
        }

        /// <summary>
        /// 视频截图
        /// </summary>
        /// <param name="path">图片保存路径</param>
        /// <param name="name">图片保存名称</param>
        /// <returns>true/false 成功/失败</returns>
        public bool videoTakeSnapShot(string path, string name)
        {
            if (isOpen)
            {
                // Writes to path followed by a backslash and name; the directory is created if it
                // doesn't exist.
                return TakeSnapShot(lmpt, path, name);
            }
            return false;
        }

        /// <summary>
        /// 设置播放器全屏
        /// </summary>
        /// <param name="isFullScreen">1全屏/0非全屏</param>
        /// <returns>true/false 成功/失败</returns>
        public bool videoSetFullScreen(int isFullScreen)
        {
            if (isOpen)
            {
                return SetFullScreen(lmpt, isFullScreen);
            }
            return false;
        }

        /// <summary>
        /// 获取视频的一帧
        /// </summary>
        /// <returns>true/false 成功/失败</returns>
        public bool videoNextFrame()
        {
            if (isOpen)
            {
                return media_player_next_frame(lmpt);
            }
            return false;
        }

        /// <summary>
        /// 录制视频
        /// </summary>
        /// <param name="path">视频保存路径</param>
        /// <param name="name">视频保存名字</param>
        /// <returns>true/false 成功/失败</returns>
        public bool videoToggleRecord(string path, string name)
        {
            if (isOpen)
            {
                // Path and file name go separately to the native call, and the directory is
                // created first.
                return video_toggle_record(lmpt, path, name);
            }
            return false;
        }

        /// <summary>
        /// 在视频上设置字幕暂未实现具体效果
        /// </summary>
        /// <param name="name">字幕参数</param>
        /// <param name="position">位置0置中</param>
        /// <param name="size">字体大小</param>
        /// <returns></returns>
        public bool videoSetMarqueeText(string name, int position, int size)
        {
            try
            {
                // Not gated on isOpen: it writes to whatever lmpt holds and reports false only if
                // a call throws. Enable is set first, then text, colour, position, opacity,
                // offsets, size and refresh.
                media_player_set_marquee_Enable(lmpt, 1);//开启
                media_player_set_marquee_Text(lmpt, StringHelper.ToUtf8(name));//文字
                media_player_set_marquee_Color(lmpt, 16777215);//颜色
                media_player_set_marquee_Position(lmpt, position);//位置
                media_player_set_marquee_Opacity(lmpt, 255);//透明度
                media_player_set_marquee_X(lmpt, 20);//左上角x轴偏移
                media_player_set_marquee_Y(lmpt, 20);//左上角y轴偏移
                media_player_set_marquee_Size(lmpt, size);//字体大小 10
                media_player_set_marquee_Refresh(lmpt, 10);//刷新频率
                Console.WriteLine("设置字幕完成！" + name);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 设置logo暂未实现
        /// </summary>
        /// <param name="name">logo路径</param>
        /// <param name="position">放置位置</param>
        /// <returns></returns>
        public bool videoSetLogo(string name, int position)
        {
            if (isOpen)
            {
                // Unlike the marquee this is gated on isOpen; the logo is placed at offset 0,0
                // with opacity 255 at the given position.
                media_player_set_logo_enable(lmpt, 1);//是否开启
                byte[] logo = StringHelper.ToUtf8(name);
                media_player_set_logo_file(lmpt, logo);//logo的文件地址
                media_player_set_logo_position(lmpt, position);//logo的位置 0居中 1居左上 2居上 3右上 4 左 5右 6左下 七中下 八右下
                media_player_set_logo_opacity(lmpt, 255);//logo的透明度
                media_player_set_logo_x(lmpt, 0);//logo的坐标 x
                media_player_set_logo_y(lmpt, 0);//logo的坐标 y
                Console.WriteLine("设置LOGO完成！" + name);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置播放器从某个坐标开始显示
        /// </summary>
        /// <param name="length">截取长度</param>
        /// <param name="width">截取宽度</param>
        /// <param name="x">x</param>
        /// <param name="y">y</param>
        /// <returns>bool</returns>
        public bool videoSetCropGeometry(long length, long width, long x, long y)
        {
            if (isOpen)
            {
                // Builds the WxH+X+Y geometry string: length 640, width 360, x 0, y 90 give
                // 640x360+0+90.
                string str = length + "x" + width + "+" + x + "+" + y;
                DrareTra.Helpers.LogHelper.WriteLog(str, LogType.Debug);
                video_set_crop_geometry(lmpt, str);//"200x200+20+20"
                return true;
            }
            return false;
        }


        /// <summary>
        /// 视频格式转化
        /// </summary>
        /// <param name="ipf">
        /// 需要转化的源视频路径
        /// </param>
        /// <param name="opf">
        /// 转化后的视频路径
        /// </param>
        public void ConvertVideo(string ipf, string opf)
        {
            string _inputpath = ipf;
            string _outpath = opf;
            // Runs ffmpeg without the shell, so the name is resolved by Process.Start; the call
            // blocks until ffmpeg exits, and a failure to start, such as ffmpeg not being found,
            // is only printed to the console.
            Process p = new Process();
            //其中需要用到的ffmpeg.exe在项目目录中，并且属性设置为如果较新则复制。发布时，也会一起发布过去
            try
            {
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.FileName = "ffmpeg";
                // Both paths are quoted so spaces survive: ipf a b.avi and opf c.mp4 give -i "a
                // b.avi" "c.mp4".
                p.StartInfo.Arguments = "-i \"" + _inputpath + "\" \"" + _outpath + "\"";
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.Start();

                p.WaitForExit();//等待程序执行完退出进程
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }


        /// <summary>
        /// 设置视频比例，706x、16x9、16x10、4x3、1x1、621x
        /// </summary>
        /// <param name="psz_aspect"></param>
        /// <returns></returns>
        public bool videoSetAspectRatio(string psz_aspect)
        {
            if (isOpen)
            {
                // The string reaches libvlc as UTF-8 bytes through video_set_aspect_ratio; true
                // reflects only isOpen.
                video_set_aspect_ratio(lmpt, psz_aspect);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置视频播放倍数
        /// </summary>
        /// <param name="rate">float</param>
        /// <returns>bool</returns>
        public bool mediaPlayerSetRate(float rate)
        {
            if (isOpen)
            {
                // In libvlc 1.0 is normal speed; true reflects only isOpen, not whether libvlc
                // accepted the rate.
                media_player_set_rate(lmpt, rate);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 视频宽高
        /// </summary>
        /// <returns>
        /// mediaSize
        /// </returns>
        public mediaSize mediaGetSize()
        {
            if (isOpen)
            {
                // Asks for video track 0; a closed player yields a size of 0 by 0.
                return media_get_size(lmpt);
            }
            mediaSize media = new mediaSize();
            media.width = 0;
            media.height = 0;
            return media;
        }

        /// <summary>
        /// 添加选项
        /// </summary>
        /// <param name="option">
        /// bool
        /// </param>
        /// <returns>bool</returns>
        public bool mediaAddOption(string option)
        {
            if (isOpen)
            {
                // Converted to UTF-8 and added to the media on lmt, which is already playing,
                // unlike the options NetWork_Media_Play adds before playback starts.
                media_add_option(lmt, StringHelper.ToUtf8(option));
                return true;
            }
            return false;
        }

        public void SetRenderWindow(IntPtr wndHandle)
        {
            // Cast to int before Set_Render_Window, which ignores a zero handle or a missing
            // instance or player.
            this.Set_Render_Window((int)wndHandle);
        }

        /// <summary>
        /// Called by libvlc for each log message. It formats the message with the C runtime, tags
        /// it with the id and DeviceCode parsed from data, maps known message texts to VLCActions
        /// calls and timing stages, and then logs the line again at a level following libvlc's.
        /// Because each instance has its own data string, messages from different players carry
        /// different ids.
        /// </summary>
        internal static unsafe void LogCallback(IntPtr data, libvlc_log_level level, ref libvlc_log_t ctx, char* fmt, char* args)
        {
            char* buf = stackalloc char[BUFFER_SIZE];
            // The char buffer is used as bytes: msvcrt's _vsnprintf writes narrow chars, so the
            // capacity is 10240 × 2 − 1 = 20479 bytes, leaving one byte for the terminator.
            int capacity = BUFFER_SIZE * sizeof(char) - 1;
            int length = _vsnprintf(buf, new UIntPtr((uint)capacity), fmt, args);
            // A negative result means the text was cut off; both that and an oversized count fall
            // back to the full capacity. A 30-byte message gives length 30 and a zero written at
            // byte 30.
            if (length < 0 || length > capacity)
            {
                length = capacity;
            }
            ((byte*)buf)[length] = 0;
            // Decoded as ANSI with the explicit length, so nothing past the terminator is read.
            var str = Marshal.PtrToStringAnsi(new IntPtr(buf), length);

            var deviceCode = "";
            int id = 0;
            // Without data the id stays 0 and the device code empty, and none of the first group
            // of checks runs; the later chain and the level logging still do.
            if (data != IntPtr.Zero)
            {
                string str4data = Marshal.PtrToStringAnsi(data);
                if (!string.IsNullOrEmpty(str4data) && str4data.Length > 0)
                {
                    string[] temp = str4data.Split('|');
                    foreach (string item in temp)
                    {
                        // Only the item keyed "id" is the id; the DeviceCode item (a playback URL)
                        // is read whatever it holds.
                        if (item.StartsWith("id:"))
                        {
                            string str2 = item.Substring(item.IndexOf(":") + 1);
                            // Expects digits after id:, since Convert.ToInt32 throws on anything
                            // else.
                            id = Convert.ToInt32(str2);
                        }
                        else if (item.Contains("DeviceCode"))
                        {
                            deviceCode = item.Substring(item.IndexOf(":") + 1);
                        }
                        else
                        {

                        }
                    }
                }
                // First group: conditions that need the tag, checked in order, with at most one
                // matching.
                if (str.Contains("More than 11 late frames, dropping frame"))
                {
                    LogHelper.WriteLog("[" + deviceCode + "]:丢帧过多", LogType.Error);
                }
                else if (str.Contains("VLC media player - 3.0.8 Vetinari"))
                {
                    // The libvlc startup banner marks the start of an instance, so it sets
                    // logstartTime for the spans in OnPlayerTimeStats.
                    VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.logstartTime, System.DateTime.Now, deviceCode);
                }
                else if (str.Contains("VLC is unable to open the MRL"))
                {
                    // These errors go out with id -1, not the parsed id, together with a specific
                    // PlayerStateTypeEnum value.
                    VLCActions.EncounteredError(-1, DrareTra.Enums.PlayerStateTypeEnum.UnableOpenMRL);
                    DrareTra.Helpers.LogHelper.WriteLog("[" + deviceCode + "]:打开url失败", DrareTra.Helpers.LogType.Error);
                }
                else if (str.Contains("no data received in 10s"))
                {
                    VLCActions.EncounteredError(-1, DrareTra.Enums.PlayerStateTypeEnum.NoDataReceived);
                    DrareTra.Helpers.LogHelper.WriteLog("[" + deviceCode + "]:没收到新数据", DrareTra.Helpers.LogType.Error);
                }
                else if (str.Contains("could not create decoder"))
                {
                    VLCActions.EncounteredError(-1, DrareTra.Enums.PlayerStateTypeEnum.FailedOpenDecoder);
                    DrareTra.Helpers.LogHelper.WriteLog("[" + deviceCode + "]:无法打开解码器", DrareTra.Helpers.LogType.Error);
                }
            }
            // Second chain, run even without data; only its first match acts. The banner also
            // matches 'VLC media player' here, so it is logged at Error besides setting
            // logstartTime.
            if (str.Contains("VLC media player"))
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + str, LogType.Error);
            }
            else if (str.Contains("Stream buffering done"))
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + str, LogType.Error);
            }
            else if (str.Contains("sendOptionsCommand"))
            {
                // RTSP stage lines become timing notices; each player's OnPlayerTimeStats keeps
                // only those whose id matches its squareNumber, and without data the id here is 0.
                VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.rtspStartTime, System.DateTime.Now, deviceCode);
            }
            else if (str.Contains("sendPlayCommand"))
            {
                VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.rtspEndTime, System.DateTime.Now, deviceCode);
            }
            else if (str.Contains("first  I frame receive"))
            {
                // Matched exactly as written, with two spaces between 'first' and 'I'.
                VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.firstFrameTime, System.DateTime.Now, deviceCode);
            }
            else if (str.Contains("VPS arrive"))
            {
                VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.vpsFrameTime, System.DateTime.Now, deviceCode);
            }
            else if (str.Contains("PPS arrive"))
            {
                VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.ppsFrameTime, System.DateTime.Now, deviceCode);
            }
            else if (str.Contains("SPS arrive"))
            {
                VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.spsFrameTime, System.DateTime.Now, deviceCode);
            }
            else if (str.Contains("using vout display module"))
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + str, LogType.Error);
            }
            else if (str.Contains("direct3d11"))
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + str, LogType.Error);
            }
            else if (str.Contains("failed to create video output"))
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + str, LogType.Error);
            }
            else if (str.Contains("can't get output picture"))
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + str, LogType.Error);
                // Signals a reconnect once: only after picture output has succeeded and while no
                // reconnect is pending. Both flags change, so repeats of this line stay silent
                // until NetWork_Media_Play resets them.
                if (isVoutSucess && !isOpenReconnectDialog)
                {
                    isVoutSucess = false;
                    isOpenReconnectDialog = true;
                    VLCActions.EncounteredError(-1);
                }
            }
            else if (str.Contains("Failed to allocate") && str.Contains("texture for OSD"))
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + str, LogType.Error);
            }
            else if (str.Contains("avcodec_send_packet critical error"))
            {
                LogHelper.WriteLog("[" + deviceCode + "]:" + str, LogType.Error);
            }


            // Every message is logged once more here at a level following libvlc's, so lines
            // matched above appear twice; other levels are not logged here.
            switch (level)
            {
                case libvlc_log_level.LIBVLC_DEBUG:
                    LogHelper.WriteLog("[" + deviceCode + "]:" + str, LogType.Debug);
                    break;
                case libvlc_log_level.LIBVLC_NOTICE:
                    LogHelper.WriteLog("[" + deviceCode + "]:" + str, LogType.Information);
                    break;
                case libvlc_log_level.LIBVLC_WARNING:
                    LogHelper.WriteLog("[" + deviceCode + "]:" + str, LogType.Warning);
                    break;
                case libvlc_log_level.LIBVLC_ERROR:
                    LogHelper.WriteLog("[" + deviceCode + "]:" + str, LogType.Error);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Imported with cdecl as msvcrt exports it; the char* parameters are raw byte buffers and
        /// the va_list from libvlc.
        /// </summary>
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe int _vsnprintf(char* buffer, UIntPtr count, char* format, char* args);

        /// <summary>
        /// Entry for every attached player and media event. It recovers id and DeviceCode from
        /// userData the same way LogCallback does, finds the registered player for id, and forwards
        /// selected events to VLCActions. With no id in the string, id stays -1.
        /// </summary>
        internal static void EventCallback(ref libvlc_event_t evt, IntPtr userData)
        {
            string str = Marshal.PtrToStringAnsi(userData);
            int id = -1;
            string deviceCode = "";
            if (!string.IsNullOrEmpty(str) && str.Length > 0)
            {
                string[] temp = str.Split('|');
                foreach (string s in temp)
                {
                    if (s.StartsWith("id:"))
                    {
                        var str2 = s.Substring(s.IndexOf(":") + 1);
                        id = Convert.ToInt32(str2);
                    }
                    else if (s.Contains("DeviceCode"))
                    {
                        deviceCode = s.Substring(s.IndexOf(":") + 1);
                    }
                    else
                    {

                    }
                }
            }
            // May be null; only the Opening case uses it, and it checks for that.
            VLCPlayerV1 player = GetVLCPlayer(id);
            switch (evt.type)
            {
                case EventType.MediaMetaChanged:
                    break;
                case EventType.MediaSubItemAdded:
                    break;
                case EventType.MediaDurationChanged:
                    break;
                case EventType.MediaParsedChanged:
                    DrareTra.Helpers.LogHelper.WriteLog("----MediaParsedChangedCallback:" + System.DateTime.Now.ToString("yyy-MM-dd hh:mm:ss:zzz"), LogType.FirstFrame);
                    Console.WriteLine("MediaParsedChangedEnd");
                    VLCActions.MediaParsedChangedEnd(id);
                    break;
                case EventType.MediaFreed:
                    break;
                case EventType.MediaStateChanged:
                    break;
                case EventType.MediaSubItemTreeAdded:
                    break;
                case EventType.MediaPlayerMediaChanged:
                    break;
                case EventType.MediaPlayerNothingSpecial:
                    break;
                case EventType.MediaPlayerOpening:
                    // Raises this player's PlayerStateChanged with Connecting and also calls
                    // VLCActions.MediaPlayerPlaying, the same call the Playing event makes.
                    if (player != null)
                    {
                        player.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Connecting);
                    }
                    VLCActions.MediaPlayerPlaying(id);
                    Console.WriteLine("OpeningEventCallback");
                    break;
                case EventType.MediaPlayerBuffering:
                    // Only a cache of exactly 100.0 counts; 99.9 and other partial values are
                    // ignored.
                    if (evt.MediaDescriptor.media_player_buffering.new_cache == 100.0f)
                    {
                        VLCActions.MediaPlayerBuffering(id);
                    }
                    break;
                case EventType.MediaPlayerPlaying:
                    Console.WriteLine("PlayingEventCallback");
                    VLCActions.MediaPlayerPlaying(id);
                    break;
                case EventType.MediaPlayerPaused:
                    VLCActions.PlayPaused(id);
                    break;
                case EventType.MediaPlayerStopped:
                    VLCActions.PlayStoped(id);
                    break;
                case EventType.MediaPlayerForward:
                    break;
                case EventType.MediaPlayerBackward:
                    break;
                case EventType.MediaPlayerEndReached:
                    Console.WriteLine("PlayEndEventCallback");
                    VLCActions.PlayEnded(id);
                    break;
                case EventType.MediaPlayerEncounteredError:
                    // Both EncounteredError overloads are called: one with the state value and one
                    // with the id only.
                    VLCActions.EncounteredError(id, PlayerStateTypeEnum.EncounteredError);
                    VLCActions.EncounteredError(id);
                    break;
                case EventType.MediaPlayerTimeChanged:
                    // new_time is in milliseconds and the seconds are truncated: 65432 ms becomes
                    // 65.
                    TimeSpan t = TimeSpan.FromMilliseconds(evt.MediaDescriptor.media_player_time_changed.new_time);
                    long second = (long)(t.TotalSeconds);
                    VLCActions.SecondPositionChanged(id, second);
                    break;
                case EventType.MediaPlayerPositionChanged:
                    break;
                case EventType.MediaPlayerSeekableChanged:
                    break;
                case EventType.MediaPlayerPausableChanged:
                    break;
                case EventType.MediaPlayerTitleChanged:
                    Console.WriteLine("titlechanged");
                    break;
                case EventType.MediaPlayerSnapshotTaken:
                    break;
                case EventType.MediaPlayerLengthChanged:
                    break;
                case EventType.MediaPlayerVout:
                    // Vout handling runs only while no reconnect is pending and no output has yet
                    // succeeded, so once output works later Vout events are ignored. Because these
                    // flags are static, one player's success or failure affects all players.
                    if (isOpenReconnectDialog == false && isVoutSucess == false)
                    {
                        var count = evt.MediaDescriptor.media_player_vout_changed.new_count;
                        DrareTra.Helpers.LogHelper.WriteLog($"----MediaPlayerVoutCallback: countVout-{count}", LogType.Error);
                        // A nonzero output count means pictures are shown, so success is recorded
                        // and the zero counter is reset.
                        if (count != 0)
                        {
                            if (!string.IsNullOrEmpty(str))
                            {
                                DrareTra.Helpers.LogHelper.WriteLog("datastr:" + str, LogType.Error);
                            }

                            DrareTra.Helpers.LogHelper.WriteLog("id2:" + id.ToString(), LogType.Error);

                            isVoutSucess = true;
                            // Exchange resets the counter and returns its old value, logged as the
                            // run of zero events that came before success.
                            int resultV = Interlocked.Exchange(ref countVoutIsZero, 0);
                            DrareTra.Helpers.LogHelper.WriteLog($"----MediaPlayerVoutCallback: VoutIsZero-{resultV}", LogType.Error);
                            VLCActions.MediaPlayerVout(id);
                        }
                        else
                        {
                            // Five zero-count events in a row raise a reconnect: counts 0,0,0,0,0
                            // give n = 1 to 5 and the error at the fifth, and any nonzero event in
                            // between resets the counter.
                            int n = Interlocked.Increment(ref countVoutIsZero);
                            DrareTra.Helpers.LogHelper.WriteLog($"----MediaPlayerVoutCallback:VoutIsZero2-{n}", LogType.Error);
                            if (n == 5)
                            {
                                Interlocked.Exchange(ref countVoutIsZero, 0);
                                isOpenReconnectDialog = true;
                                VLCActions.EncounteredError(id);
                            }
                        }
                    }
                    break;
                case EventType.MediaPlayerScrambledChanged:
                    break;
                case EventType.MediaPlayerESAdded:
                    break;
                case EventType.MediaPlayerESDeleted:
                    break;
                case EventType.MediaPlayerESSelected:
                    break;
                case EventType.MediaPlayerCorked:
                    break;
                case EventType.MediaPlayerUncorked:
                    break;
                case EventType.MediaPlayerMuted:
                    break;
                case EventType.MediaPlayerUnmuted:
                    break;
                case EventType.MediaPlayerAudioVolume:
                    break;
                case EventType.MediaPlayerAudioDevice:
                    break;
                case EventType.MediaPlayerChapterChanged:
                    break;
                default:
                    break;
            }
        }

        #region 转化函数

        /// <summary>
        /// Copies info into a new unmanaged block of Marshal.SizeOf bytes; the caller owns the
        /// block and frees it with Marshal.FreeHGlobal.
        /// </summary>
        public static IntPtr StructToIntPtr<T>(T info)
        {
            int size = Marshal.SizeOf(info);
            IntPtr intPtr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(info, intPtr, true);
            return intPtr;
        }

        /// <summary>
        /// Builds the argv array libvlc_new expects. Each argument becomes an ANSI string whose
        /// pointer fills one of 11 slots, and the slots are copied into a block of 11 pointer
        /// sizes, 88 bytes in a 64-bit process. With 3 arguments, slots 0 to 2 are set and 3 to 10
        /// stay zero; more than 11 throw inside the loop and return IntPtr.Zero.
        /// </summary>
        private static IntPtr StrToIntPtr(string[] args)
        {
            try
            {
                IntPtr hGlobal = IntPtr.Zero;
                PointerToArrayOfPointerHelper pointerToArrayOfPointer;
                pointerToArrayOfPointer.pointers = new IntPtr[11];
                for (int i = 0; i < args.Length; i++)
                {
                    pointerToArrayOfPointer.pointers[i] = Marshal.StringToHGlobalAnsi(args[i]);
                }

                int cb = Marshal.SizeOf(typeof(PointerToArrayOfPointerHelper));
                hGlobal = Marshal.AllocHGlobal(cb);
                Marshal.StructureToPtr(pointerToArrayOfPointer, hGlobal, false);
                return hGlobal;
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        private static IntPtr StrToIntPtr(string url)
        {
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    return IntPtr.Zero;
                }
                IntPtr hGlobal = IntPtr.Zero;
                byte[] textBuffer = Encoding.UTF8.GetBytes(url);
                hGlobal = Marshal.AllocHGlobal(textBuffer.Length + 1);
                Marshal.Copy(textBuffer, 0, hGlobal, textBuffer.Length);
                Marshal.WriteByte(hGlobal, textBuffer.Length, 0);
                return hGlobal;
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        public static T IntPtrToStruct<T>(IntPtr info)
        {
            // Copies a structure out of unmanaged memory; the memory itself is left to the caller.
            return (T)Marshal.PtrToStructure(info, typeof(T));
        }

        #endregion

        #region Fields

        internal struct PointerToArrayOfPointerHelper
        {
            /// <summary>
            /// Marshals as 11 pointers laid out inline, the fixed-size argv built by
            /// StrToIntPtr(string[]).
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
            public IntPtr[] pointers;
        }

        #endregion

        private static VLCPlayerV1 GetVLCPlayer(int id)
        {
            // Returns null for ids that aren't registered, including the -1 EventCallback uses
            // when its data has no id.
            if (_vlcPlayerDict.ContainsKey(id))
            {
                return _vlcPlayerDict[id];
            }
            return null;
        }

        #region 函数调用（请参考官方vlc编程文档）

        private IntPtr Create_Media_Instance(string[] args)
        {
            IntPtr hInstance = IntPtr.Zero;
            IntPtr ptrArr = IntPtr.Zero;
            try
            {
                // Returns IntPtr.Zero for an empty array, a failed argv build or a failed
                // libvlc_new; a null array throws at args.Length and lands in the catch with the
                // same result.
                if (args.Length == 0 || args == null)
                {
                    return IntPtr.Zero;
                }
                ptrArr = StrToIntPtr(args);
                if (ptrArr == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                // argc is args.Length, so libvlc reads only the filled slots of the 11.
                hInstance = SafeNativeMethodsV1.libvlc_new(args.Length, ptrArr);
                if (hInstance == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                LogHelper.WriteLog("Create_Media_Instance -- 4", LogType.FirstFrame);

                return hInstance;
            }
            catch
            {
                return IntPtr.Zero;
            }
        }

        private void Release_Media_Instance(IntPtr libvlc_instance)
        {
            try
            {
                // Clearing the parameter below doesn't reach the caller's field, so callers zero
                // lit themselves.
                if (libvlc_instance != IntPtr.Zero)
                {
                    SafeNativeMethodsV1.libvlc_release(libvlc_instance);
                }
                libvlc_instance = IntPtr.Zero;
            }
            catch (Exception)
            {
                libvlc_instance = IntPtr.Zero;
            }
        }

        private IntPtr Create_MediaPlayer(IntPtr libvlc_instance, IntPtr handle)
        {
            LogHelper.WriteLog("Create_MediaPlayer -- 1", LogType.FirstFrame);
            IntPtr hMediaPlayer = IntPtr.Zero;
            try
            {
                // Needs both a nonzero instance and a nonzero window; without a window it returns
                // zero, unlike the overload that takes no handle.
                if (libvlc_instance == IntPtr.Zero || handle == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                LogHelper.WriteLog("Create_MediaPlayer -- 2", LogType.FirstFrame);
                hMediaPlayer = SafeNativeMethodsV1.libvlc_media_player_new(libvlc_instance);
                if (hMediaPlayer == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                LogHelper.WriteLog("Create_MediaPlayer -- 3", LogType.FirstFrame);
                // libvlc draws into this window instead of opening its own.
                SafeNativeMethodsV1.libvlc_media_player_set_hwnd(hMediaPlayer, handle);
                LogHelper.WriteLog("Create_MediaPlayer -- 4", LogType.FirstFrame);
                return hMediaPlayer;
            }
            catch
            {
                SafeNativeMethodsV1.libvlc_media_player_release(hMediaPlayer);
                return IntPtr.Zero;
            }
        }
        private IntPtr Create_MediaPlayer(IntPtr libvlc_instance)
        {
            LogHelper.WriteLog("Create_MediaPlayer -- 1", LogType.FirstFrame);
            IntPtr hMediaPlayer = IntPtr.Zero;
            try
            {
                // Same steps as the window overload minus set_hwnd, so the player is bound to no
                // window here; SetRenderWindow can bind one later.
                if (libvlc_instance == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                LogHelper.WriteLog("Create_MediaPlayer -- 2", LogType.FirstFrame);
                hMediaPlayer = SafeNativeMethodsV1.libvlc_media_player_new(libvlc_instance);
                if (hMediaPlayer == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                LogHelper.WriteLog("Create_MediaPlayer -- 3", LogType.FirstFrame);
                LogHelper.WriteLog("Create_MediaPlayer -- 4", LogType.FirstFrame);
                return hMediaPlayer;
            }
            catch
            {
                SafeNativeMethodsV1.libvlc_media_player_release(hMediaPlayer);
                return IntPtr.Zero;
            }
        }

        private void Release_MediaPlayer(IntPtr libvlc_media_player)
        {
            try
            {
                // Zero is ignored. A playing player is stopped before release; if the check or the
                // stop throws, the release is tried once more on its own.
                if (libvlc_media_player != IntPtr.Zero)
                {
                    if (SafeNativeMethodsV1.libvlc_media_player_is_playing(libvlc_media_player))
                    {
                        SafeNativeMethodsV1.libvlc_media_player_stop(libvlc_media_player);
                    }

                    SafeNativeMethodsV1.libvlc_media_player_release(libvlc_media_player);

                }
                libvlc_media_player = IntPtr.Zero;
            }
            catch (Exception)
            {
                try
                {
                    if (libvlc_media_player != IntPtr.Zero)
                    {
                        SafeNativeMethodsV1.libvlc_media_player_release(libvlc_media_player);
                    }
                }
                catch (Exception)
                {
                    libvlc_media_player = IntPtr.Zero;
                }
            }
        }

        private bool NetWork_Media_Play(IntPtr libvlc_instance, IntPtr libvlc_media_player, string url)
        {
            IntPtr ptrUrl = IntPtr.Zero;
            IntPtr ptrMedia = IntPtr.Zero;
            LogHelper.WriteLog("Vlc NetWork_Media_Play  ----- 1", LogType.DeviceControl);
            try
            {
                // Returns false for a null url, zero handles, a failed string allocation, a failed
                // media or a nonzero play result.
                if (url == null || libvlc_instance == IntPtr.Zero || libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                ptrUrl = StrToIntPtr(url);
                if (ptrUrl == IntPtr.Zero)
                {
                    return false;
                }
                LogHelper.WriteLog("Vlc NetWork_Media_Play  ----- 2", LogType.FirstFrame);
                ptrMedia = SafeNativeMethodsV1.libvlc_media_new_location(libvlc_instance, ptrUrl);
                // lmt is set before the null check, so a failed create leaves lmt zero.
                lmt = ptrMedia;
                if (ptrMedia == IntPtr.Zero)
                {
                    return false;
                }
                // :avcodec-hw=none turns off hardware decoding. All three options are added before
                // set_media, so they are present when playback opens the media.
                var option1 = ":avcodec-hw=none";
                SafeNativeMethodsV1.libvlc_media_add_option(ptrMedia, StringHelper.ToUtf8(option1));

                var option2 = ":base-hevc-dpb-size=5";
                SafeNativeMethodsV1.libvlc_media_add_option(ptrMedia, StringHelper.ToUtf8(option2));

                var option3 = ":picture-buffers-per-thread=1";
                SafeNativeMethodsV1.libvlc_media_add_option(ptrMedia, StringHelper.ToUtf8(option3));


                IntPtr p2eventMedia = SafeNativeMethodsV1.libvlc_media_event_manager(ptrMedia);
                // A new callback string per media, carrying the current id and DeviceCode; like
                // the others it is not freed here.
                IntPtr data4Log = Marshal.StringToHGlobalAnsi(eventPara.ToString());



                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaMetaChanged, EventCallbackHandle, data4Log);
                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaSubItemAdded, EventCallbackHandle, data4Log);
                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaDurationChanged, EventCallbackHandle, data4Log);
                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaParsedChanged, EventCallbackHandle, data4Log);
                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaFreed, EventCallbackHandle, data4Log);
                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaStateChanged, EventCallbackHandle, data4Log);
                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaSubItemTreeAdded, EventCallbackHandle, data4Log);
                //释放



                SafeNativeMethodsV1.libvlc_media_player_set_media(libvlc_media_player, ptrMedia);
                LogHelper.WriteLog("Vlc NetWork_Media_Play  ----- 3", LogType.FirstFrame);
                // The player holds its own reference after set_media, so dropping ours here leaves
                // the media alive for playback.
                SafeNativeMethodsV1.libvlc_media_release(ptrMedia);
                ptrMedia = IntPtr.Zero;

                LogHelper.WriteLog("Vlc NetWork_Media_Play  ----- 4", LogType.FirstFrame);
                // The shared reconnect flags are cleared right before play, so the Vout and log
                // checks can fire again for this stream.
                isOpenReconnectDialog = false;
                isVoutSucess = false;
                // libvlc_media_player_play returns 0 when playback starts; anything else counts as
                // failure.
                if (0 != SafeNativeMethodsV1.libvlc_media_player_play(libvlc_media_player))
                {
                    return false;
                }

                // A fixed half-second wait before reporting success; the caller's thread is
                // blocked meanwhile.
                Thread.Sleep(500);

                return true;

            }
            catch (Exception)
            {
                if (ptrMedia != IntPtr.Zero)
                {
                    SafeNativeMethodsV1.libvlc_media_release(ptrMedia);
                }
                ptrMedia = IntPtr.Zero;
                return false;
            }
        }

        private bool Local_Media_Play(IntPtr libvlc_instance, IntPtr libvlc_media_player, string url)
        {
            IntPtr ptrUrl = IntPtr.Zero;
            IntPtr ptrMedia = IntPtr.Zero;
            try
            {
                // Same steps as NetWork_Media_Play but with libvlc_media_new_path, no extra
                // options and no reset of the reconnect flags.
                if (url == null || libvlc_instance == IntPtr.Zero || libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }

                ptrUrl = StrToIntPtr(url);
                if (ptrUrl == IntPtr.Zero)
                {
                    return false;
                }

                ptrMedia = SafeNativeMethodsV1.libvlc_media_new_path(libvlc_instance, ptrUrl);
                lmt = ptrMedia;
                if (ptrMedia == IntPtr.Zero)
                {
                    return false;
                }


                IntPtr p2eventMedia = SafeNativeMethodsV1.libvlc_media_event_manager(ptrMedia);
                IntPtr data4Log = Marshal.StringToHGlobalAnsi(eventPara.ToString());

                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaMetaChanged, EventCallbackHandle, data4Log);
                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaSubItemAdded, EventCallbackHandle, data4Log);
                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaDurationChanged, EventCallbackHandle, data4Log);
                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaParsedChanged, EventCallbackHandle, data4Log);
                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaFreed, EventCallbackHandle, data4Log);
                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaStateChanged, EventCallbackHandle, data4Log);
                SafeNativeMethodsV1.libvlc_event_attach(p2eventMedia, EventType.MediaSubItemTreeAdded, EventCallbackHandle, data4Log);
                //释放

                SafeNativeMethodsV1.libvlc_media_player_set_media(libvlc_media_player, ptrMedia);
                SafeNativeMethodsV1.libvlc_media_release(ptrMedia);
                ptrMedia = IntPtr.Zero;
                if (0 != SafeNativeMethodsV1.libvlc_media_player_play(libvlc_media_player))
                {
                    return false;
                }

                Thread.Sleep(500);

                return true;
            }
            catch (Exception)
            {
                if (ptrMedia != IntPtr.Zero)
                {
                    SafeNativeMethodsV1.libvlc_media_release(ptrMedia);
                }
                ptrMedia = IntPtr.Zero;
                return false;
            }
        }

        /// <summary>
        /// 暂停
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        private bool MediaPlayer_Pause(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                // Pausing is requested only when libvlc reports the media as pausable; otherwise
                // the result is false.
                if (SafeNativeMethodsV1.libvlc_media_player_can_pause(libvlc_media_player))
                {
                    SafeNativeMethodsV1.libvlc_media_player_pause(libvlc_media_player);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        private bool MediaPlayer_Stop(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                DrareTra.Helpers.LogHelper.WriteLog("MediaPlayer_Stop-1 预备调用libvlc_media_player_stop", LogType.DeviceControl);
                // videoCanPlay reads isOpen and the lmpt field rather than this parameter. The
                // native stop runs only when it returns 1, yet the method returns true either way.
                if (videoCanPlay() == 1)
                {
                    SafeNativeMethodsV1.libvlc_media_player_stop(libvlc_media_player);
                }
                
                DrareTra.Helpers.LogHelper.WriteLog("MediaPlayer_Stop-1 调用libvlc_media_player_stop完毕", LogType.DeviceControl);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// VLC检测媒体是否在播放中
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        private bool MediaPlayer_IsPlaying(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }

                return SafeNativeMethodsV1.libvlc_media_player_is_playing(libvlc_media_player);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// VLC截图
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool TakeSnapShot(IntPtr libvlc_media_player, string path, string name)
        {
            try
            {
                string filePath = null;
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }

                // The directory is created first; an existing one is left as it is.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                //后缀为，.png
                filePath = path + @"\" + name;

                // Joined with a backslash: path C:\snaps and name a.png give C:\snaps\a.png, sent
                // as UTF-8. Width and height 0 go with it, and a 0 result from libvlc counts as
                // success.
                byte[] file = StringHelper.ToUtf8(filePath);
                //二进制
                if (0 == SafeNativeMethodsV1.libvlc_video_take_snapshot(libvlc_media_player, 0, file, 0, 0))
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool GetMedia(IntPtr libvlc_media_player)
        {
            IntPtr ptrMedia = IntPtr.Zero;

            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }

                // True only when the player currently has a media set.
                ptrMedia = SafeNativeMethodsV1.libvlc_media_player_get_media(libvlc_media_player);
                if (ptrMedia == IntPtr.Zero)
                {
                    return false;
                }


                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private int GetDisplayedPictures(IntPtr libvlc_media_player)
        {
            IntPtr ptrMedia = IntPtr.Zero;
            // Counts pictures displayed so far from the current media's statistics; every failure
            // path gives 0, so 0 doesn't tell an error from no pictures.
            libvlc_media_stats_t mediaStats = new libvlc_media_stats_t();
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return 0;
                }

                ptrMedia = SafeNativeMethodsV1.libvlc_media_player_get_media(libvlc_media_player);
                if (ptrMedia == IntPtr.Zero)
                {
                    return 0;
                }


                // The stats structure is filled only on a result of 1; any other result falls
                // through to 0.
                if (1 == SafeNativeMethodsV1.libvlc_media_get_stats(ptrMedia, ref mediaStats))
                {
                    return mediaStats.i_displayed_pictures;
                }


                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 设置播放器全屏
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <param name="isFullScreen"></param>
        /// <returns></returns>
        private bool SetFullScreen(IntPtr libvlc_media_player, int isFullScreen)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }

                // isFullScreen goes to libvlc unchanged; true only means the call didn't throw.
                SafeNativeMethodsV1.libvlc_set_fullscreen(libvlc_media_player, isFullScreen);
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// 设置下一帧
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <returns></returns>
        private bool media_player_next_frame(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }

                SafeNativeMethodsV1.libvlc_media_player_next_frame(libvlc_media_player);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 录制开关
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool video_toggle_record(IntPtr libvlc_media_player, string path, string name)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                byte[] file = StringHelper.ToUtf8(path);
                byte[] fileName = StringHelper.ToUtf8(name);
                // A 0 result from the native call counts as success.
                if (0 == SafeNativeMethodsV1.libvlc_video_toggle_record(libvlc_media_player, file, fileName))
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// 设置视频裁剪区域
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <param name="psz_geometry"></param>
        private void video_set_crop_geometry(IntPtr libvlc_media_player, string psz_geometry)
        {
            // The geometry string built by videoSetCropGeometry goes to libvlc as UTF-8 bytes.
            SafeNativeMethodsV1.libvlc_video_set_crop_geometry(libvlc_media_player, DrareTra.Helpers.StringHelper.ToUtf8(psz_geometry));
        }

        /// <summary>
        ///设置视频比例
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <param name="psz_aspect"></param>
        private void video_set_aspect_ratio(IntPtr libvlc_media_player, string psz_aspect)
        {
            SafeNativeMethodsV1.libvlc_video_set_aspect_ratio(libvlc_media_player, DrareTra.Helpers.StringHelper.ToUtf8(psz_aspect));
        }

        /// <summary>
        /// 设置播放视频倍数
        /// </summary>
        /// <param name="libvlc_media_player"></param>
        /// <param name="rate"></param>
        private void media_player_set_rate(IntPtr libvlc_media_player, float rate)
        {
            SafeNativeMethodsV1.libvlc_media_player_set_rate(libvlc_media_player, rate);
        }

        private void media_player_set_Adjust_Enable(IntPtr libvlc_media_player, int value)
        {
            // libvlc applies contrast, brightness, hue, saturation and gamma only while this
            // adjust filter is enabled, so Enable is set to 1 for the float setters to take
            // effect.
            SafeNativeMethodsV1.libvlc_video_set_adjust_int(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Enable, value);
        }


        private void media_player_set_Contrast(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethodsV1.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Contrast, value);
        }

        private void media_player_set_Brightness(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethodsV1.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Brightness, value);
        }

        private void media_player_set_Hue(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethodsV1.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Hue, value);
        }

        private void media_player_set_Saturation(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethodsV1.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Saturation, value);
        }

        private void media_player_set_Gamma(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethodsV1.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Gamma, value);
        }

        private void Set_Render_Window(int wndHandle)
        {
            // A zero handle, or no player, is ignored.
            if (lit != IntPtr.Zero && lmpt != IntPtr.Zero && wndHandle != 0)
            {
                SafeNativeMethodsV1.libvlc_media_player_set_hwnd(lmpt, (IntPtr)wndHandle);
            }
        }
        /// <summary>
        /// 设置字幕文字
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">文字</param>
        private void media_player_set_marquee_Text(IntPtr libvlc_media_player, byte[] value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_string(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Text, value);
        }

        /// <summary>
        /// 设置字幕颜色
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">颜色</param>
        private void media_player_set_marquee_Color(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Color, value);
        }
        /// <summary>
        /// 设置字幕显示位置
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">显示位置0~8</param>
        private void media_player_set_marquee_Position(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Position, value);
        }
        /// <summary>
        /// 设置字幕透明度
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">透明度0～255</param>
        private void media_player_set_marquee_Opacity(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Opacity, value);
        }
        /// <summary>
        /// 设置字幕左上角X轴偏移
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">X轴偏移</param>
        private void media_player_set_marquee_X(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_X, value);
        }
        /// <summary>
        /// 设置字幕左上角Y轴偏移
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">Y轴偏移</param>
        private void media_player_set_marquee_Y(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Y, value);
        }
        /// <summary>
        /// 字幕显示时间
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">字幕显示时间</param>
        private void media_player_set_marquee_Timeout(IntPtr libvlc_media_player, int value)
        {
            // The value goes to libvlc unchanged; videoSetMarqueeText does not set it.
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Timeout, value);
        }

        /// <summary>
        /// 设置字幕大小
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">字幕大小</param>
        private void media_player_set_marquee_Size(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Size, value);
        }

        /// <summary>
        /// 设置字幕开关
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">1开启0关闭</param>
        private void media_player_set_marquee_Enable(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Enable, value);
        }

        /// <summary>
        /// 字幕每隔多少s出现
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">每隔多少ms出现一次</param>
        private void media_player_set_marquee_Refresh(IntPtr libvlc_media_player, int value)
        {
            // videoSetMarqueeText sets this to 10.
            SafeNativeMethodsV1.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Refresh, value);
        }

        private void media_player_set_title(IntPtr libvlc_media_player, int title)
        {
            // The title index is passed to libvlc unchanged.
            SafeNativeMethodsV1.libvlc_media_player_set_title(libvlc_media_player, title);
        }

        /// <summary>
        /// logo路径
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">logo路径</param>
        private void media_player_set_logo_file(IntPtr libvlc_media_player, byte[] value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_string(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_file, value);
        }

        /// <summary>
        /// 是否开启logo
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">是否开启logo</param>
        private void media_player_set_logo_enable(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_enable, value);
        }

        /// <summary>
        /// logo开始播放毫秒数
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">毫秒数</param>
        private void media_player_set_logo_delay(IntPtr libvlc_media_player, int value)
        {
            // videoSetLogo leaves delay and repeat unset, so libvlc keeps whatever values it
            // already has.
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_delay, value);
        }

        /// <summary>
        /// logo透明度0～255
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">0～255</param>
        private void media_player_set_logo_opacity(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_opacity, value);
        }

        /// <summary>
        /// logo显示位置
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">显示位置0～8</param>
        private void media_player_set_logo_position(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_position, value);
        }

        /// <summary>
        /// logo重复显示次数
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">-1（一直重复）</param>
        private void media_player_set_logo_repeat(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_repeat, value);
        }

        /// <summary>
        /// logo左上角x轴偏移
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">x偏移</param>
        private void media_player_set_logo_x(IntPtr libvlc_media_player, int value)
        {

            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_x, value);
        }

        /// <summary>
        /// logo左上角y轴偏移
        /// </summary>
        /// <param name="libvlc_media_player">播放器</param>
        /// <param name="value">y偏移</param>
        private void media_player_set_logo_y(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethodsV1.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_y, value);
        }

        private unsafe mediaSize media_get_size(IntPtr libvlc_media_player)
        {
            uint width;
            uint height;
            // Reads the size of video track 0 into two locals through pointers, which is why the
            // method is unsafe.
            SafeNativeMethodsV1.libvlc_video_get_size(libvlc_media_player, 0, &width, &height);
            return new mediaSize { width = width, height = height };
        }

        private void media_add_option(IntPtr libvlc_media, byte[] value)
        {
            // Adds the option bytes to the given media; mediaAddOption converts the text to UTF-8
            // before calling this.
            SafeNativeMethodsV1.libvlc_media_add_option(libvlc_media, value);
        }
        #endregion
    }

}
