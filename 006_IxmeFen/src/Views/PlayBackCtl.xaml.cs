/*
 * Hosts the cloud playback view. On load it runs PlayBackVM's LoadCommand, creates one VLC player
 * on the WindowHost inside brVideo, and registers VLCActions handlers so the view model can play,
 * pause, change volume, mute and report recording counts. On unload it stops playback before
 * running the view model's UnloadedCommand.
 */
using System;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drawing = System.Drawing;
using DrareTra.Helpers;
using CALVOTEC.Views;
using DrareTra.Event;
using IxmeFen.Event;
using IxmeFen.ViewModels;
using TELNERIO.VLC;

namespace IxmeFen.Views
{
    /// <summary>
    /// PlayBackCtl.xaml 的交互逻辑
    /// </summary>
    public partial class PlayBackCtl : UserControl
    {
        public PlayBackCtl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 云回放播放器：画在 brVideo 里 WindowHost 的窗口句柄上，PlayBackVM 经 VLCActions 调它，状态经 VLCActions 回到 PlayBackVM
        /// </summary>
        private VLCPlayerV1 m_Player;

        /// <summary>
        /// A direct cast, so a DataContext of another type throws when any handler uses VM.
        /// </summary>
        private PlayBackVM VM => (PlayBackVM)DataContext;

        private void PlayBackCtl_Loaded(object sender, RoutedEventArgs e)
        {
            VM.LoadCommand.Execute(this);
            CreatePlayer();
        }

        private void PlayBackCtl_Unloaded(object sender, RoutedEventArgs e)
        {
            // 离开回放页时停止播放
            m_Player?.Stop();
            VM.UnloadedCommand.Execute(this);
        }

        private void PART_TimeLine_DragTimeLinePress(object sender, RoutedEventArgs e) => VM.DragTimeLinePressEvent(sender, e);

        private void PART_TimeLine_DragTimeLine(object sender, RoutedEventArgs e) => VM.DragTimeLineEvent(sender, e);

        #region 播放器

        private void CreatePlayer()
        {
            // Assumes brVideo.Child is an Airhack.WindowHost. The player is built only once, and
            // only after the host has a nonzero window handle.
            IntPtr handle = ((global::Airhack.WindowHost)brVideo.Child).Handle;
            if (m_Player == null && handle != IntPtr.Zero)
            {
                m_Player = new VLCPlayerV1();
                // 编号 -1：PlayBackVM 只把 PlayEnded(-1) 当作一段录像播完
                m_Player.createPlayer(handle, new[] { "--no-osd", "--no-snapshot-preview" }, -1);
            }
            // The handlers are set on every load, even when no player exists; the lambdas use
            // m_Player?. so they do nothing until a player has been created.
            VLCActions.OnPlayUrlHandler = OnPlayUrl;
            VLCActions.PausePlayHandler = () => m_Player?.Pause();
            VLCActions.SetVolumeHandler = volume => m_Player?.setVideoVolume(volume);
            VLCActions.MuteHandler = mute => m_Player?.setMute(mute);
            VLCActions.SendVideoCountHandler = OnSendVideoCount;
        }

        /// <summary>
        /// 播放一段录像，从第 progress 秒开始
        /// </summary>
        private void OnPlayUrl(IntPtr handle, string url, long progress)
        {
            // If playUrl returns false, no seek is attempted.
            if (m_Player == null || !m_Player.playUrl(url))
                return;
            // progress is in seconds and setVideoTime takes milliseconds, so 90 becomes 90000; 0
            // plays from the start.
            if (progress > 0)
                m_Player.setVideoTime(progress * 1000);
        }

        /// <summary>
        /// 当天没有录像：停下正在放的
        /// </summary>
        private void OnSendVideoCount(int count)
        {
            // Only a count of exactly zero stops playback; any other count leaves the player as it
            // is.
            if (count == 0)
                m_Player?.Stop();
        }

        #endregion
    }
}
