using System;
using System.Runtime.InteropServices;

namespace TELNERIO.VLC
{
    /// <summary>
    /// libvlc 3.0 的导出函数（cdecl），签名同 libvlc 头文件 /usr/include/vlc/*.h。
    /// "libvlc" is libvlc.dll on Windows and libvlc.so elsewhere. C strings go in as NUL-terminated
    /// UTF-8 (StringHelper.ToUtf8 or StrToIntPtr).
    /// </summary>
    internal class SafeNativeMethods
    {
        private const string LibVlc = "libvlc";

        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr libvlc_new(int argc, IntPtr argv);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_release(IntPtr p_instance);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_log_set(IntPtr p_instance, InternalLogCallback cb, IntPtr data);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_log_unset(IntPtr p_instance);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern int libvlc_event_attach(IntPtr p_event_manager, EventType i_event_type, InternalEventCallback f_callback, IntPtr user_data);

        #region 媒体
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr libvlc_media_new_location(IntPtr p_instance, IntPtr psz_mrl);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr libvlc_media_new_path(IntPtr p_instance, IntPtr path);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_media_add_option(IntPtr p_md, byte[] psz_options);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr libvlc_media_event_manager(IntPtr p_md);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_media_release(IntPtr p_md);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_media_parse(IntPtr p_md);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern long libvlc_media_get_duration(IntPtr p_md);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern libvlc_state_t libvlc_media_get_state(IntPtr p_md);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern int libvlc_media_get_stats(IntPtr p_md, ref libvlc_media_stats_t p_stats);
        #endregion

        #region 播放器
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr libvlc_media_player_new(IntPtr p_libvlc_instance);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_media_player_release(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_media_player_set_hwnd(IntPtr p_mi, IntPtr drawable);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr libvlc_media_player_event_manager(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_media_player_set_media(IntPtr p_mi, IntPtr p_md);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr libvlc_media_player_get_media(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern int libvlc_media_player_play(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_media_player_stop(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_media_player_pause(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool libvlc_media_player_can_pause(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool libvlc_media_player_is_playing(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern int libvlc_media_player_will_play(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern long libvlc_media_player_get_time(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_media_player_set_time(IntPtr p_mi, long i_time);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern int libvlc_media_player_set_rate(IntPtr p_mi, float rate);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_media_player_set_title(IntPtr p_mi, int i_title);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_media_player_next_frame(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_set_fullscreen(IntPtr p_mi, int b_fullscreen);
        #endregion

        #region 音频
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_audio_set_mute(IntPtr p_mi, int status);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern int libvlc_audio_get_mute(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_audio_toggle_mute(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern int libvlc_audio_get_volume(IntPtr p_mi);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern int libvlc_audio_set_volume(IntPtr p_mi, int i_volume);
        #endregion

        #region 视频
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern int libvlc_video_take_snapshot(IntPtr p_mi, uint num, byte[] psz_filepath, uint i_width, uint i_height);
        /// <summary>
        /// No export of stock libvlc 3.0: there the call throws EntryPointNotFoundException, which
        /// video_toggle_record catches and reports as false.
        /// </summary>
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern int libvlc_video_toggle_record(IntPtr p_mi, byte[] psz_filepath, byte[] psz_filename);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_video_set_aspect_ratio(IntPtr p_mi, byte[] psz_aspect);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_video_set_crop_geometry(IntPtr p_mi, byte[] psz_geometry);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_video_set_adjust_int(IntPtr p_mi, libvlc_video_adjust_option_t option, int value);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_video_set_adjust_float(IntPtr p_mi, libvlc_video_adjust_option_t option, float value);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_video_set_marquee_int(IntPtr p_mi, libvlc_video_marquee_option_t option, int i_val);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_video_set_marquee_string(IntPtr p_mi, libvlc_video_marquee_option_t option, byte[] psz_text);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_video_set_logo_int(IntPtr p_mi, libvlc_video_logo_option_t option, int value);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern void libvlc_video_set_logo_string(IntPtr p_mi, libvlc_video_logo_option_t option, byte[] psz_value);
        [DllImport(LibVlc, CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int libvlc_video_get_size(IntPtr p_mi, uint num, uint* px, uint* py);
        #endregion

        /// <summary>
        /// C 运行库的 vsprintf：formats libvlc's log line (fmt + va_list) into buffer. Mono maps
        /// msvcrt.dll to libc.
        /// </summary>
        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe int vsprintf(char* buffer, char* format, char* args);
    }

    /// <summary>
    /// 云回看播放器（VLCPlayerV1）所用的名字：the same libvlc entry points.
    /// </summary>
    internal class SafeNativeMethodsV1 : SafeNativeMethods
    {
    }
}
