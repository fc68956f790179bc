/*
 * Shows one cell of a multi-view live video grid and turns that cell's player callbacks into
 * on-screen status and startup timing reports. Every action looks up the cell's view model with
 * MultiLivePlayersCtr.Current.GetPlayBlockItem(Id), so Id must match a registered block.
 * PlayerStateChangedHandle runs each callback on the UI thread, filters the state, and updates the
 * tip overlays. For failure states it starts reconnects and reports status. It also times the
 * startup phases Opening, Playing, Playing_NoData and Living in static per-device dictionaries on
 * VlcPlayerBlockItemVM. Mouse-enter and mouse-leave counters open a control popup, and the context
 * menu, buttons and slider forward to the view model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using TreeView = System.Windows.Controls.TreeView;

using DrareTra.Actions;


using DrareTra.Enums;
using DrareTra.Helpers;
using DrareTra.Utilities;

using TELNERIO.VLCPlayerForm;

using Path = System.IO.Path;

using Application = System.Windows.Application;
using StackPanel = System.Windows.Controls.StackPanel;
using IxmeFen.ViewModels;
using IxmeFen.Device;
using System.Net.NetworkInformation;
using System.Windows.Interop;
using IxmeFen.Function;
using IxmeFen.Net;
namespace IxmeFen.Views.MultiLivePlay
{
    /// <summary>
    /// VlcPlayerLayerItem.xaml 的交互逻辑
    /// </summary>
    public partial class VlcPlayerLayerItem : UserControl, IBlockGridItem
    {
        /// <summary>
        /// Cached on first selection from the main window and reused afterwards, so the window cast
        /// happens once per control.
        /// </summary>
        private CommonBase MyBase;

        /// <summary>
        /// Timing text for the current playback. Opening resets it, Playing, Playing_NoData and
        /// Living each append a phase, and Living logs the whole string together with the total
        /// time.
        /// </summary>
        private string playStateTimeContent = "";
        public IVlcPlayerCtl VlcPlayerCtl { get; private set; }
        /// <summary>
        /// 窗口是否透明
        /// </summary>
        public static bool IsEnableSelected { get; set; } = true;

        /// <summary>
        /// The background brush depends on the static IsEnableSelected at construction time, so
        /// changing that flag later does not repaint controls that already exist. The context menu
        /// is built here, so ContextMenu.Items[0] exists before any state callback calls
        /// UpdateContextMenuEnable.
        /// </summary>
        public VlcPlayerLayerItem()
        {
            InitializeComponent();
            InitContextMenu();
            brLayout.Background = new SolidColorBrush(IsEnableSelected ? Color.FromArgb(0x01, 0x00, 0x00, 0x00) : Colors.Transparent);
            SizeChanged += VlcPlayerLayerItem_SizeChanged;

        }
        /// <summary>
        /// Pushes the slider value, rounded with Convert.ToInt32, to the view model. It only does
        /// so when the block exists and its player is created, so slider moves made before playback
        /// are dropped.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var slider = sender as Slider;

            VlcPlayerBlockItemVM playBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            if (playBlockItem != null)
            {
                if (playBlockItem.VlcPlayerCtl?.VlcPlayer != null)
                {
                    playBlockItem.VideoVolume = Convert.ToInt32(slider.Value);
                }
            }
        }
        /// <summary>
        /// Counts pending pointer entries over the video surface and the popup; the popup stays
        /// open while it is above zero.
        /// </summary>
        private int m_PopUpCount = 0;

        private bool _isPopUp = false;

        /// <summary>
        /// Two pairs of handlers share this counter: the popup and the picture box. Leave always
        /// decrements, but enter increments only while playing, so the clamp at zero stops an
        /// unmatched leave from driving it negative. Example: enter the picture (1), enter the
        /// popup (2), leave the picture (1) keeps the popup open; a single leave from 1 gives 0 and
        /// closes it.
        /// </summary>
        private int popUpCount
        {
            get { return m_PopUpCount; }


            set
            {
                m_PopUpCount = value;
                if (m_PopUpCount < 0)
                    m_PopUpCount = 0;

                IsPopUp = m_PopUpCount > 0;
            }
        }

        /// <summary>
        /// Opening resizes myPanel to the grid's width minus 2 before IsOpen is set, so the popup
        /// always matches the current cell size.
        /// </summary>
        public bool IsPopUp
        {
            get { return _isPopUp; }
            set
            {

                _isPopUp = value;
                if (value)
                {
                    myPanel.Width = GridCtrl.ActualWidth - 2;
                }
                CusPopup.IsOpen = IsPopUp;
            }
        }
        /// <summary>
        /// Only counts while the block reports IsPlaying, so hovering an idle cell never opens the
        /// controls.
        /// </summary>
        private void PopupEx_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var playBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            if (playBlockItem != null)
            {
                if (playBlockItem.IsPlaying)
                    popUpCount++;
            }
        }

        private void PopupEx_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            popUpCount--;
        }

        /// <summary>
        /// A checked toggle selects HD and an unchecked one selects BD. Nothing happens until the
        /// block has a player instance.
        /// </summary>
        private void HdorSD(object sender, RoutedEventArgs e)
        {
            var playBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            if (playBlockItem != null)
            {
                if (playBlockItem.VlcPlayerCtl?.VlcPlayer != null)
                {
                    var btn = sender as CALVOTEC.Views.Controls.PressedButtonEx;
                    if (btn.IsChecked == true)
                    {
                        playBlockItem.SetResolution(ResolutionTypeEnum.HD);
                    }
                    else
                    {
                        playBlockItem.SetResolution(ResolutionTypeEnum.BD);
                    }
                }
            }
        }
        private void btnFullWindow_Click(object sender, RoutedEventArgs e)
        {
            MultiLivePlayersCtr.Current.SwitchFullScreen(true);
        }

        private void Flip(object sender, RoutedEventArgs e)
        {

        }

        private void soundClick(object sender, RoutedEventArgs e)
        {
            EnableVolume();
        }
        public int Id { get; set; }

        /// <summary>
        /// Maps to Collapsed, not Hidden, so a hidden cell gives up its layout space.
        /// </summary>
        public bool Visible
        {
            get => Visibility == System.Windows.Visibility.Visible;
            set => Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// The getter reads the border width, so it reports only the visual state. With
        /// IsEnableSelected false, setting true leaves a zero border and the getter then returns
        /// false.
        /// </summary>
        public bool IsSelected
        {
            get => brLayout.BorderThickness.Left > 0;
            set
            {
                // Example: value true with IsEnableSelected true gives a 3-pixel border; any false
                // input gives 0.
                brLayout.BorderThickness = new Thickness(value && IsEnableSelected ? 3 : 0);

                if (value)
                {
                    var playBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
                    // Lazy lookup so the control can be built before the main window's CommonBase
                    // is ready.
                    if (MyBase == null)

                    {
                        MyBase = ((TY_MainWindow)Application.Current.MainWindow).CommonBase;
                    }

                    // An empty uid leaves CommonBase.CurrentDevice unchanged, so selecting an
                    // empty cell keeps the previous device name.
                    var strCode = playBlockItem?.PlayInfo?.uid ?? "";
                    if (!string.IsNullOrEmpty(strCode))
                    {
                        MyBase.CurrentDevice = DeviceMgr.GetDevice(strCode)?.cameraNickName;
                    }

                }
            }
        }

        private void VlcPlayerLayerItem_SizeChanged(object sender, RoutedEventArgs e)
        {

        }

        private void HandleToMultiLivingFullScreen(object obj)
        {
            bool isFullScreen = Convert.ToBoolean(obj);
            var ctMenuCtl = (ContextMenu.Items[3] as MenuItem);
            if (ctMenuCtl != null)
            {
                ctMenuCtl.Header = isFullScreen ? "退出全屏" : "全屏模式";
            }
        }

        /// <summary>
        /// 重置播放窗口状态
        /// </summary>
        public void ReSetStatus()
        {
            // Puts the cell back to its idle look and drops its timing entries, so the next
            // Opening starts a new measurement from scratch.
            var playBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            // Invoke is synchronous, so the overlay reset finishes before the dictionaries are
            // touched. When called from inside the state handler it already runs on the UI thread
            // and executes inline.
            this.Dispatcher.Invoke(new Action(() =>
            {
                imgDefault.Visibility = System.Windows.Visibility.Visible;
                imgLoading.Visibility = System.Windows.Visibility.Collapsed;
                tTips.Visibility = System.Windows.Visibility.Collapsed;
                tTips.Text = "加载中...1%";
                spTips.Visibility = System.Windows.Visibility.Visible;
                tNetTips.Visibility = System.Windows.Visibility.Collapsed;
            }));
            // The dictionaries are keyed by device uid, so one device's timing is shared by every
            // cell showing that uid.
            if (!string.IsNullOrWhiteSpace(playBlockItem.PlayInfo?.uid))
            {
                if (VlcPlayerBlockItemVM.dtBegin.ContainsKey(playBlockItem.PlayInfo?.uid))
                {
                    VlcPlayerBlockItemVM.dtBegin.Remove(playBlockItem.PlayInfo?.uid);
                }
                if (VlcPlayerBlockItemVM.dtEnd.ContainsKey(playBlockItem.PlayInfo?.uid))
                {
                    VlcPlayerBlockItemVM.dtEnd.Remove(playBlockItem.PlayInfo?.uid);
                }

            }


        }
        /// <summary>
        /// Same reset as ReSetStatus, except that the block is looked up after the UI reset instead
        /// of before it.
        /// </summary>
        public void ReSetStatusTemp()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                imgDefault.Visibility = System.Windows.Visibility.Visible;
                imgLoading.Visibility = System.Windows.Visibility.Collapsed;
                tTips.Visibility = System.Windows.Visibility.Collapsed;
                tTips.Text = "加载中...1%";
                spTips.Visibility = System.Windows.Visibility.Visible;
                tNetTips.Visibility = System.Windows.Visibility.Collapsed;
            }));
            var playBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);

            if (!string.IsNullOrWhiteSpace(playBlockItem.PlayInfo?.uid))
            {

                if (VlcPlayerBlockItemVM.dtBegin.ContainsKey(playBlockItem.PlayInfo?.uid))
                {
                    VlcPlayerBlockItemVM.dtBegin.Remove(playBlockItem.PlayInfo?.uid);
                }
                if (VlcPlayerBlockItemVM.dtEnd.ContainsKey(playBlockItem.PlayInfo?.uid))
                {
                    VlcPlayerBlockItemVM.dtEnd.Remove(playBlockItem.PlayInfo?.uid);
                }
            }

        }
        #region 事件处理函数
        private void wfPictureBox_MouseEnter(object sender, EventArgs e)
        {
            var playBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            if (playBlockItem != null)
            {
                if (playBlockItem.IsPlaying)
                    popUpCount++;
            }
        }

        private void wfPictureBox_MouseLeave(object sender, EventArgs e)
        {
            popUpCount--;
        }
        #endregion
        /// <summary>
        /// Player callbacks can come from non-UI threads, so the whole body is marshalled with
        /// Dispatcher.Invoke before any control is touched.
        /// </summary>
        public void PlayerStateChangedHandle(PlayerStateTypeEnum playerStateType)
        {
            Console.WriteLine(string.Format("PlayerStateChangedHandle--{0}", playerStateType));
            string seconds = "0";
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (MultiLivePlayersCtr.Current == null)
                    return;
                if (string.IsNullOrWhiteSpace(playerStateType.ToString()))
                {
                    return;
                }
                VlcPlayerBlockItemVM blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
                // Filtering rules: a cell without a uid is forced to None, which resets it.
                // Buffering while the block is suspended also becomes None. A None for a cell that
                // has both a uid and a currentDevice is ignored, so a bound cell is not wiped by a
                // stray None.
                if (string.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid))
                {
                    playerStateType = PlayerStateTypeEnum.None;
                }
                else if (blockItem.IsSuspend && playerStateType == PlayerStateTypeEnum.Buffering)
                {
                    playerStateType = PlayerStateTypeEnum.None;
                }
                else if (!string.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid))
                {
                    if (!string.IsNullOrWhiteSpace(blockItem.PlayInfo?.currentDevice))
                    {
                        if (playerStateType == PlayerStateTypeEnum.None)
                        {
                            return;
                        }
                    }

                }


                // The picture counts as shown only for Living and Has_Video_ToBeShown; the tip
                // panel is visible in every other state.
                blockItem.VlcPlayerCtl.IsPictureShow = (playerStateType == PlayerStateTypeEnum.Living || playerStateType == PlayerStateTypeEnum.Has_Video_ToBeShown);
                spTips.Visibility = blockItem.VlcPlayerCtl.IsPictureShow ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

                imgDefault.Visibility = System.Windows.Visibility.Visible;
                imgLoading.Visibility = System.Windows.Visibility.Collapsed;

                tTips.Visibility = System.Windows.Visibility.Visible;

                tNetTips.Visibility = System.Windows.Visibility.Collapsed;

                // Seeds both timestamps the first time a uid reports a non-filtered state. Every
                // later state for this uid therefore finds dtBegin and dtEnd, which the indexer
                // reads in the timing cases need. ContainsKey guards keep an existing start time.
                if (!string.IsNullOrWhiteSpace(blockItem.PlayInfo?.uid))
                {

                    if (!VlcPlayerBlockItemVM.dtEnd.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        VlcPlayerBlockItemVM.dtEnd.Add(blockItem.PlayInfo?.uid, DateTime.Now);
                    }
                    if (!VlcPlayerBlockItemVM.dtBegin.ContainsKey(blockItem.PlayInfo?.uid))
                    {
                        VlcPlayerBlockItemVM.dtBegin.Add(blockItem.PlayInfo?.uid, DateTime.Now);

                    }
                }
                switch (playerStateType)
                {
                    case PlayerStateTypeEnum.Error:
                        // The reconnect argument 3 is passed the same way for every failure state
                        // here.
                        blockItem?.CreateTaskToRunReconnect(3);
                        break;
                    case PlayerStateTypeEnum.None:
                        ReSetStatus();
                        break;
                    case PlayerStateTypeEnum.Offline:
                        tTips.Text = "设备不在线";
                        break;
                    // URL failures report status -2 to SquaredAction; the other failure states
                    // below report -1, and Playing_NoData and Living report 1.
                    case PlayerStateTypeEnum.GetUrlErr:
                        tTips.Text = "获取视频地址失败";
                        blockItem?.CreateTaskToRunReconnect(3);
                        //添加视频异常记录
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -2);
                        TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_play_fail", blockItem.PlayInfo?.uid);
                        break;
                    case PlayerStateTypeEnum.StreamErr:
                        tTips.Text = "无法与服务端建立连接";
                        blockItem?.CreateTaskToRunReconnect(3);
                        Console.WriteLine(string.Format("视窗【{0}】视频渲染失败！", blockItem.Id + 1));
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1);
                        //添加视频异常记录
                        TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_play_fail", blockItem.PlayInfo?.uid);
                        string.Format("视窗【{0}】视频渲染失败！ 设备码【{1}】 Playurl:【{2}】 - {3}", blockItem.Id + 1, blockItem.PlayInfo?.uid, blockItem.PlayInfo?.url, DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss:zzz"));
                        break;
                    case PlayerStateTypeEnum.NoPackageErr:
                        tTips.Text = "    ";
                        blockItem?.CreateTaskToRunReconnect(3);
                        Console.WriteLine(string.Format("视窗【{0}】视频渲染失败！", blockItem.Id + 1));
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1);
                        //添加视频异常记录
                        TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_play_fail", blockItem.PlayInfo?.uid);
                        string.Format("视窗【{0}】视频渲染失败！ 设备码【{1}】 Playurl:【{2}】 - {3}", blockItem.Id + 1, blockItem.PlayInfo?.uid, blockItem.PlayInfo?.url, DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss:zzz"));
                        break;
                    case PlayerStateTypeEnum.NetUnstable:
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1);
                        tTips.Text = "网络不稳定，建议检查网络情况，减少路数播放";
                        blockItem?.CreateTaskToRunReconnect(3);
                        break;
                    case PlayerStateTypeEnum.Parse_ErrorOrUnsupported:
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1);
                        tTips.Text = "视频解码失败";
                        blockItem?.CreateTaskToRunReconnect(3);
                        break;
                    case PlayerStateTypeEnum.Buffering:
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1);
                        // Playing_NoData sets this exact text, so a Buffering callback after that
                        // phase clears the tip instead of leaving it stuck at 85%.
                        if (tTips.Text == "加载中...85%")
                        {
                            tTips.Text = "";
                        }
                        //增加获取视频实时地址重试机制
                        blockItem?.CreateTaskToRunReconnect(3);
                        break;
                    case PlayerStateTypeEnum.Not_Have_VideoData:
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo?.uid, -1);
                        tTips.Text = "客户端接收不到设备视频流";
                        blockItem?.CreateTaskToRunReconnect(3);
                        break;
                    // Opening and Playing share the overlay update, showing 10% or 60%, and then
                    // split into separate timing steps.
                    case PlayerStateTypeEnum.Opening:
                    case PlayerStateTypeEnum.Playing:
                        imgDefault.Visibility = System.Windows.Visibility.Collapsed;

                        tTips.Text = "加载中..." + (playerStateType == PlayerStateTypeEnum.Opening ? "10%" : "60%");

                        if (playerStateType == PlayerStateTypeEnum.Opening)
                        {
                            playStateTimeContent = "";
                            NotifyDeviceTreeSetting(blockItem);
                        }
                        seconds = DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds.ToString();
                        if (playerStateType == PlayerStateTypeEnum.Opening)
                        {
                            // Requesting phase: dtEnd moves to now, and the gap from dtBegin is
                            // the request time. Example: dtBegin at t=0 and Opening at t=0.5 log
                            // 0.5 seconds.
                            VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid] = DateTime.Now;
                            var request_start_time = VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid].Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds.ToString();
                            Console.WriteLine(blockItem.PlayInfo?.uid + "实时视频播放Requesting耗时：" + request_start_time + "秒");
                            LogHelper.WriteLog(blockItem.PlayInfo?.uid + "实时视频播放Requesting耗时：" + request_start_time + "秒");
                            playStateTimeContent = "Requesting耗时：" + request_start_time + "秒";

                        }
                        else
                        {
                            // Connecting phase: the time since the previous dtEnd is logged and
                            // stored in tdi for this uid, then dtEnd advances. Example: Playing at
                            // t=1.2 after Opening at t=0.5 gives 0.7.
                            var request_connect_time = DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid]).TotalSeconds.ToString();

                            if (VlcPlayerBlockItemVM.tdi.ContainsKey(blockItem.PlayInfo?.uid))
                            {
                                VlcPlayerBlockItemVM.tdi[blockItem.PlayInfo?.uid] = DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid]).TotalSeconds;
                            }
                            else
                            {
                                VlcPlayerBlockItemVM.tdi.Add(blockItem.PlayInfo?.uid, DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid]).TotalSeconds);
                            }

                            Console.WriteLine(blockItem.PlayInfo?.uid + "实时视频播放Requesting-Connecting耗时：" + request_connect_time + "秒");
                            LogHelper.WriteLog(blockItem.PlayInfo?.uid + "实时视频播放Requesting-Connecting耗时：" + request_connect_time + "秒");
                            VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid] = DateTime.Now;
                            playStateTimeContent += " Connecting耗时：" + request_connect_time + "秒";

                        }

                        break;
                    case PlayerStateTypeEnum.Playing_NoData:


                        // Play phase: td is overwritten, not added to, with the time since the
                        // previous mark, so it restarts for each new playback. Example:
                        // Playing_NoData at t=2.0 after Playing at t=1.2 stores td = 0.8.
                        seconds = DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds.ToString();

                        if (VlcPlayerBlockItemVM.td.ContainsKey(blockItem.PlayInfo?.uid))
                        {
                            VlcPlayerBlockItemVM.td[blockItem.PlayInfo?.uid] = DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid]).TotalSeconds;
                        }
                        else
                        {
                            VlcPlayerBlockItemVM.td.Add(blockItem.PlayInfo?.uid, DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid]).TotalSeconds);

                        }


                        var connect_play_time = DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid]).TotalSeconds.ToString();
                        Console.WriteLine(blockItem.PlayInfo?.uid + "实时视频播放Connecting-Play耗时：" + connect_play_time + "秒");
                        LogHelper.WriteLog(blockItem.PlayInfo?.uid + "实时视频播放Connecting-Play耗时：" + connect_play_time + "秒");
                        VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid] = DateTime.Now;
                        playStateTimeContent += " Play耗时：" + connect_play_time + "秒";
                        imgDefault.Visibility = System.Windows.Visibility.Collapsed;

                        tTips.Text = "加载中...85%";
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo.uid, 1);
                        // Applies the decoder's picture size as the aspect ratio once frames start
                        // to arrive.
                        blockItem.SetAspectRatio(blockItem.VlcPlayerCtl.PictureWidth, blockItem.VlcPlayerCtl.PictureHeight);
                        TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_play_success", blockItem.PlayInfo?.uid);

                        break;
                    case PlayerStateTypeEnum.Living:

                        seconds = DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds.ToString();


                        // Living phase: the gap since Playing_NoData is added to td, so td covers
                        // the whole span from Playing to Living. Example: Living at t=2.3 adds
                        // 0.3, giving td = 1.1 and a total of 2.3 from dtBegin.
                        var H264_Has_data_time = DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid]).TotalSeconds.ToString();
                        if (VlcPlayerBlockItemVM.td.ContainsKey(blockItem.PlayInfo?.uid))
                        {
                            VlcPlayerBlockItemVM.td[blockItem.PlayInfo?.uid] += DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid]).TotalSeconds;

                        }
                        else
                        {
                            VlcPlayerBlockItemVM.td.Add(blockItem.PlayInfo?.uid, DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid]).TotalSeconds);
                        }

                        VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid] = DateTime.Now;
                        Console.WriteLine(blockItem.PlayInfo?.uid + "实时视频播放Play-Living耗时：" + H264_Has_data_time + "秒");
                        LogHelper.WriteLog(blockItem.PlayInfo?.uid + "实时视频播放Play-Living耗时：" + H264_Has_data_time + "秒");
                        playStateTimeContent += " Living耗时：" + H264_Has_data_time + "秒";

                        var Total_request_live_time = VlcPlayerBlockItemVM.dtEnd[blockItem.PlayInfo?.uid].Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds.ToString();
                        Console.WriteLine(blockItem.PlayInfo?.uid + "实时视频播放Total耗时：" + Total_request_live_time + "秒——" + playStateTimeContent);
                        LogHelper.WriteLog(blockItem.PlayInfo?.uid + "实时视频播放Total耗时：" + Total_request_live_time + "秒——" + playStateTimeContent);
                        // Builds the timing report. Convert.ToInt64 rounds to the nearest integer
                        // with ties to even, so requestTime 2.3 becomes 2, tdi 0.7 becomes 1 and
                        // td 1.1 becomes 1. A uid missing from tdi or td is reported as 0.
                        NetDataBase net = new NetDataBase();
                        net.code = 300000;
                        net.msg = "实时视频链接播放耗时";
                        net.requestTime = Convert.ToInt64(DateTime.Now.Subtract(VlcPlayerBlockItemVM.dtBegin[blockItem.PlayInfo?.uid]).TotalSeconds);
                        if (VlcPlayerBlockItemVM.tdi.ContainsKey(blockItem.PlayInfo?.uid))
                        {
                            net.tdi = Convert.ToInt64(VlcPlayerBlockItemVM.tdi[blockItem.PlayInfo?.uid]);
                        }
                        else
                        {
                            net.tdi = 0;
                        }

                        if (VlcPlayerBlockItemVM.td.ContainsKey(blockItem.PlayInfo?.uid))
                        {
                            net.td = Convert.ToInt64(VlcPlayerBlockItemVM.td[blockItem.PlayInfo?.uid]);
                        }
                        else
                        {
                            net.td = 0;
                        }
                        TalleViaLogHelper.AddTalleViaLog(net, "30000", "", "pc_live_play_time", blockItem.PlayInfo?.uid, JsonHelper.JsonSerializerByObj(net, false));
                        blockItem.SetAspectRatio(blockItem.VlcPlayerCtl.PictureWidth, blockItem.VlcPlayerCtl.PictureHeight);
                        // Runs on a pool thread 800 ms after Living. It assigns IsVolumeEnable to
                        // itself so the view model re-applies the current audio setting, and it
                        // sets the aspect ratio again once the picture size has settled.
                        Task.Run(async () =>
                        {
                            await Task.Delay(800);
                            blockItem.IsVolumeEnable = blockItem.IsVolumeEnable;
                            blockItem.SetAspectRatio(blockItem.VlcPlayerCtl.PictureWidth, blockItem.VlcPlayerCtl.PictureHeight);
                        });
                        SquaredAction.NotifyPlayingStatus(blockItem.PlayInfo.uid, 1);
                        NotifyDeviceTreeSetting(blockItem);
                        break;
                    // The tip tNetTips is shown after 2 seconds, but only if the picture is still
                    // showing then, and it is hidden again 5 seconds later. Each step goes back
                    // through the dispatcher because the delays run off the UI thread.
                    case PlayerStateTypeEnum.Has_Video_ToBeShown:

                        Task.Run(async () =>
                        {
                            await Task.Delay(2000);
                            this.Dispatcher.Invoke(() =>
                            {

                                if (blockItem.VlcPlayerCtl.IsPictureShow)
                                {
                                    tNetTips.Visibility = System.Windows.Visibility.Visible;
                                }

                            });
                            await Task.Delay(5000);
                            this.Dispatcher.Invoke(() =>
                            {
                                tNetTips.Visibility = System.Windows.Visibility.Collapsed;
                            });
                        });

                        LogHelper.WriteLog("设备码【" + blockItem.PlayInfo?.uid + "】 回调状态：【" + playerStateType.ToString() + "】");
                        // The state is relabelled as Living after its own log line, so the final
                        // log and the menu update treat it as live playback.
                        playerStateType = PlayerStateTypeEnum.Living;
                        break;
                    case PlayerStateTypeEnum.Hide:

                        imgDefault.Visibility = System.Windows.Visibility.Collapsed;

                        break;
                }
                // Every state that gets past the filters is logged here. Has_Video_ToBeShown is
                // logged under its own name inside its case and as Living here.
                LogHelper.WriteLog("设备码【" + blockItem.PlayInfo?.uid + "】 回调状态：【" + playerStateType.ToString() + "】");
                UpdateContextMenuEnable(playerStateType == PlayerStateTypeEnum.Living);
            }));
        }

        private void NotifyDeviceTreeSetting(VlcPlayerBlockItemVM blockItem)
        {
        }
        /// <summary>
        /// Builds a menu with one stop item and takes its style from the application resources.
        /// UpdateContextMenuEnable then sets its initial enabled state.
        /// </summary>
        private void InitContextMenu()
        {
            ContextMenu cm = new ContextMenu();
            cm.Items.Add(UIHelper.CreateMenuItem("停止播放", HandleMenuItemClick));
            ContextMenu = cm;
           
            this.ContextMenu.Style = Application.Current.Resources["CommonCMenuStyle"] as Style;
            ContextMenuOpening += VlcPlayerLayerItem_ContextMenuOpening;
            UpdateContextMenuEnable(false);
        }
        private void VlcPlayerLayerItem_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            //设置上下文菜单
            var playBlockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            if (playBlockItem != null)
            {
                if (playBlockItem.VlcPlayerCtl.PlayerStateType != PlayerStateTypeEnum.None)
                {
                    if (!string.IsNullOrEmpty(playBlockItem?.PlayInfo?.uid))
                    {

                    }
                }
            }
        }

        /// <summary>
        /// The stop item is enabled only when the block has a non-empty uid. The call works before
        /// the grid controller exists, because a missing controller gives a null block and
        /// therefore a disabled item.
        /// </summary>
        private void UpdateContextMenuEnable(bool isLiving)
        {
            var blockItem = MultiLivePlayersCtr.Current?.GetPlayBlockItem(Id);
            var enableMenu = !string.IsNullOrEmpty(blockItem?.PlayInfo?.uid);
            (ContextMenu.Items[0] as MenuItem).IsEnabled = enableMenu;
        }
        /// <summary>
        /// The switch key joins the menu item header and the button content. A sender that is not
        /// that type contributes an empty string, so the key is the text of whichever control
        /// raised the event.
        /// </summary>
        private async void HandleMenuItemClick(object sender, RoutedEventArgs e)
        {
            var blockItem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            var mnuItem = sender as MenuItem;
            var btnItem = sender as Button;
            switch ($"{mnuItem?.Header}{btnItem?.Content?.ToString()}")
            {
                case "停止播放":
                    blockItem.CloseView();
                    break;
                case "关闭全部视窗":
                    var allBlocks = MultiLivePlayersCtr.Current.GetAllPlayBlocks();
                    foreach (var playBlockItem in allBlocks)
                    {
                        playBlockItem.CloseView();
                    }
                    break;
                case "全屏模式":
                    MultiLivePlayersCtr.Current.SwitchFullScreen(true);
                    break;
                case "退出全屏":
                    MultiLivePlayersCtr.Current.SwitchFullScreen(false);
                    break;
                case "刷新视窗":
                    blockItem.OpenDevice(blockItem.PlayInfo);
                    break;
                case "切换至标清":
                case "切换至高清":
                    // After switching, the header is set to the opposite option. Example:
                    // switching to BD makes the next label offer HD.
                    var resolutionType = blockItem.SwitchResolution();
                    mnuItem.Header = resolutionType == ResolutionTypeEnum.BD ? "切换至高清" : "切换至标清";
                    break;
                case "关闭语音监听":
                case "开启语音监听":
                    // Flips the audio flag and records a sound event for the device.
                    blockItem.IsVolumeEnable = !blockItem.IsVolumeEnable;
                    TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_sound", blockItem?.PlayInfo?.uid);
                    break;
            }
        }
        private void btnCloseView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MultiLivePlayersCtr.Current.GetPlayBlockItem(Id).CloseView();
        }
        private void btnReConnect_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Reopens the same PlayInfo that the block already holds, so the cell reconnects to
            // the device it was showing.
            MultiLivePlayersCtr.Current.GetPlayBlockItem(Id).OpenDevice(MultiLivePlayersCtr.Current.GetPlayBlockItem(Id).PlayInfo);
        }
        /// <summary>
        /// 声音键控制
        /// </summary>
        private void EnableVolume()
        {
            //根据当前的双状态按钮的状态确定播放器播放的声音
            var volumePressedState = soundBtn.IsChecked ?? false;
            // A checked sound button means muted: it disables the slider and audio. An unchecked
            // button enables both and re-applies the slider's current value, so the volume returns
            // to the level the slider shows.
            var playitem = MultiLivePlayersCtr.Current.GetPlayBlockItem(Id);
            mySlider.IsEnabled = !volumePressedState;
            playitem.IsVolumeEnable = !volumePressedState;
            if (!volumePressedState)
            {
                var volume = mySlider.Value;
                playitem.VideoVolume = Convert.ToInt32(volume);
            }
        }
    }
}
