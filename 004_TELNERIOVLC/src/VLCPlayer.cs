/*
 * Wraps libvlc so that each VLCPlayer drives one video window. createPlayer builds or reuses a
 * single static libvlc instance (lit), creates a media player bound to a window handle, registers
 * the player in _vlcPlayerDict under an integer id, and attaches the static LogCallback and
 * EventCallback with marshaled id and device text as user data. Those two static callbacks recover
 * the id from that text and look up the player. They turn libvlc events and matched log lines into
 * PlayerStateChanged, volume, mute and CallBackTrigger notifications, and into
 * VLCActions.PlayerTime calls that come back to each player's OnPlayerTimeStats. playUrl or
 * playLocalVideo then load media, and Get_stats watches displayed-picture counts on its own
 * thread. Stop, OtherStop and release stop on background tasks, and release frees lit only when
 * litPlayerCount falls to zero, with mediaStatus, isOpen and m_PlayerState as the per-player state
 * these paths share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DrareTra.Enums;
using DrareTra.Helpers;
namespace TELNERIO.VLC
{
    /// <summary>
    /// Declared unsafe because LogCallback works on raw char pointers and stackalloc, and
    /// media_get_size passes the addresses of locals to libvlc. Instance state covers one media
    /// player; the libvlc instance, the id registry, the callback delegates and the startup
    /// arguments are static and shared by every instance.
    /// </summary>
    public unsafe class VLCPlayer
    {

        /// <summary>
        /// Text tag put in front of log lines. playUrl overwrites it from the URL or with
        /// "playback", so until then it holds whatever the host assigned.
        /// </summary>
        public string DeviceCode
        {
            get { return deviceCode; }
            set { deviceCode = value; }
        }

        #region "事件触发控件"
        /// <summary>
        /// VLC播放器的状态
        /// </summary>
        public event Action<PlayerStateTypeEnum> PlayerStateChanged;
        /// <summary>
        /// 视频的音量大小
        /// </summary>
        public event Action<float> VolumeStateChanged;
        /// <summary>
        /// 视频的静音状态
        /// </summary>
        public event Action<bool> MuteStateChanged;
        /// <summary>
        /// 视频的播放速度
        /// </summary>
        public event Action<float> RateStateChanged;
        /// <summary>
        /// 回调
        /// </summary>
        public event Action<object, object> CallBackTrigger;
        #endregion

        #region 字段
        /// <summary>
        /// 标识
        /// </summary>
        private int FrameLostALotTimes = 0;    //连续丢帧的次数
        /// <summary>
        /// Counts consecutive one-second Get_stats polls in which the displayed-picture count did
        /// not change. It resets to zero on every new picture and after the 60-poll alert, and is
        /// also reset by playUrl, Stop, OtherStop, release, MediaPlayer_Stop and the statsTimerStop
        /// timing event.
        /// </summary>
        private int statsrunTimer = 0;
        private string deviceCode;              //摄像头识别码
        /// <summary>
        /// Set when the libvlc startup banner line is logged for this id; the later init-to-frame
        /// timings are measured from it.
        /// </summary>
        private DateTime logstartTime;
        /// <summary>
        /// Displayed-picture count seen by the last Get_stats poll that found a change.
        /// </summary>
        private int pictureCount = 0;
        /// <summary>
        /// rtspStartTime and rtspEndTime are stamped when log lines mentioning sendOptionsCommand
        /// and sendPlayCommand arrive for this id.
        /// </summary>
        private DateTime rtspStartTime;
        private DateTime rtspEndTime;
        private DateTime firstFrameTime;
        /// <summary>
        /// Set at the start of every playUrl call.
        /// </summary>
        private DateTime initTime;
        /// <summary>
        /// Window handle given to createPlayer; playUrl reuses it to rebuild the media player after
        /// release has zeroed lmpt.
        /// </summary>
        private IntPtr vlchandle;
        /// <summary>
        /// Name of the last failure state (Offline, Lost, Cantdecode or MediaPlayerError) recorded
        /// by the callbacks. EventCallback reads it to hold back MediaPlayerStopped and
        /// MediaPlayerError notifications, and playUrl clears it for each new stream.
        /// </summary>
        private string m_PlayerState;
        /// <summary>
        /// Carries this player's id and device code. Its ToString text is copied to native memory
        /// and handed to libvlc as callback user data, which the callbacks split on '|' to find the
        /// "id:" and "DeviceCode" parts.
        /// </summary>
        private libvlc_event_para eventPara;
        /// <summary>
        /// Maps the id given to createPlayer to its player. Both static callbacks use it through
        /// GetVLCPlayer, and a second createPlayer with the same id replaces the earlier entry.
        /// </summary>
        public static Dictionary<int, VLCPlayer> _vlcPlayerDict = new Dictionary<int, VLCPlayer>();
        /// <summary>
        /// Size in chars of the stack buffer that LogCallback formats each libvlc message into.
        /// </summary>
        private const int BUFFER_SIZE = 10240;  //日志输出分配内存大小
        private static Mutex mut = new Mutex();
        /// <summary>
        /// 播放器对象
        /// </summary>
        public static IntPtr lit = IntPtr.Zero;
        /// <summary>
        /// How many players have a media player on lit; release frees lit only with the last one.
        /// </summary>
        private static int litPlayerCount = 0;
        /// <summary>
        /// These delegates are kept in static fields so the garbage collector cannot collect them
        /// while libvlc still holds the function pointers made from them.
        /// </summary>
        internal static unsafe InternalLogCallback LogCallbackHandle = new InternalLogCallback(LogCallback);
        internal static InternalEventCallback EventCallbackHandle = new InternalEventCallback(EventCallback);

        #region 播放器和媒体状态
        /// <summary>
        /// 视频播放是否已经打开
        /// </summary>
        private bool isOpen = false;
        /// <summary>
        /// 视频播放的状态
        /// </summary>
        private VLCActions.MediaStatusEnum mediaStatus = VLCActions.MediaStatusEnum.none;
        /// <summary>
        /// 播放器对象
        /// </summary>
        private IntPtr lmpt = IntPtr.Zero;
        /// <summary>
        /// 媒体对象
        /// </summary>
        private IntPtr lmt = IntPtr.Zero;
        /// <summary>
        /// The last stop queued by MediaPlayer_Stop; release waits for it before freeing the player.
        /// </summary>
        private Task stopTask;
        #endregion
        #endregion

        #region 视频播放方法
        //播放参数
        static string[] arguments;
        /// <summary>
        /// Id of this player, -2 until createPlayer stores the real one. It keys _vlcPlayerDict and
        /// is the filter in OnPlayerTimeStats.
        /// </summary>
        int squareNumber = -2;
        /// <summary>
        /// Registers the player, creates the shared libvlc instance on first use, creates a media
        /// player that draws into handle, and attaches the event callback. arg is kept statically
        /// so that playUrl can call this method again later.
        /// </summary>
        public void createPlayer(IntPtr handle, string[] arg,int id)
        {
            LogHelper.WriteLog("[" + DeviceCode + "]:createPlayer：" + id + arg?.ToString(), LogType.VLCPlayer);
            // arguments is static, so the last call's array is what any later playUrl rebuild
            // uses, for every player.
            arguments = arg;
            squareNumber = id;
            // Added, not assigned, so every player gets its timing notifications; removed first so a
            // createPlayer repeated by playUrl does not add it twice.
            VLCActions.PlayerTimeHandler -= OnPlayerTimeStats;
            VLCActions.PlayerTimeHandler += OnPlayerTimeStats;
            // A later player created with the same id replaces the earlier one, so callbacks for
            // that id reach only the newest.
            if (_vlcPlayerDict.ContainsKey(id))
            {
                _vlcPlayerDict[id] = this;
            }
            else
            {
                _vlcPlayerDict.Add(id, this);
            }

            // Only the first player, or the first after release freed the instance, builds lit;
            // later calls reuse it and their arg is not applied to it.
            if (lit == IntPtr.Zero)
            {
                lit = Create_Media_Instance(arg);//创建VLC视频控件
            }

            // Until playUrl parses a real code, the device code text is just the id; for example
            // id 3 gives "3".
            eventPara.id = id;
            eventPara.DeviceCode = id + "";
            // This block stays with libvlc as the user data of the log callback and of every
            // player event attached below, so those callbacks can map back to this id.
            IntPtr Data = Marshal.StringToHGlobalAnsi(eventPara.ToString());

            // Logging is set on the shared instance, not per player. Each call therefore replaces
            // the callback data for all players, and log lines carry the id of whichever player
            // set it last.
            if (lit != IntPtr.Zero)
                SafeNativeMethods.libvlc_log_set(lit, LogCallbackHandle, Data);//打印日志
                                                                          //这里设置了回调方法

            vlchandle = handle;
            // Returns IntPtr.Zero when lit or handle is zero, or when libvlc cannot create a
            // player.
            lmpt = Create_MediaPlayer(lit, handle);//打开视频播放器

            // On failure the player stays registered in _vlcPlayerDict but gets no events and is
            // not counted in litPlayerCount.
            if (lit == IntPtr.Zero || lmpt == IntPtr.Zero)
            {
                return;
            }
            // Counted only once both handles exist. This matches release, which returns before its
            // decrement when either handle is zero.
            Interlocked.Increment(ref litPlayerCount);

            // All 30 attachments below share EventCallbackHandle and the same Data, so
            // EventCallback tells players apart only by the id inside that text.
            IntPtr mpem = SafeNativeMethods.libvlc_media_player_event_manager(lmpt);

            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerMediaChanged, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerNothingSpecial, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerOpening, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerBuffering, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerPlaying, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerPaused, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerStopped, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerForward, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerBackward, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerEndReached, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerEncounteredError, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerTimeChanged, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerPositionChanged, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerSeekableChanged, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerPausableChanged, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerTitleChanged, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerSnapshotTaken, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerLengthChanged, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerVout, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerScrambledChanged, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerESAdded, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerESDeleted, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerESSelected, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerCorked, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerUncorked, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerMuted, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerUnmuted, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerAudioVolume, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerAudioDevice, EventCallbackHandle, Data);
            SafeNativeMethods.libvlc_event_attach(mpem, EventType.MediaPlayerChapterChanged, EventCallbackHandle, Data);
        }

        /// <summary>
        /// Handles the process-wide VLCActions.PlayerTimeHandler event. Every registered player
        /// receives every call and acts only when frame equals its own squareNumber. It stamps the
        /// RTSP and frame timing points, logs their differences in seconds, counts frame-loss
        /// warnings and applies the stop states that the static callbacks route here.
        /// </summary>
        void OnPlayerTimeStats(int frame, VLCActions.PlayerTimeTypeEnum type, DateTime time, string deviceCodestr)
        {
            if (frame == squareNumber)
            {
                switch (type)
                {
                    case VLCActions.PlayerTimeTypeEnum.rtspStartTime:
                        rtspStartTime = DateTime.Now; break;
                    case VLCActions.PlayerTimeTypeEnum.rtspEndTime:
                        rtspEndTime = DateTime.Now;
                        // Seconds between the OPTIONS and PLAY log markers; stamps taken 1.2 s and
                        // 1.7 s after a common start log 0.5.
                        TimeSpan rtsptimen = rtspEndTime.Subtract(rtspStartTime);
                        LogHelper.WriteLog("[" + deviceCodestr + "]:sendOptionsCommand to sendPlayCommand:" + rtsptimen.TotalSeconds, LogType.VLCPlayer); break;
                    case VLCActions.PlayerTimeTypeEnum.firstFrameTime:
                        firstFrameTime = DateTime.Now;
                        TimeSpan firstimen = firstFrameTime.Subtract(rtspEndTime);
                        TimeSpan firstimenR = firstFrameTime.Subtract(rtspStartTime);
                        TimeSpan firstimenL = firstFrameTime.Subtract(logstartTime);
                        LogHelper.WriteLog("[" + deviceCodestr + "]:sendPlayCommand to first i frame:" + firstimen.TotalSeconds + ",sendOptionsCommand to first i frame: " + firstimenR.TotalSeconds + ",init to first i frame:" + firstimenL.TotalSeconds, LogType.VLCPlayer); break;
                    // VPS, PPS and SPS arrivals each log three intervals, measured from
                    // firstFrameTime, rtspEndTime and logstartTime.
                    case VLCActions.PlayerTimeTypeEnum.vpsFrameTime:
                        DateTime vpsTime = DateTime.Now;
                        TimeSpan vpsimen = vpsTime.Subtract(firstFrameTime);
                        TimeSpan vpsimenR = vpsTime.Subtract(rtspEndTime);
                        TimeSpan vpsimenL = vpsTime.Subtract(logstartTime);
                        LogHelper.WriteLog("[" + deviceCodestr + "]:first i frame to VPS arrive:" + vpsimen.TotalSeconds + ",sendOptionsCommand to VPS arrive: " + vpsimenR.TotalSeconds + ",init to VPS arrive:" + vpsimenL.TotalSeconds, LogType.VLCPlayer); break;
                    case VLCActions.PlayerTimeTypeEnum.ppsFrameTime:
                        DateTime ppsTime = DateTime.Now;
                        TimeSpan ppsimen = ppsTime.Subtract(firstFrameTime);
                        TimeSpan ppsimenR = ppsTime.Subtract(rtspEndTime);
                        TimeSpan ppsimenL = ppsTime.Subtract(logstartTime);
                        LogHelper.WriteLog("[" + deviceCodestr + "]:first i frame to PPS arrive:" + ppsimen.TotalSeconds + ",sendOptionsCommand to PPS arrive: " + ppsimenR.TotalSeconds + ",init to PPS arrive:" + ppsimenL.TotalSeconds, LogType.VLCPlayer); break;
                    case VLCActions.PlayerTimeTypeEnum.spsFrameTime:
                        DateTime spsTime = DateTime.Now;
                        TimeSpan spsimen = spsTime.Subtract(firstFrameTime);
                        TimeSpan spsimenR = spsTime.Subtract(rtspEndTime);
                        TimeSpan spsimenL = spsTime.Subtract(logstartTime);
                        LogHelper.WriteLog("[" + deviceCodestr + "]:first i frame to SPS arrive:" + spsimen.TotalSeconds + ",sendOptionsCommand to SPS arrive: " + spsimenR.TotalSeconds + ",init to SPS arrive:" + spsimenL.TotalSeconds, LogType.VLCPlayer); break;
                    case VLCActions.PlayerTimeTypeEnum.logstartTime:
                        logstartTime = DateTime.Now; break;
                    // Time from the startup banner to the video output event, logged with
                    // TimeSpan's default formatting instead of seconds.
                    case VLCActions.PlayerTimeTypeEnum.VoutTime:
                        DateTime voutTime = DateTime.Now;
                        TimeSpan ts = voutTime.Subtract(logstartTime);
                        LogHelper.WriteLog("[" + deviceCodestr + "]--------打开播放器到画面输出的耗时::" + ts);
                        break;
                    // LogCallback sends this for each dropped-frame warning and sends
                    // InitFrameLostALotTimes for most other log lines of this id, so the count
                    // covers warnings in a row. The sixth warning in a row raises VLCFrameLost and
                    // restarts the count.
                    case VLCActions.PlayerTimeTypeEnum.FrameLostALotTimes:
                        FrameLostALotTimes++;
                        if (FrameLostALotTimes > 5)
                        {
                            // Looks the player up by id instead of using this, so the event goes
                            // to whichever player is registered under that id.
                            VLCPlayer vlc = GetVLCPlayer(frame);
                            vlc?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.VLCFrameLost);
                            LogHelper.WriteLog("[" + deviceCodestr + "]:丢帧过多", LogType.VLCPlayer);
                            FrameLostALotTimes = 0;
                        }
                        break;
                    case VLCActions.PlayerTimeTypeEnum.InitFrameLostALotTimes:
                        FrameLostALotTimes = 0;
                        break;

                    // Sent after the open, no-data and decoder failures and at end or error. It
                    // resets only the still-picture counter; Get_stats keeps polling as long as
                    // mediaStatus stays play.
                    case VLCActions.PlayerTimeTypeEnum.statsTimerStop:
                        statsrunTimer = 0;
                        break;
                   
                    case VLCActions.PlayerTimeTypeEnum.stopTimerStop:
                        mediaStatus = VLCActions.MediaStatusEnum.stop;
                        break;
                    default:
                        break;
                }
            }
            
        }

        /// <summary>
        /// 是自身对应的窗体是否已经连接
        /// </summary>
        /// <returns></returns>
        public bool VideoIsOpen()
        {
            // True after a play call whose libvlc_media_player_play succeeded. Stop paths set it
            // false before the stop has actually completed.
            return isOpen;
        }
        /// <summary>
        /// 启动播放视频
        /// </summary>
        /// <param name="url">视频的链接</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool playUrl(String url)
        {
            // Once release has zeroed lmpt, the player is rebuilt from the saved handle, the
            // static arguments and the id, then given 300 ms before media is loaded.
            if (lmpt == IntPtr.Zero )
            {
                createPlayer(vlchandle, arguments,squareNumber);
                Thread.Sleep(300);
            }
            LogHelper.WriteLog("[" + DeviceCode + "]:playUrl：" + url, LogType.VLCPlayer);
            initTime = DateTime.Now;
            LogHelper.WriteLog("url:" + url + "----playUrl:", LogType.VLCPlayer);
            // Any URL containing "rtsp" takes its device code from the text before the query;
            // every other URL is tagged "playback".
            if (url.Contains("rtsp"))
            {
                // Takes the 15 characters that end two before the '?'; with '?' at index 40 the
                // code is characters 23 to 37. The '?' must be at index 17 or later or Substring
                // throws, and an RTSP URL without a query keeps the previous DeviceCode.
                if (url.IndexOf("?") != -1)
                    DeviceCode = url.Substring(url.IndexOf("?") - 17, 15);
            }
            else
            {
                DeviceCode = "playback";
            }
            eventPara.DeviceCode = DeviceCode;
            // A fresh copy of the parameters with the new device code. The log callback is unset
            // and set again below so libvlc switches to it, while player events keep the data from
            // createPlayer.
            IntPtr Data = Marshal.StringToHGlobalAnsi(eventPara.ToString());
            if (lit != IntPtr.Zero)
                SafeNativeMethods.libvlc_log_unset(lit);
            // play is the status that Get_stats loops on; the caller starts that loop separately.
            mediaStatus = VLCActions.MediaStatusEnum.play;
            statsrunTimer = 0;
            // A failure recorded for the previous stream does not hide this stream's stop or error.
            m_PlayerState = null;
            if (lit != IntPtr.Zero)
                SafeNativeMethods.libvlc_log_set(lit, LogCallbackHandle, Data);//打印日志

             // isOpen reflects only whether libvlc accepted play. A stream that fails later is
             // reported through the callbacks.
             isOpen = NetWork_Media_Play(lit, lmpt, url);
            return isOpen;
        }
        /// <summary>
        /// Plays on the existing player without rebuilding it, updating the device code, resetting
        /// state or touching the log callback.
        /// </summary>
        public bool playUrl2(String url)
        {
           

            isOpen = NetWork_Media_Play(lit, lmpt, url);
            return isOpen;
        }
        /// <summary>
        /// 启动播放视频
        /// </summary>
        /// <param name="path">本地视频的路径</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool playLocalVideo(String path)
        {
            isOpen = Local_Media_Play(lit, lmpt, path);
            return isOpen;
        }
        /// <summary>
        /// 停止播放视频
        /// </summary>
        public bool? release()
        {
            try
            {
                // Unsubscribed first so that timing events arriving during shutdown no longer
                // reach this player.
                VLCActions.PlayerTimeHandler -= OnPlayerTimeStats;
                mediaStatus = VLCActions.MediaStatusEnum.stopping;
                statsrunTimer = 0;
                if (lit != IntPtr.Zero)
                {

                    // Unsets logging on the shared instance, so other players' log lines stop too
                    // until one of them calls playUrl or createPlayer again.
                    SafeNativeMethods.libvlc_log_unset(lit);
                }
                if (lmpt == IntPtr.Zero || lit == IntPtr.Zero)
                {
                    return null;
                }
                LogHelper.WriteLog("vlcplayer-release", LogType.VLCPlayer);
                // A stop queued earlier by Stop or OtherStop is waited for as well.
                stopTask?.Wait();
                // MediaPlayer_Stop replaces stopTask with a new task, and the second Wait blocks
                // until that stop has finished, before any handle is freed.
                MediaPlayer_Stop(lmpt);
                stopTask?.Wait();
                // lit is static and shared with every other player, so only the last one frees it.
                if (Interlocked.Decrement(ref litPlayerCount) == 0)
                    Release_Media_Instance(lit);
                // Zeroes lmpt, so a later playUrl rebuilds the player through createPlayer.
                Release_MediaPlayer(lmpt);
                return true;
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.GetBaseException().Message, LogType.Error);
                return false;
            }

        }
        /// <summary>
        /// 判断是否正在播放视频
        /// </summary>
        /// <returns>成功返回true，失败返回false</returns>
        public bool IsPlaying()
        {
            if (isOpen)
            {
                return MediaPlayer_IsPlaying(lmpt);
            }
            return false;
        }
        /// <summary>
        /// stop后释放播放器线程
        /// </summary>
        /// <returns></returns>
        public bool Stop()
        {
            LogHelper.WriteLog("VlcPlayer--Stop 标识：" + DeviceCode, LogType.Info);
            statsrunTimer = 0;
            mediaStatus = VLCActions.MediaStatusEnum.stopping;
            return MediaPlayer_Stop(lmpt);
        }
        /// <summary>
        /// 停止播放视频，异步做停止，用于切换视频
        /// </summary>
        public void OtherStop()
        {
            statsrunTimer = 0;
            LogHelper.WriteLog("VlcPlayer--OtherStop 标识：" + DeviceCode, LogType.Info);
            stopTask = Task.Run(() =>
            {
                // Reads lmpt when the task runs, not when the task was queued.
                SafeNativeMethods.libvlc_media_player_stop(lmpt);
            });
            isOpen = false;
        }
        /// <summary>
        /// 暂停播放视频
        /// </summary>
        /// <returns>成功返回true，失败返回false</returns>
        public bool Pause()
        {
            if (isOpen)
            {
                if (lmpt != IntPtr.Zero && lit != IntPtr.Zero)
                {
                    // mediaStatus becomes pause even when the stream cannot pause. That also ends a
                    // running Get_stats loop.
                    mediaStatus = VLCActions.MediaStatusEnum.pause;
                    LogHelper.WriteLog("暂停播放");
                    LogHelper.WriteLog("暂停播放", LogType.Debug);
                    return MediaPlayer_Pause(lmpt);
                }
            }
            else
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// 设置是否静音
        /// </summary>
        /// <param name="status">1静音，0不静音</param>
        public void setMute(int status)
        {
            SafeNativeMethods.libvlc_audio_set_mute(lmpt, status);
        }
        /// <summary>
        /// 获取是否静音状态
        /// </summary>
        /// <returns>0不静音，1静音，-1获取静音失败</returns>
        public int getMute()
        {
            return SafeNativeMethods.libvlc_audio_get_mute(lmpt);
        }
        /// <summary>
        /// 切换静音状态
        /// </summary>
        public void toggleMute()
        {
            SafeNativeMethods.libvlc_audio_toggle_mute(lmpt);
        }
        /// <summary>
        /// 获取视频长度
        /// </summary>
        /// <returns>成功返回所获取到的长度，失败返回-1</returns>
        public long getVideoDuration()
        {
            if (isOpen)
            {
                SafeNativeMethods.libvlc_media_parse(lmt);
                return SafeNativeMethods.libvlc_media_get_duration(lmt);
            }
            return -1;
        }
        /// <summary>
        /// 获取视频播放到的位置
        /// </summary>
        /// <returns>成功返回所获取到的播放位置，失败返回-1</returns>
        public long getVideoTime()
        {
            if (isOpen)
            {
                return SafeNativeMethods.libvlc_media_player_get_time(lmpt);
            }
            return -1;
        }

        /// <summary>
        /// 设置视频播放位置
        /// </summary>
        /// <param name="time">需要跳转到的视频时间</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool setVideoTime(long time)
        {
            if (isOpen)
            {
                SafeNativeMethods.libvlc_media_player_set_time(lmpt, time);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 快进视频
        /// </summary>
        /// <param name="time">需要快进的视频时间</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool fastForward(long time)
        {
            if (isOpen)
            {
                long currentTime = SafeNativeMethods.libvlc_media_player_get_time(lmpt);
                SafeNativeMethods.libvlc_media_player_set_time(lmpt, currentTime + time);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 快退视频
        /// </summary>
        /// <param name="time">需要快退到的视频时间</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool fastBackward(long time)
        {
            if (isOpen)
            {
                long currentTime = SafeNativeMethods.libvlc_media_player_get_time(lmpt);
                SafeNativeMethods.libvlc_media_player_set_time(lmpt, currentTime - time);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取视频音量
        /// </summary>
        /// <returns>返回获取到的视频音量，失败返回-1</returns>
        public int getVideoVolume()
        {
            return SafeNativeMethods.libvlc_audio_get_volume(lmpt);
            
        }
        /// <summary>
        /// 设置视频音量
        /// </summary>
        /// <param name="volumn">视频音量值。范围为0-100</param>
        public void setVideoVolume(int volumn)
        {
            SafeNativeMethods.libvlc_audio_set_volume(lmpt, volumn);
        }
        /// <summary>
        /// 判断视频是否可以播放
        /// </summary>
        /// <returns>成功返回1，失败返回0，异常返回-1</returns>
        public int videoCanPlay()
        {
            if (isOpen)
            {
                return SafeNativeMethods.libvlc_media_player_will_play(lmpt);
            }
            return -1;
        }
        /// <summary>
        /// 返回本媒体对象的状态
        /// </summary>
        /// <returns>媒体对象的状态 如果加载完成则返回 libvlc_state_t.SUCCESS</returns>
        public libvlc_state_t mediaGetState()
        {
            if (isOpen)
            {
                return SafeNativeMethods.libvlc_media_get_state(lmt);
            }
            return libvlc_state_t.ERROR;
        }
        /// <summary>
        /// 让视屏截图功能
        /// </summary>
        /// <param name="path">截图的地址</param>
        /// <param name="name">截图的名字 需要带后缀 比如xx.png</param>
        /// <returns>成功返回 true</returns>
        public bool videoTakeSnapShot(string path, string name)
        {
            if (isOpen)
            {
                return TakeSnapShot(lmpt, path, name);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 是否设置视频全屏
        /// </summary>
        /// <param name="isFullScreen">0不允许全屏 1允许全屏</param>
        /// <returns>成功返回true</returns>
        public bool videoSetFullScreen(int isFullScreen)
        {
            if (isOpen)
            {
                return SetFullScreen(lmpt, isFullScreen);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 在视频窗口移动到下一帧
        /// </summary>
        /// <returns>成功返回true</returns>
        public bool videoNextFrame()
        {
            if (isOpen)
            {
                return media_player_next_frame(lmpt);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 录制视频
        /// </summary>
        /// <param name="path">录制视频的路径</param>
        /// <param name="name">录制视频的名字</param>
        /// <returns>失败返回false，成功返回true</returns>
        public bool videoToggleRecord(string path, string name)
        {
            if (isOpen)
            {
                return video_toggle_record(lmpt, path, name);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 设置视屏的字幕
        /// </summary>
        /// <param name="name">字幕的内容</param>
        /// <param name="position">字幕的位置</param>
        /// <param name="size">字幕的大小</param>
        /// <returns>成功返回true</returns>
        public bool videoSetMarqueeText(string name, int position, int size)
        {
            try
            {
                media_player_set_marquee_Enable(lmpt, 1);
                // The text goes to libvlc as UTF-8 bytes.
                media_player_set_marquee_Text(lmpt, StringHelper.ToUtf8(name));
                // 16777215 is 0xFFFFFF as an RGB integer.
                media_player_set_marquee_Color(lmpt, 16777215); //白色
                media_player_set_marquee_Position(lmpt, position);
                media_player_set_marquee_Opacity(lmpt, 255);
                // An offset of 20 pixels from the chosen position on each axis.
                media_player_set_marquee_X(lmpt, 20);
                media_player_set_marquee_Y(lmpt, 20);
                media_player_set_marquee_Size(lmpt, size);
                // Refresh period passed to libvlc, in milliseconds.
                media_player_set_marquee_Refresh(lmpt, 10);
                Console.WriteLine("设置字幕完成！" + name);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// 设置视屏的LOGO
        /// </summary>
        /// <param name="name">logo的路径</param>
        /// <param name="position">logo的位置</param>
        /// <returns>成功返回true</returns>
        public bool videoSetLogo(string name, int position)
        {
            if (isOpen)
            {
                media_player_set_logo_enable(lmpt, 1);
                byte[] logo = StringHelper.ToUtf8(name);
                media_player_set_logo_file(lmpt, logo);
                media_player_set_logo_position(lmpt, position);
                media_player_set_logo_opacity(lmpt, 255);
                media_player_set_logo_x(lmpt, 0);
                media_player_set_logo_y(lmpt, 0);
                Console.WriteLine("设置LOGO完成！" + name);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 视频区域
        /// </summary>
        /// <returns></returns>
        public bool videoSetCropGeometry(long length, long width, long x, long y)
        {
            if (isOpen)
            {
                string geometry = length + "x" + width + "+" + x + "+" + y;
                LogHelper.WriteLog(geometry);
                video_set_crop_geometry(lmpt, geometry);
                return true;
            }
            return false;

        }
        /// <summary>
        /// 转换视频格式
        /// </summary>
        public void ConvertVideo(string ipf, string opf)
        {
            string inputPath = ipf;//输入文件的地址
            string outputPath = opf;//输出文件的地址
            Process p = new Process();
            try
            {
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.FileName = "ffmpeg.exe";
                // Each path is quoted by QuoteArgument, so spaces and quotes survive as one
                // argument each.
                p.StartInfo.Arguments = "-i " + QuoteArgument(inputPath) + " " + QuoteArgument(outputPath);
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardInput = true;
                p.Start();
                p.StandardInput.AutoFlush = true;
                p.WaitForExit();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// 将参数加上引号并转义，作为单独的命令行参数传递
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // Null or empty becomes a pair of quotes, so the argument is still passed.
            if (string.IsNullOrEmpty(value))
            {
                return "\"\"";
            }
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    sb.Append('\\', backslashes * 2 + 1);
                    sb.Append('"');
                }
                else
                {
                    sb.Append('\\', backslashes);
                    sb.Append(c);
                }
                backslashes = 0;
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }
        /// <summary>
        /// 设置视频的宽高
        /// </summary>
        /// <param name="psz_aspect">宽高值</param>
        /// <returns>成功返回tru</returns>
        public bool videoSetAspectRatio(string psz_aspect)
        {
            if (isOpen)
            {
                video_set_aspect_ratio(lmpt, psz_aspect);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 设置播放速度
        /// </summary>
        /// <param name="rate">速度的数值</param>
        /// <returns>成功返回true</returns>
        public bool mediaPlayerSetRate(float rate)
        {
            if (isOpen)
            {
                media_player_set_rate(lmpt, rate);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取当前的分辨率
        /// </summary>
        /// <returns>返回值包含宽高</returns>
        public mediaSize mediaGetSize()
        {
            if (isOpen)
            {
                return media_get_size(lmpt);
            }
            return new mediaSize()
            {
                width = 0,
                height = 0
            };
        }
        /// <summary>
        /// 添加视频选项
        /// </summary>
        /// <param name="option">要添加的选项</param>
        /// <returns>成功返回true</returns>
        public bool mediaAddOption(string option)
        {
            if (isOpen)
            {
                media_add_option(lmt, StringHelper.ToUtf8(option));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves video output to another window through Set_Render_Window.
        /// </summary>
        public void SetRenderWindow(IntPtr wndHandle)
        {
            Set_Render_Window((int)wndHandle);
        }

        /// <summary>
        /// VLC日志回调
        /// </summary>
        internal static unsafe void LogCallback(IntPtr data, libvlc_log_level level, ref libvlc_log_t ctx, char* fmt, char* args)
        {
            // stackalloc of 10240 chars gives 20480 bytes. vsprintf writes single-byte text into
            // it and returns the byte count, which PtrToStringAnsi reads back.
            char* Content = stackalloc char[BUFFER_SIZE];
            int len = SafeNativeMethods.vsprintf(Content, fmt, args); //将格式化日志拷贝到日志信息
            string LogCont = Marshal.PtrToStringAnsi(new IntPtr(Content), len);//将日志信息转换为字符串 
            string devicecode = "";
            int id = 0;
            if (data != IntPtr.Zero)
            {
                // Same '|' format that EventCallback parses: the "id:" part gives the number, and
                // any part containing DeviceCode gives the text after its first colon. An
                // unparsable id throws into the catch below, which skips the state handling.
                string str = Marshal.PtrToStringAnsi(data);

                try
                {
                    if (!string.IsNullOrEmpty(str))
                    {
                        string[] result = str.Split('|');
                        foreach (string c in result)
                        {
                            if (c.StartsWith("id:"))
                            {
                                string d = c.Substring(c.IndexOf(":") + 1);
                                id = Convert.ToInt32(d);
                            }
                            else if (c.Contains("DeviceCode"))
                            {
                                devicecode = c.Substring(c.IndexOf(":") + 1);
                            }
                            else { continue; }
                        }
                        // Null when no player is registered under id, which stays 0 if no id part
                        // was found.
                        VLCPlayer currentvlc = GetVLCPlayer(id);
                        #region "视频状态"
                        // First chain, for state-changing lines: at most one of these four
                        // patterns acts per line. Any line that matches none of them resets the
                        // frame-loss count through InitFrameLostALotTimes.
                        if (LogCont.Contains("More than 11 late frames, dropping frame"))//丢帧过多
                        {
                            VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.FrameLostALotTimes, DateTime.Now, devicecode);
                        }
                        else if (LogCont.Contains("VLC media player - 3.0.8 Vetinari"))//初始化播放器日志
                        {
                            VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.logstartTime, DateTime.Now, devicecode);

                            
                        }
                        else if (LogCont.Contains("VLC is unable to open the MRL"))//无法打开URL
                        {
                            VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.statsTimerStop, DateTime.Now, devicecode);
                            // Offline recorded here holds back EventCallback's later
                            // MediaPlayerStopped and MediaPlayerError notifications for this
                            // stream.
                            currentvlc.m_PlayerState = PlayerStateTypeEnum.Offline.ToString() ;
                            currentvlc?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Offline);
                            LogHelper.WriteLog("[" + devicecode + "]:打开url失败"); 
                        }
                        else if (LogCont.Contains("no data received in 10s"))//10s没收到新的数据
                        {
                            VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.statsTimerStop, DateTime.Now, devicecode);
                            // Lost and Cantdecode are recorded too, but EventCallback checks only
                            // Offline and MediaPlayerError, so a later stop or error event is
                            // still reported.
                            currentvlc.m_PlayerState = PlayerStateTypeEnum.Lost.ToString();
                            currentvlc?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Lost);
                            LogHelper.WriteLog("[" + devicecode + "]:没收到新数据"); 
                        }
                        else if (LogCont.Contains("could not create decoder"))
                        {
                            VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.statsTimerStop, DateTime.Now, devicecode);
                            currentvlc.m_PlayerState = PlayerStateTypeEnum.Cantdecode.ToString();
                            currentvlc?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Cantdecode);
                            LogHelper.WriteLog("[" + devicecode + "]:无法打开解码器"); 
                        }
                        else
                        {
                            VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.InitFrameLostALotTimes, DateTime.Now, devicecode);
                        }
                        if (LogCont.Contains("Stream buffering done"))
                        {
                            LogHelper.WriteLog("[" + devicecode + "]:" + LogCont);
                        }
                        else if (LogCont.Contains("sendOptionsCommand"))
                        {
                            VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.rtspStartTime, DateTime.Now, devicecode);
                        }
                        else if (LogCont.Contains("sendPlayCommand"))
                        {
                            VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.rtspEndTime, DateTime.Now, devicecode);
                        }
                        else if (LogCont.Contains("first  I frame receive"))
                        {
                            VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.firstFrameTime, DateTime.Now, devicecode);
                        }
                        else if (LogCont.Contains("VPS arrive"))
                        {
                            VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.vpsFrameTime, DateTime.Now, devicecode);
                        }
                        else if (LogCont.Contains("PPS arrive"))
                        {
                            VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.ppsFrameTime, DateTime.Now, devicecode);
                        }
                        else if (LogCont.Contains("SPS arrive"))
                        {
                            VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.spsFrameTime, DateTime.Now, devicecode);
                        }
                        else if (LogCont.Contains("using vout display module"))//打开稳定输出日志
                        {
                            LogHelper.WriteLog("[" + devicecode + "]:" + LogCont);
                        }
                        else if (LogCont.Contains("vout"))//打开稳定输出日志
                        {
                            LogHelper.WriteLog("[" + devicecode + "]:" + LogCont);
                            
                        }
                        #endregion
                    }
                }
                catch (Exception e)
                {
                    LogHelper.WriteLog("[Exception]:" + e.Message, LogType.VLCPlayer);
                }
            }
            // Runs even when data is zero, with an empty device code; these two patterns also go
            // to the VLCPlayer log.
            if (LogCont.Contains("VLC media player"))
            {
                LogHelper.WriteLog("[" + devicecode + "]:" + LogCont, LogType.VLCPlayer);
            }
            else if (LogCont.Contains("avcodec_send_packet critical error"))
            {
                LogHelper.WriteLog("[" + devicecode + "]:" + LogCont, LogType.VLCPlayer);
            }
            // Every line is logged once more at the level libvlc gave; levels outside these four
            // are not.
            switch (level)
            {
                case libvlc_log_level.LIBVLC_DEBUG:
                    LogHelper.WriteLog("[" + devicecode + "]:" + LogCont, LogType.Debug);
                    break;
                case libvlc_log_level.LIBVLC_NOTICE:
                    LogHelper.WriteLog("[" + devicecode + "]:" + LogCont, LogType.Info);
                    break;
                case libvlc_log_level.LIBVLC_WARNING:
                    LogHelper.WriteLog("[" + devicecode + "]:" + LogCont, LogType.Warn);
                    break;
                case libvlc_log_level.LIBVLC_ERROR:
                    LogHelper.WriteLog("[" + devicecode + "]:" + LogCont, LogType.Error);
                    break;
            }
        }


        /// <summary>
        /// VLC事件回调
        /// </summary>
        internal static void EventCallback(ref libvlc_event_t evt, IntPtr userData)
        {
            string str = Marshal.PtrToStringAnsi(userData);
            int id = 0;
            string devicecode = "";
            try
            {
                // A null or empty string leaves id 0 and an empty device code; a bad id number is
                // logged and the lookup still runs.
                if (!string.IsNullOrEmpty(str))
                {
                    string[] result = str.Split('|');
                    foreach (string c in result)
                    {
                        if (c.StartsWith("id:"))
                        {
                            string d = c.Substring(c.IndexOf(":") + 1);
                            id = Convert.ToInt32(d);
                        }
                        else if (c.Contains("DeviceCode"))
                        {
                            devicecode = c.Substring(c.IndexOf(":") + 1);
                        }
                        else { continue; }
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("EventCallback"+e.Message+e.StackTrace);
            }

            // Null for ids that are not registered.
            VLCPlayer vlc = GetVLCPlayer(id);
            switch (evt.type)
            {
                case EventType.MediaMetaChanged:
                    break;
                case EventType.MediaSubItemAdded:
                    break;
                case EventType.MediaDurationChanged:
                    break;
                case EventType.MediaParsedChanged:
                    LogHelper.WriteLog("[" + devicecode + "]----MediaParsedChangedCallback:");
                    // After notifying the host, this blocks the libvlc event thread for 350 ms.
                    VLCActions.MediaParsedChangedEnd(id);
                    vlc?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.MediaParsedChanged);
                    Thread.Sleep(350);
                    break;
                case EventType.MediaFreed:
                    break;
                case EventType.MediaStateChanged:
                    break;
                case EventType.MediaSubItemTreeAdded:
                    break;
                //当Media对象同播放器产生关
                case EventType.MediaPlayerMediaChanged:
                    break;
                //场景什么都不是
                case EventType.MediaPlayerNothingSpecial:
                    break;
                //表示打开URL过程中
                case EventType.MediaPlayerOpening:
                    LogHelper.WriteLog("[" + devicecode + "]----MediaPlayerOpeningCallback::");
                    break;
                //启动视频流缓冲过程中 
                case EventType.MediaPlayerBuffering:
                    if (evt.MediaDescriptor.media_player_buffering.new_cache == 100f)
                    {

                    }
                    break;
                //当视频播放时发生的事件(有定制变化的时候回触发)
                case EventType.MediaPlayerPlaying:
                    LogHelper.WriteLog("[" + devicecode + "]----MediaPlayerPlayingCallback::");
                    System.Console.WriteLine("PlayingEventCallback");
                    // Playing is reported as Open; Living comes later, from the vout event.
                    vlc?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Open);
                    break;
                //视频播放过程中流被暂停(每暂停一次触动一次这事件,(连续不断的暂停会触动好几次事件))
                case EventType.MediaPlayerPaused:
                    LogHelper.WriteLog("[" + devicecode + "]----MediaPlayerPaused");
                    vlc?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.MediaPlayerPaused);
                    break;
                //视频播放丢失（这里的丢失指的是VLC控件会在open的上下文中重置为null或者视频文件被删除）
                case EventType.MediaPlayerStopped:
                    // stopTimerStop sets mediaStatus to stop, which ends the Get_stats loop.
                    VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.stopTimerStop, DateTime.Now, devicecode);
                    LogHelper.WriteLog("[" + devicecode + "]停止错误回调MediaPlayerStopped", LogType.Info);
                    // Held back when this stream has already failed as MediaPlayerError or
                    // Offline, so the host gets one failure state instead of a failure followed by
                    // a stop.
                    if (vlc?.m_PlayerState != PlayerStateTypeEnum.MediaPlayerError.ToString() && vlc?.m_PlayerState!= PlayerStateTypeEnum.Offline.ToString())
                    {
                        vlc?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.MediaPlayerStopped);
                    }
                    break;
                //视频进度条被快进
                case EventType.MediaPlayerForward:
                    break;
                //视频进度条被快退
                case EventType.MediaPlayerBackward:
                    break;
                //视频播放到尽头结束（当视频播放到尽头的时候触发）
                case EventType.MediaPlayerEndReached:
                    // End of media resets only the still-picture count; mediaStatus stays play
                    // until a stop.
                    VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.statsTimerStop, DateTime.Now, devicecode);                    
                    vlc?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.MediaPlayerEnd);
                    break;
                //播放错误
                case EventType.MediaPlayerEncounteredError:
                    VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.statsTimerStop, DateTime.Now, devicecode);
                    LogHelper.WriteLog("播放错误回调MediaPlayerEncounteredError");
                    // Waits 600 ms on the event thread before checking m_PlayerState, so an
                    // Offline recorded by LogCallback within that time suppresses
                    // MediaPlayerError.
                    Thread.Sleep(600);
                    if(vlc?.m_PlayerState != PlayerStateTypeEnum.Offline.ToString())
                    {
                        vlc.m_PlayerState =PlayerStateTypeEnum.MediaPlayerError.ToString();
                        vlc?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.MediaPlayerError);
                    }
                        
                    
                    break;
                //进度条发送变化的时候发送
                case EventType.MediaPlayerTimeChanged:
                    // new_time is in milliseconds; the host gets whole seconds, truncated, so
                    // 65900 ms gives 65.
                    TimeSpan timespan = TimeSpan.FromMilliseconds(evt.MediaDescriptor.media_player_time_changed.new_time);
                    long playtime = (long)timespan.TotalSeconds;
                    vlc?.CallBackTrigger?.Invoke("PlayTimeChanged", playtime);
                    break;
                //播放进度发送变化的事件
                case EventType.MediaPlayerPositionChanged:
                    // libvlc's position is a 0..1 fraction; the host gets it in per mille (0..1000).
                    vlc?.CallBackTrigger?.Invoke("PositionChanged", (long)(evt.MediaDescriptor.media_player_position_changed.new_position * 1000));
                    break;
                //用于定位时当前位置是否可以定位
                case EventType.MediaPlayerSeekableChanged:
                    break;
                //当前流有没有暂停功能
                case EventType.MediaPlayerPausableChanged:
                    break;
                //标题改变
                case EventType.MediaPlayerTitleChanged:
                    break;
                //快照完成
                case EventType.MediaPlayerSnapshotTaken:
                    break;
                //长度改变
                case EventType.MediaPlayerLengthChanged:
                    break;
                //当播放器获取一个VOUT时发送
                case EventType.MediaPlayerVout:
                    LogHelper.WriteLog("[" + devicecode + "]--------MediaPlayerVoutCallback::");
                    VLCActions.PlayerTime(id, VLCActions.PlayerTimeTypeEnum.VoutTime, DateTime.Now, devicecode);
                    // Number of video outputs. Nonzero means a picture is being shown and the host
                    // is told Living; zero is only logged.
                    int newCount = evt.MediaDescriptor.media_player_vout_changed.new_count;//获取视频的个数
                    if (newCount != 0)
                    {
                        vlc?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.Living);
                        LogHelper.WriteLog("[" + devicecode + "]--------MediaPlayerVout-:Living:");
                    }
                    else
                    {
                        LogHelper.WriteLog("[" + devicecode + "]--------MediaPlayerVout-:PlayError::");
                    }

                    break;
                //当是否加扰的状态发生变化的时候回触发
                case EventType.MediaPlayerScrambledChanged:
                    break;
                //es流状态加载发生变化的时候就会触发
                case EventType.MediaPlayerESAdded:
                    break;
                //es流状态加载发生变化的时候就会触发
                case EventType.MediaPlayerESDeleted:
                    break;
                //选择es流状态的时候触发
                case EventType.MediaPlayerESSelected:
                    break;
                //Corked
                case EventType.MediaPlayerCorked:
                    break;
                //Uncorked
                case EventType.MediaPlayerUncorked:
                    break;
                //Muted
                case EventType.MediaPlayerMuted:
                    vlc?.MuteStateChanged?.Invoke(true);
                    break;
                //Unmmuted
                case EventType.MediaPlayerUnmuted:
                    vlc?.MuteStateChanged?.Invoke(false);
                    break;
                //声音改变
                case EventType.MediaPlayerAudioVolume:
                    // Volume from libvlc as a float, forwarded unchanged to VolumeStateChanged.
                    Console.WriteLine(string.Format("MediaPlayerAudioVolumeCallback--newcount:{0}", evt.MediaDescriptor.media_player_audio_volume.volume));
                    vlc?.VolumeStateChanged?.Invoke(evt.MediaDescriptor.media_player_audio_volume.volume);
                    break;
                //一个新的音频输出设置时调用
                case EventType.MediaPlayerAudioDevice:
                    break;
                //播放章节改变
                case EventType.MediaPlayerChapterChanged:
                    break;
            }
        }
        #endregion  
        #region 私有方法

        #region 基础转换类
        /// <summary>
        /// Copies a structure's marshaled bytes through a temporary unmanaged block of size bytes,
        /// freed before returning. size must be at least the marshaled size of structObj.
        /// </summary>
        private byte[] StructToBytes(object structObj, Int32 size)
        {
            byte[] bytes = new byte[size];
            IntPtr structPtr = Marshal.AllocHGlobal(size);

            Marshal.StructureToPtr(structObj, structPtr, false);

            Marshal.Copy(structPtr, bytes, 0, size);

            Marshal.FreeHGlobal(structPtr);
            return bytes;
        }
        /// <summary>
        /// Reverse of StructToBytes. Returns null when bytes is shorter than the structure, for
        /// example 6 bytes for an 8-byte structure; extra bytes are ignored.
        /// </summary>
        private static unsafe object ByteToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            if (size > bytes.Length)
            {
                return null;
            }

            IntPtr structPtr = Marshal.AllocHGlobal(size);

            Marshal.Copy(bytes, 0, structPtr, size);
            object obj = Marshal.PtrToStructure(structPtr, type);

            Marshal.FreeHGlobal(structPtr);
            return obj;
        }

        /// <summary>
        /// Eleven pointers marshaled inline, so StructureToPtr produces a contiguous char* array of
        /// that length for libvlc_new; unused slots stay zero.
        /// </summary>
        internal struct PointerToArrayOfPointerHelper
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public IntPtr[] pointers;
    }
    /// <summary>
    /// Builds the argv for libvlc_new: each string is copied to an ANSI block and the pointers are
    /// packed by the helper. More than 11 arguments overflow helper.pointers, so the catch returns
    /// IntPtr.Zero and no instance is created.
    /// </summary>
    private static IntPtr StrToIntPtr(string[] args)
    {
        try
        {
            IntPtr ptr = IntPtr.Zero;

            PointerToArrayOfPointerHelper helper = new PointerToArrayOfPointerHelper();
            helper.pointers = new IntPtr[11];
            for (int i = 0; i < args.Length; i++)
            {
                helper.pointers[i] = Marshal.StringToHGlobalAnsi(args[i]);
            }
            int size_helper = Marshal.SizeOf(typeof(PointerToArrayOfPointerHelper));
            ptr = Marshal.AllocHGlobal(size_helper);
            Marshal.StructureToPtr(helper, ptr, false);

            return ptr;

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
            IntPtr ptr = IntPtr.Zero;
            byte[] bytes = Encoding.UTF8.GetBytes(url);
            ptr = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, ptr, bytes.Length);
            Marshal.WriteByte(ptr, bytes.Length, 0);
            return ptr;
        }
        catch (Exception)
        {
            return IntPtr.Zero;
        }
    }
    /// <summary>
    /// 结构体转换IntPtr
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="info"></param>
    /// <returns></returns>
    public static IntPtr StructToIntPtr<T>(T info)
    {
        int size = Marshal.SizeOf(info);
        IntPtr intptr = Marshal.AllocHGlobal(size);
        Marshal.StructureToPtr(info, intptr, true);
        return intptr;
    }
    /// <summary>
    /// 结构体转换IntPtr
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="info"></param>
    /// <returns></returns>
    public static T IntPtrToStruct<T>(IntPtr info)
    {
        return (T)Marshal.PtrToStructure(info, typeof(T));
    }
    /// <summary>
    /// Null when id is not registered.
    /// </summary>
    private static VLCPlayer GetVLCPlayer(int id)
    {
        if (_vlcPlayerDict.ContainsKey(id))
        {
            return _vlcPlayerDict[id];
        }
        return null;
    }
        #endregion
        #region VLCPlayer函数
        /// <summary>
        /// Creates the libvlc instance from args and also stores them in the static arguments. An
        /// empty array, more than 11 entries or a libvlc_new failure give IntPtr.Zero; a null array
        /// reaches the catch and does the same.
        /// </summary>
        private IntPtr Create_Media_Instance(string[] args)
        {
            IntPtr libvlc_instance = IntPtr.Zero;
            IntPtr ptr = IntPtr.Zero;
            LogHelper.WriteLog("[" + deviceCode + "]--Create_Media_Instance::");
            arguments = args;
            try
            {
                if (args.Length == 0 || args == null)
                {
                    
                    return IntPtr.Zero;
                }
                ptr = StrToIntPtr(args);
                if (ptr == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                // argc is args.Length rather than 11, so libvlc reads only the filled pointers.
                libvlc_instance = SafeNativeMethods.libvlc_new(args.Length, ptr);
                if (libvlc_instance == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                return libvlc_instance;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("创建播放器错误" + e.Message);
                return IntPtr.Zero;
            }
        }
        /// <summary>
        /// Releases the instance and zeroes the static lit even if libvlc throws, so the next
        /// createPlayer builds a new one.
        /// </summary>
        private void Release_Media_Instance(IntPtr libvlc_instance)
        {

            try
            {
                if (libvlc_instance != IntPtr.Zero)
                {
                    SafeNativeMethods.libvlc_release(libvlc_instance);
                }
                libvlc_instance = IntPtr.Zero;
                lit = IntPtr.Zero;
            }
            catch (Exception)
            {
                libvlc_instance = IntPtr.Zero;
                lit = IntPtr.Zero;
            }
        }


        /// <summary>
        /// Creates a media player on the instance and binds its video output to the window handle.
        /// A zero instance or handle, or a libvlc failure, gives IntPtr.Zero.
        /// </summary>
        private IntPtr Create_MediaPlayer(IntPtr libvlc_instance, IntPtr handle)
        {
            LogHelper.WriteLog("[" + deviceCode + "]----Create_MediaPlayer1::");
            IntPtr libvlc_media_player = IntPtr.Zero;
            try
            {
                if (libvlc_instance == IntPtr.Zero || handle == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                libvlc_media_player = SafeNativeMethods.libvlc_media_player_new(libvlc_instance);
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                SafeNativeMethods.libvlc_media_player_set_hwnd(libvlc_media_player, handle);
                return libvlc_media_player;
            }
            catch
            {
                SafeNativeMethods.libvlc_media_player_release(libvlc_media_player);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Same creation as the overload above, but without binding a window.
        /// </summary>
        private IntPtr Create_MediaPlayer(IntPtr libvlc_instance)
        {
            LogHelper.WriteLog("[" + deviceCode + "]----Create_MediaPlayer2::");
            IntPtr libvlc_media_player = IntPtr.Zero;
            try
            {
                if (libvlc_instance == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                libvlc_media_player = SafeNativeMethods.libvlc_media_player_new(libvlc_instance);
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return IntPtr.Zero;
                }
                return libvlc_media_player;
            }
            catch
            {
                SafeNativeMethods.libvlc_media_player_release(libvlc_media_player);
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// If the player is still playing, stops it on a task and waits, then releases it and
        /// zeroes lmpt. If anything throws, release is tried once more and lmpt is zeroed anyway.
        /// </summary>
        private void Release_MediaPlayer(IntPtr libvlc_media_player)
        {

            try
            {
                if (libvlc_media_player != IntPtr.Zero)
                {
                    if (SafeNativeMethods.libvlc_media_player_is_playing(libvlc_media_player))
                    {
                        Task.Run(() =>
                        {
                            SafeNativeMethods.libvlc_media_player_stop(lmpt);
                        }).Wait();
                    }
                    SafeNativeMethods.libvlc_media_player_release(libvlc_media_player);
                }
                libvlc_media_player = IntPtr.Zero;
                lmpt = IntPtr.Zero;
            }
            catch (Exception)
            {
                try
                {
                    if (libvlc_media_player != IntPtr.Zero)
                    {
                        SafeNativeMethods.libvlc_media_player_release(libvlc_media_player);
                    }
                    libvlc_media_player = IntPtr.Zero;
                    lmpt = IntPtr.Zero;
                }
                catch (Exception)
                {
                    libvlc_media_player = IntPtr.Zero;
                    lmpt = IntPtr.Zero;
                }

            }
        }
        /// <summary>
        /// Loads url as a network location on the player, adds decoder options, attaches media
        /// events, starts play and forces an 18:9 aspect ratio. Returns false when an argument is
        /// missing, the URL cannot be copied, media creation fails, or libvlc_media_player_play
        /// returns nonzero.
        /// </summary>
        private bool NetWork_Media_Play(IntPtr libvlc_instance, IntPtr libvlc_media_player, string url)
        {

            IntPtr str_url = IntPtr.Zero;
            IntPtr libvlc_media = IntPtr.Zero;
            try
            {
                if (url == null || libvlc_instance == IntPtr.Zero || libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }


                str_url = StrToIntPtr(url);
                if (str_url == IntPtr.Zero)
                {
                    return false;
                }


                libvlc_media = SafeNativeMethods.libvlc_media_new_location(libvlc_instance, str_url);
                // lmt is kept for getVideoDuration, mediaGetState and mediaAddOption.
                lmt = libvlc_media;
                if (libvlc_media == IntPtr.Zero)
                {
                    return false;
                }

                string buf1;
                // Options are added before set_media and play, so they apply when this media
                // opens.
                buf1 = ":avcodec-threads=2";
                SafeNativeMethods.libvlc_media_add_option(libvlc_media, StringHelper.ToUtf8(buf1));
                buf1 = ":base-hevc-dpb-size=5";
                SafeNativeMethods.libvlc_media_add_option(libvlc_media, StringHelper.ToUtf8(buf1));
                //每一个视频线程最多创建解码器次数     如果需要实时播放，且存在暂停和拖动播放，可以尝试为1试试
                buf1 = ":picture-buffers-per-thread=1";
                SafeNativeMethods.libvlc_media_add_option(libvlc_media, StringHelper.ToUtf8(buf1));

                IntPtr em = SafeNativeMethods.libvlc_media_event_manager(libvlc_media);
                // Media events get their own copy of the current parameters, so they carry the
                // device code set by playUrl.
                IntPtr Data = Marshal.StringToHGlobalAnsi(eventPara.ToString());
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaMetaChanged, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaSubItemAdded, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaDurationChanged, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaParsedChanged, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaFreed, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaStateChanged, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaSubItemTreeAdded, EventCallbackHandle, Data);
                // Events are attached before set_media and play, so parse and state events from
                // the start of playback are caught.
                SafeNativeMethods.libvlc_media_player_set_media(libvlc_media_player, libvlc_media);

                // set_media gives the player its own reference, so releasing this one leaves the
                // media alive for the player.
                SafeNativeMethods.libvlc_media_release(libvlc_media);
                libvlc_media = IntPtr.Zero;
                if (SafeNativeMethods.libvlc_media_player_play(libvlc_media_player) != 0)
                {
                    return false;
                }


                // Every network stream is forced to 18:9 once playing; videoSetAspectRatio can
                // change it afterwards.
                string aspect = "18:9";

                SafeNativeMethods.libvlc_video_set_aspect_ratio(libvlc_media_player, StringHelper.ToUtf8(aspect));

                return true;
            }
            catch (Exception)
            {
                if (libvlc_media != IntPtr.Zero)
                {
                    SafeNativeMethods.libvlc_media_release(libvlc_media);
                }
                libvlc_media = IntPtr.Zero;


                return false;
            }
        }
        /// <summary>
        /// Same flow as NetWork_Media_Play, but for a file path, without decoder options or aspect
        /// ratio, and with a 500 ms pause after play starts.
        /// </summary>
        private bool Local_Media_Play(IntPtr libvlc_instance, IntPtr libvlc_media_player, string url)
        {
            IntPtr str_url = IntPtr.Zero;
            IntPtr libvlc_media = IntPtr.Zero;
            try
            {
                if (url == null || libvlc_instance == IntPtr.Zero || libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                str_url = StrToIntPtr(url);
                if (str_url == IntPtr.Zero)
                {
                    return false;
                }
                libvlc_media = SafeNativeMethods.libvlc_media_new_path(libvlc_instance, str_url);
                lmt = libvlc_media;
                if (libvlc_media == IntPtr.Zero)
                {
                    return false;
                }
                IntPtr em = SafeNativeMethods.libvlc_media_event_manager(lmt);
                IntPtr Data = Marshal.StringToHGlobalAnsi(eventPara.ToString());
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaMetaChanged, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaSubItemAdded, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaDurationChanged, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaParsedChanged, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaFreed, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaStateChanged, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_event_attach(em, EventType.MediaSubItemTreeAdded, EventCallbackHandle, Data);
                SafeNativeMethods.libvlc_media_player_set_media(libvlc_media_player, libvlc_media);

                SafeNativeMethods.libvlc_media_release(libvlc_media);
                libvlc_media = IntPtr.Zero;

                // libvlc_media_player_play returns 0 when playback starts and -1 otherwise.
                if (SafeNativeMethods.libvlc_media_player_play(libvlc_media_player) != 0)
                {
                    return false;
                }
                System.Threading.Thread.Sleep(500);

                return true;
            }
            catch (Exception)
            {
                if (libvlc_media != IntPtr.Zero)
                {
                    SafeNativeMethods.libvlc_media_release(libvlc_media);
                }
                libvlc_media = IntPtr.Zero;
                return false;
            }
        }

        /// <summary>
        /// Toggles pause only when libvlc says the media can pause. Returns false otherwise, or
        /// when the handle is zero.
        /// </summary>
        private bool MediaPlayer_Pause(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                if (SafeNativeMethods.libvlc_media_player_can_pause(libvlc_media_player))
                {
                    SafeNativeMethods.libvlc_media_player_pause(libvlc_media_player);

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
        /// The stop call runs on a task and this returns at once, because libvlc_media_player_stop
        /// blocks until playback threads finish. isOpen turns false before the stop has actually
        /// happened; release waits for the task.
        /// </summary>
        private bool MediaPlayer_Stop(IntPtr libvlc_media_player)
        {
            try
            {
                statsrunTimer = 0;
                if (libvlc_media_player == IntPtr.Zero)
                {

                    return false;
                }
                LogHelper.WriteLog("[" + DeviceCode + "]MediaPlayer_Stop 预备调用libvlc_media_player_stop");
                // isOpen drops to false here, so the isOpen checks in the public methods fail from
                // this point on.
                isOpen = false;
                LogHelper.WriteLog("[" + DeviceCode + "]MediaPlayer_Stop stop中");
                stopTask = Task.Run(() =>
                {
                    SafeNativeMethods.libvlc_media_player_stop(lmpt);
                });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        private bool MediaPlayer_IsPlaying(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                return SafeNativeMethods.libvlc_media_player_is_playing(libvlc_media_player);
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// The snapshot file is path + "\" + name, passed as UTF-8. Width and height of 0 keep the
        /// video's own size, and the result is true only when libvlc returns 0.
        /// </summary>
        private bool TakeSnapShot(IntPtr libvlc_media_player, string path, string name)
        {
            try
            {
                string p = null;
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                p = path + "\\" + name;
                byte[] bytes = StringHelper.ToUtf8(p);
                if (SafeNativeMethods.libvlc_video_take_snapshot(libvlc_media_player, 0, bytes, 0, 0) == 0)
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
        /// Reports whether the player currently has media attached.
        /// </summary>
        private bool GetMedia(IntPtr libvlc_media_player)
        {
            IntPtr media = IntPtr.Zero;
            try
            {

                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                media = SafeNativeMethods.libvlc_media_player_get_media(libvlc_media_player);
                if (media == IntPtr.Zero)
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
        /// <summary>
        /// Displayed-picture count of the current media; 0 when there is no player, no media or no
        /// stats.
        /// </summary>
        private int GetDisplayedPictures(IntPtr libvlc_media_player)
        {
            IntPtr media = IntPtr.Zero;
            libvlc_media_stats_t libvlc_Media_Stats = new libvlc_media_stats_t();
            try
            {

                if (libvlc_media_player == IntPtr.Zero)
                {
                    return 0;
                }
                media = SafeNativeMethods.libvlc_media_player_get_media(libvlc_media_player);
                if (media == IntPtr.Zero)
                {
                    return 0;
                }

                if (1 == SafeNativeMethods.libvlc_media_get_stats(media, ref libvlc_Media_Stats))
                {
                    return libvlc_Media_Stats.i_displayed_pictures;
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Blocks in a loop while mediaStatus is play, polling once a second, so it needs a thread of its
        /// own and 60 idle polls are 60 seconds without a new picture. The loop ends
        /// when mediaStatus changes (play-stop, pause, Stop, release, stopTimerStop), when the player or
        /// media handle is zero, when stats cannot be read, or on any exception.
        /// </summary>
        public void Get_stats()
        {
            IntPtr media = IntPtr.Zero;
            libvlc_media_stats_t libvlc_Media_Stats = new libvlc_media_stats_t();
            // Checked once per loop, so a status change takes effect within about a second.
            while (mediaStatus == VLCActions.MediaStatusEnum.play)
            {
                try
                {
                    if (lmpt == IntPtr.Zero)
                    {
                        return;
                    }
                    // Media is fetched again every second, so a change of media on the player is
                    // followed.
                    media = SafeNativeMethods.libvlc_media_player_get_media(lmpt);
                    if (media == IntPtr.Zero)
                    {
                        return;
                    }
                    // Only a result of exactly 1 counts as success; anything else ends the loop.
                    if (1 == SafeNativeMethods.libvlc_media_get_stats(media, ref libvlc_Media_Stats))
                    {
                        // An unchanged count adds a second. Sixty polls in a row with no new
                        // picture raise MediaPlayerRefuseData once and counting starts over, so a
                        // still stream alerts every 60 seconds.
                        if (pictureCount == libvlc_Media_Stats.i_displayed_pictures)
                        {
                            statsrunTimer++;
                        }
                        else
                        {
                            statsrunTimer = 0;
                            pictureCount = libvlc_Media_Stats.i_displayed_pictures;
                        }
                        if (statsrunTimer == 60)
                        {
                            // The player is found through eventPara.id, which holds this player's
                            // id.
                            int id = eventPara.id;
                            VLCPlayer vlc = GetVLCPlayer(id);
                            vlc?.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.MediaPlayerRefuseData);
                            LogHelper.WriteLog("[" + DeviceCode + "]:超过60秒没有获取到视频帧" + pictureCount);
                            statsrunTimer = 0;
                        }
                    }
                    else
                    {
                        return;
                    }
                    Thread.Sleep(1000);
                }
                catch (Exception)
                {
                    return;
                }
            }

        }

        /// <summary>
        /// Passes isFullScreen to libvlc_set_fullscreen on this player; returns false only for a
        /// zero handle or an exception.
        /// </summary>
        private bool SetFullScreen(IntPtr libvlc_media_player, int isFullScreen)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                SafeNativeMethods.libvlc_set_fullscreen(libvlc_media_player, isFullScreen);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        private bool media_player_next_frame(IntPtr libvlc_media_player)
        {
            try
            {
                if (libvlc_media_player == IntPtr.Zero)
                {
                    return false;
                }
                SafeNativeMethods.libvlc_media_player_next_frame(libvlc_media_player);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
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
                if (SafeNativeMethods.libvlc_video_toggle_record(libvlc_media_player, StringHelper.ToUtf8(path), StringHelper.ToUtf8(name)) == 0)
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
        private void video_set_crop_geometry(IntPtr libvlc_media_player, string psz_geometry)
        {
            SafeNativeMethods.libvlc_video_set_crop_geometry(libvlc_media_player, StringHelper.ToUtf8(psz_geometry));
        }
        private void video_set_aspect_ratio(IntPtr libvlc_media_player, string psz_aspect)
        {
            SafeNativeMethods.libvlc_video_set_aspect_ratio(libvlc_media_player, StringHelper.ToUtf8(psz_aspect));
        }
        private void media_player_set_rate(IntPtr libvlc_media_player, float rate)
        {
            SafeNativeMethods.libvlc_media_player_set_rate(libvlc_media_player, rate);
        }
        /// <summary>
        /// The adjust setters write straight to libvlc's adjust filter: Contrast, Brightness, Hue,
        /// Saturation and Gamma take floats, and Enable takes an int.
        /// </summary>
        private void media_player_set_Adjust_Enable(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_adjust_int(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Enable, value);
        }

        private void media_player_set_Contrast(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethods.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Contrast, value);
        }
        private void media_player_set_Brightness(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethods.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Brightness, value);
        }
        private void media_player_set_Hue(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethods.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Hue, value);
        }
        private void media_player_set_Saturation(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethods.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Saturation, value);
        }
        private void media_player_set_Gamma(IntPtr libvlc_media_player, float value)
        {
            SafeNativeMethods.libvlc_video_set_adjust_float(libvlc_media_player, libvlc_video_adjust_option_t.libvlc_adjust_Gamma, value);
        }
        /// <summary>
        /// Requires the shared instance, this player and a nonzero handle; otherwise nothing changes.
        /// </summary>
        private void Set_Render_Window(int wndHandle)
        {

            if (lit != IntPtr.Zero && lmpt != IntPtr.Zero && wndHandle != 0)
            {
                SafeNativeMethods.libvlc_media_player_set_hwnd(lmpt, (IntPtr)wndHandle);
            }
        }
        /// <summary>
        /// Each marquee setter passes one option straight to libvlc; videoSetMarqueeText calls them
        /// in sequence.
        /// </summary>
        private void media_player_set_marquee_Text(IntPtr libvlc_media_player, byte[] value)
        {
            SafeNativeMethods.libvlc_video_set_marquee_string(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Text, value);
        }
        private void media_player_set_marquee_Color(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Color, value);
        }
        private void media_player_set_marquee_Position(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Position, value);
        }
        private void media_player_set_marquee_Opacity(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Opacity, value);
        }
        private void media_player_set_marquee_X(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_X, value);
        }
        private void media_player_set_marquee_Y(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Y, value);
        }
        private void media_player_set_marquee_Timeout(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Timeout, value);
        }
        private void media_player_set_marquee_Size(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Size, value);
        }
        private void media_player_set_marquee_Enable(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Enable, value);
        }
        private void media_player_set_marquee_Refresh(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_marquee_int(libvlc_media_player, libvlc_video_marquee_option_t.libvlc_marquee_Refresh, value);
        }
        /// <summary>
        /// Selects a title by number on the player.
        /// </summary>
        private void media_player_set_title(IntPtr libvlc_media_player, int title)
        {
            SafeNativeMethods.libvlc_media_player_set_title(libvlc_media_player, title);
        }
        /// <summary>
        /// Each logo setter passes one option to libvlc; the file path goes as UTF-8 bytes.
        /// </summary>
        private void media_player_set_logo_file(IntPtr libvlc_media_player, byte[] value)
        {
            SafeNativeMethods.libvlc_video_set_logo_string(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_file, value);
        }
        private void media_player_set_logo_enable(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_enable, value);
        }
        private void media_player_set_logo_delay(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_delay, value);
        }
        private void media_player_set_logo_opacity(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_opacity, value);
        }
        private void media_player_set_logo_position(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_position, value);
        }
        private void media_player_set_logo_repeat(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_repeat, value);
        }
        private void media_player_set_logo_x(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_x, value);
        }
        private void media_player_set_logo_y(IntPtr libvlc_media_player, int value)
        {
            SafeNativeMethods.libvlc_video_set_logo_int(libvlc_media_player, libvlc_video_logo_option_t.libvlc_logo_y, value);
        }
        /// <summary>
        /// Asks libvlc for the size of video 0, written into two locals by address; the return code
        /// is ignored.
        /// </summary>
        private mediaSize media_get_size(IntPtr libvlc_media_player)
        {
            uint x, y;
            SafeNativeMethods.libvlc_video_get_size(libvlc_media_player, 0, &x, &y);
            return new mediaSize()
            {
                width = x,
                height = y
            };
        }
        /// <summary>
        /// Adds an option to the given media as UTF-8 bytes.
        /// </summary>
        private void media_add_option(IntPtr libvlc_media, byte[] value)
        {
            SafeNativeMethods.libvlc_media_add_option(libvlc_media, value);
        }
      

        #endregion
    #endregion
    }
}
