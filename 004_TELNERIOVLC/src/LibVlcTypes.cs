using System;
using System.Runtime.InteropServices;

#pragma warning disable CS0649 // the event fields are filled in by libvlc
namespace TELNERIO.VLC
{
    /// <summary>
    /// VLC日志回调 (libvlc_log_cb). fmt and args are the printf format and its va_list.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate void InternalLogCallback(IntPtr data, libvlc_log_level level, ref libvlc_log_t ctx, char* fmt, char* args);

    /// <summary>
    /// VLC事件回调 (libvlc_callback_t).
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void InternalEventCallback(ref libvlc_event_t evt, IntPtr userData);

    /// <summary>
    /// libvlc 事件类型 (libvlc_events.h, enum libvlc_event_e)
    /// </summary>
    internal enum EventType
    {
        MediaMetaChanged = 0,
        MediaSubItemAdded,
        MediaDurationChanged,
        MediaParsedChanged,
        MediaFreed,
        MediaStateChanged,
        MediaSubItemTreeAdded,

        MediaPlayerMediaChanged = 0x100,
        MediaPlayerNothingSpecial,
        MediaPlayerOpening,
        MediaPlayerBuffering,
        MediaPlayerPlaying,
        MediaPlayerPaused,
        MediaPlayerStopped,
        MediaPlayerForward,
        MediaPlayerBackward,
        MediaPlayerEndReached,
        MediaPlayerEncounteredError,
        MediaPlayerTimeChanged,
        MediaPlayerPositionChanged,
        MediaPlayerSeekableChanged,
        MediaPlayerPausableChanged,
        MediaPlayerTitleChanged,
        MediaPlayerSnapshotTaken,
        MediaPlayerLengthChanged,
        MediaPlayerVout,
        MediaPlayerScrambledChanged,
        MediaPlayerESAdded,
        MediaPlayerESDeleted,
        MediaPlayerESSelected,
        MediaPlayerCorked,
        MediaPlayerUncorked,
        MediaPlayerMuted,
        MediaPlayerUnmuted,
        MediaPlayerAudioVolume,
        MediaPlayerAudioDevice,
        MediaPlayerChapterChanged,
    }

    /// <summary>
    /// libvlc_event_t: int type; void* p_obj; then the union, of which the members read here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct libvlc_event_t
    {
        public EventType type;
        public IntPtr p_obj;
        public MediaDescriptorUnion MediaDescriptor;
    }

    [StructLayout(LayoutKind.Explicit)]
    internal struct MediaDescriptorUnion
    {
        [FieldOffset(0)] public media_player_buffering media_player_buffering;
        [FieldOffset(0)] public media_player_time_changed media_player_time_changed;
        [FieldOffset(0)] public media_player_position_changed media_player_position_changed;
        [FieldOffset(0)] public media_player_vout_changed media_player_vout_changed;
        [FieldOffset(0)] public media_player_audio_volume media_player_audio_volume;
    }

    internal struct media_player_buffering { public float new_cache; }
    /// <summary>毫秒</summary>
    internal struct media_player_time_changed { public long new_time; }
    /// <summary>0..1</summary>
    internal struct media_player_position_changed { public float new_position; }
    /// <summary>视频输出个数 (libvlc: media_player_vout)</summary>
    internal struct media_player_vout_changed { public int new_count; }
    internal struct media_player_audio_volume { public float volume; }

    /// <summary>
    /// 事件和日志回调的用户数据：ToString gives "id:&lt;n&gt;|DeviceCode:&lt;s&gt;", which the
    /// callbacks split on '|'.
    /// </summary>
    internal struct libvlc_event_para
    {
        public int id;
        public string DeviceCode;

        public override string ToString()
        {
            return "id:" + id + "|DeviceCode:" + DeviceCode;
        }
    }

    /// <summary>
    /// 日志级别 (libvlc.h)
    /// </summary>
    internal enum libvlc_log_level
    {
        LIBVLC_DEBUG = 0,
        LIBVLC_NOTICE = 2,
        LIBVLC_WARNING = 3,
        LIBVLC_ERROR = 4
    }

    /// <summary>
    /// 日志上下文，libvlc 内部结构，只按引用传递
    /// </summary>
    internal struct libvlc_log_t
    {
    }

    /// <summary>
    /// 媒体状态 (libvlc_media.h)
    /// </summary>
    public enum libvlc_state_t
    {
        NOTHING_SPECIAL = 0,
        OPENING,
        BUFFERING,
        PLAYING,
        PAUSED,
        STOPPED,
        ENDED,
        ERROR
    }

    /// <summary>
    /// 媒体统计 (libvlc_media.h)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct libvlc_media_stats_t
    {
        public int i_read_bytes;
        public float f_input_bitrate;
        public int i_demux_read_bytes;
        public float f_demux_bitrate;
        public int i_demux_corrupted;
        public int i_demux_discontinuity;
        public int i_decoded_video;
        public int i_decoded_audio;
        public int i_displayed_pictures;
        public int i_lost_pictures;
        public int i_played_abuffers;
        public int i_lost_abuffers;
        public int i_sent_packets;
        public int i_sent_bytes;
        public float f_send_bitrate;
    }

    /// <summary>
    /// 视频宽高
    /// </summary>
    public struct mediaSize
    {
        public uint width;
        public uint height;
    }

    internal enum libvlc_video_marquee_option_t
    {
        libvlc_marquee_Enable = 0,
        libvlc_marquee_Text,
        libvlc_marquee_Color,
        libvlc_marquee_Opacity,
        libvlc_marquee_Position,
        libvlc_marquee_Refresh,
        libvlc_marquee_Size,
        libvlc_marquee_Timeout,
        libvlc_marquee_X,
        libvlc_marquee_Y
    }

    internal enum libvlc_video_logo_option_t
    {
        libvlc_logo_enable = 0,
        libvlc_logo_file,
        libvlc_logo_x,
        libvlc_logo_y,
        libvlc_logo_delay,
        libvlc_logo_repeat,
        libvlc_logo_opacity,
        libvlc_logo_position
    }

    internal enum libvlc_video_adjust_option_t
    {
        libvlc_adjust_Enable = 0,
        libvlc_adjust_Contrast,
        libvlc_adjust_Brightness,
        libvlc_adjust_Hue,
        libvlc_adjust_Saturation,
        libvlc_adjust_Gamma
    }
}
