/*
 * Static relay that decouples player code from its listeners. Each public static delegate field is
 * assigned by the component that does the work. The paired static method forwards its arguments to
 * that field unchanged. A call made while the field is still null does nothing, and no exception
 * is raised. All fields are process-wide shared state with no locking, so a handler set from any
 * class is seen everywhere, and a later assignment with = silently replaces the earlier one.
 * GetVolume is the only method that returns a value.
 */
using System;
using DrareTra.Enums;

namespace TELNERIO.VLC
{
    /// <summary>
    /// 对vlc相关的参数进行公布处理的管道
    /// 
    /// 尽量不再使用外部方法进行传值，推荐直接使用VLCPlayer对外公布的接口各个方法进行操作，进一步实现解耦
    /// </summary>
    [Obsolete("尽量使用VLCPlayer 对外公布接口和方法")]
    public class VLCActions
    {
        /// <summary>
        /// Assign with = to become the sole subscriber; += instead chains several subscribers,
        /// which are then invoked in subscription order.
        /// </summary>
        public static Action<IntPtr> OnCreatePlayerHandler = null;
        public static void OnCreatePlayer(IntPtr handle)
        {
            // The null-conditional operator reads the field once, so if it is cleared concurrently
            // between the check and the call, the call does not throw.
            OnCreatePlayerHandler?.Invoke(handle);
        }

        /// <summary>
        /// Arguments pass through positionally as handle, url, progress; the handler alone decides
        /// what progress means.
        /// </summary>
        public static Action<IntPtr, string, long> OnPlayUrlHandler = null;
        public static void OnPlayUrl(IntPtr handle, string url, long progress)
        {
            OnPlayUrlHandler?.Invoke(handle, url, progress);
        }

        /// <summary>
        /// Parameterless signal; any release work lives entirely in whatever handler is assigned.
        /// </summary>
        public static Action Notify2ReleaseHandler = null;
        public static void Notify2Release()
        {
            Notify2ReleaseHandler?.Invoke();
        }


        /// <summary>
        /// Order is time, frame, device code; note SecondPositionChanged takes frame first, so
        /// mixing them up swaps values of compatible-looking types.
        /// </summary>
        public static Action<long, int,string> OnPlayerPlayingHandler = null;
        public static void OnPlayerPlaying(long t,int frame,string deviceCode)
        {
            OnPlayerPlayingHandler?.Invoke(t, frame, deviceCode);
        }

        /// <summary>
        /// 设置播放时间
        /// </summary>
        /// <param name="progress"></param>
        public static Action<long> OnSetVideoTimeHandler = null;
        /// <summary>
        /// The method name lacks the On prefix but still routes to OnSetVideoTimeHandler.
        /// </summary>
        public static void SetVideoTime(long progress)
        {
            OnSetVideoTimeHandler?.Invoke(progress);
        }


        /// <summary>
        /// The bool is forwarded as-is; its meaning is defined only by the assigned handler.
        /// </summary>
        public static Action<bool> OnStopPlayHandler = null;
        public static void OnStopPlay(bool l)
        {
            OnStopPlayHandler?.Invoke(l);
        }

        public static Action<bool> OnReleasePlayHandler = null;
        public static void OnReleasePlay(bool l)
        {
            OnReleasePlayHandler?.Invoke(l);
        }

        public static Action<bool> OnCreaterHandler = null;
        /// <summary>
        /// Overload of OnCreatePlayer chosen by argument type: a bool argument lands here and goes
        /// to OnCreaterHandler, whereas an IntPtr goes to OnCreatePlayerHandler, so subscribers of
        /// one never see the other.
        /// </summary>
        public static void OnCreatePlayer(bool l)
        {
            OnCreaterHandler?.Invoke(l);
        }


        public static Action PausePlayHandler = null;
        /// <summary>
        /// Invokes the pause request; unrelated to PausedHandler, which reports that pausing
        /// happened.
        /// </summary>
        public static void PausePlay() { PausePlayHandler?.Invoke(); }



        /// <summary>
        /// Takes a raw long position, whereas TimeSpanPositionChanged carries a preformatted
        /// string, so each needs its own subscriber.
        /// </summary>
        public static Action<long> PositionChangedHandler = null;
        public static void PositionChanged(long t)
        {
            PositionChangedHandler?.Invoke(t);
        }

        public static Action<string> TimeSpanPositionChangedHandler =null;
        public static void TimeSpanPositionChanged(string t)
        {
            TimeSpanPositionChangedHandler?.Invoke(t);
        }

        /// <summary>
        /// Parameter order is frame then time, the reverse of OnPlayerPlaying.
        /// </summary>
        public static Action<int, long> SecondPositionChangedHandler = null;
        public static void SecondPositionChanged(int frame, long t)
        {
            SecondPositionChangedHandler?.Invoke(frame, t);
        }



        public static Action<int> MediaPlayerPlayingHandler = null;
        public static void MediaPlayerPlaying(int frame)
        {
            MediaPlayerPlayingHandler?.Invoke(frame);
        }

        public static Action<int> MediaPlayerOpeningHandler = null;
        public static void MediaPlayerOpening(int frame)
        {
            MediaPlayerOpeningHandler?.Invoke(frame);
        }

        public static Action<int> PlayEndedHandler = null;
        public static void PlayEnded(int frame)
        {
            PlayEndedHandler?.Invoke(frame);
        }

        /// <summary>
        /// 播放出现异常
        /// </summary>
        public static Action<int> EncounteredErrorHandler = null;
        /// <summary>
        /// Plain overload: reaches EncounteredErrorHandler only, not EncounteredDetailErrorHandler.
        /// </summary>
        public static void EncounteredError(int frame)
        {
            EncounteredErrorHandler?.Invoke(frame);
        }
        /// <summary>
        /// 播放出现异常,包含异常的具体类型
        /// </summary>
        public static Action<int, PlayerStateTypeEnum> EncounteredDetailErrorHandler = null;
        /// <summary>
        /// Same method name with an extra type argument, routed to a separate field; a listener
        /// wanting both kinds of error must subscribe to both fields.
        /// </summary>
        public static void EncounteredError(int frame,PlayerStateTypeEnum type)
        {
            EncounteredDetailErrorHandler?.Invoke(frame, type);
        }

        public static Action<int> PausedHandler = null;
        public static void PlayPaused(int frame)
        {
            PausedHandler?.Invoke(frame);
        }

        public static Action<int> StopedHandler = null;
        public static void PlayStoped(int frame)
        {
            StopedHandler?.Invoke(frame);
        }

        public static Func<int> GetVolumeHandler = null;
        public static int GetVolume()
        {
            // With no handler assigned, -1 is returned as a sentinel, so callers must treat -1 as
            // unknown rather than as a volume. For a multicast Func, only the last subscriber's
            // result is returned.
            if(GetVolumeHandler!=null)
               return GetVolumeHandler?.Invoke() ?? -1;
            return -1;
        }

        public static Action<int> SetVolumeHandler = null;
        public static void SetVolume(int volume)
        {
            SetVolumeHandler?.Invoke(volume);
        }

        public static Action<int> MuteHandler = null;
        /// <summary>
        /// Status is an int, not a bool; its encoding is left to the handler.
        /// </summary>
        public static void Mute(int status)
        {
            MuteHandler?.Invoke(status);
        }

        public static Action<int> SendVideoCountHandler = null;
        public static void SendVideoCount(int count)
        {
            SendVideoCountHandler?.Invoke(count);
        }

        public static Action<int> MediaParsedChangedEndHandler = null;
        public static void MediaParsedChangedEnd(int frame)
        {
            MediaParsedChangedEndHandler?.Invoke(frame);
        }


        public static Action<int> MediaFreedHandler = null;
        public static void MediaFreed(int frame)
        {
            MediaFreedHandler?.Invoke(frame);
        }

        public static Action<int> MediaPlayerVoutHandler = null;
        public static void MediaPlayerVout(int frame)
        {
            MediaPlayerVoutHandler?.Invoke(frame);
        }

        public static Action<int> MediaPlayerBufferingHandler = null;
        public static void MediaPlayerBuffering(int frame)
        {
            MediaPlayerBufferingHandler?.Invoke(frame);
        }


        public static Action<string,string> SetScreenCaptureHandler = null;
        /// <summary>
        /// Path and file name are passed separately, and the handler composes them.
        /// </summary>
        public static void SetScreenCapture(string path, string name)
        {
            SetScreenCaptureHandler?.Invoke(path, name);
        }


        public static Action<string, string, bool, bool> VideoRecordHandler = null;
        /// <summary>
        /// The two flags travel independently, so a caller can pass combinations such as start
        /// false with continue true; only the handler gives them meaning.
        /// </summary>
        public static void VideoRecord(string path, string name, bool startRecord, bool continueRecord)
        {
            VideoRecordHandler?.Invoke(path, name, startRecord, continueRecord);
        }


        public static Action<int> FullScreenHandler = null;
        /// <summary>
        /// Uses an int flag rather than a bool, unlike OnStopPlay and OnReleasePlay.
        /// </summary>
        public static void SetFullScreen(int isFullScreen)
        {
            FullScreenHandler?.Invoke(isFullScreen);
        }


        public static Action<float> MediaPlayerSetRateHandler = null;
        public static void MediaPlayerSetRate(float rate)
        {
            // The float rate is not range-checked here.
            MediaPlayerSetRateHandler?.Invoke(rate);
        }


        public static Action NextFrameHandler = null;
        public static void NextFrame()
        {
            NextFrameHandler?.Invoke();
        }


        /// <summary>
        /// Forwards in the declared order length, width, x, y, so a handler's parameter list must
        /// match that order exactly.
        /// </summary>
        public static Action<long, long, long, long> SetCropGeometryHandler = null;
        public static void SetCropGeometry(long length,long width,long x,long y)
        {
            SetCropGeometryHandler?.Invoke(length,width, x, y);
        }
        /// <summary>
        /// Implicit numbering gives none=0, stop=1, play=2, stopping=3, pause=4.
        /// </summary>
        public enum MediaStatusEnum { none = 0, stop, play, stopping, pause }


        /// <summary>
        /// Field name starts lowercase, unlike its sibling fields, and must be referenced exactly
        /// as spelled.
        /// </summary>
        public static Action<string, string, string> updateFileNameHandler = null;
        /// <summary>
        /// 改变文件名称
        /// </summary>
        public static void UpdateFileName(string path,string oldname,string newname)
        {
            updateFileNameHandler?.Invoke(path,oldname,newname);
        }


        /// <summary>
        /// 播放器时间类型
        /// </summary>
        public enum PlayerTimeTypeEnum
        {
            /// <summary>
            /// rtsp请求开始时间
            /// </summary>
            rtspStartTime=0,
            /// <summary>
            /// rtsp请求结束时间
            /// </summary>
            rtspEndTime,
            /// <summary>
            /// 第一帧
            /// </summary>
            firstFrameTime,
            /// <summary>
            /// vps帧
            /// </summary>
            vpsFrameTime,
            /// <summary>
            /// pps帧
            /// </summary>
            ppsFrameTime,
            /// <summary>
            /// sps帧
            /// </summary>
            spsFrameTime,
            /// <summary>
            /// log开始时间
            /// </summary>
            logstartTime,
            /// <summary>
            /// Vout开始时间
            /// </summary>
            VoutTime,
            /// <summary>
            /// Implicit values continue from rtspStartTime=0: FrameLostALotTimes=8,
            /// InitFrameLostALotTimes=9, stopTimerStop=10, statsTimerStop=11. Inserting a member
            /// earlier shifts every later value.
            /// </summary>
            FrameLostALotTimes,
            InitFrameLostALotTimes,
            stopTimerStop,
            statsTimerStop
        }


        /// <summary>
        /// 关于时间统计的业务
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="type"></param>
        /// <param name="time"></param>
        /// <param name="devicecode"></param>
        public static Action<int, PlayerTimeTypeEnum, DateTime, string> PlayerTimeHandler = null;
        /// <summary>
        /// Timestamp is supplied by the caller rather than taken here, so the handler records the
        /// moment the caller captured.
        /// </summary>
        public static void PlayerTime(int frame, PlayerTimeTypeEnum type,DateTime time, string devicecode)
        {
            PlayerTimeHandler?.Invoke(frame,type, time, devicecode);
        }
    }
}
