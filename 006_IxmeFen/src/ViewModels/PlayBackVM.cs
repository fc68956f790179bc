/*
 * Drives playback of a camera's cloud recordings for one day in a WPF view, with a 1440-minute
 * timeline. When a list of recordings arrives, RevNetDataVideoCloud turns it into blocks with
 * seconds-of-day bounds, marks their minutes on the timeline and plays the first block.
 * BeginPlayBack records the block in LastRegion and asks for its URL; CallVideoCloudURL then hands
 * that URL and the block's start offset to VLC. VLC progress callbacks set m_NewCurrentSecond,
 * which a 200 ms polling loop turns into AxisDate. End-of-play callbacks move on to the next
 * block, and timeline drags or axis-date events pick the block that covers the chosen second.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DrareTra.Actions;
using DrareTra.Event;
using DrareTra.Helpers;
using TELNERIO.VLC;
using IxmeFen.Actions;
using IxmeFen.Event;
using IxmeFen.Models;
using IxmeFen.Net;
using IxmeFen.RunData;
using IxmeFen.VideoCloud;
using IxmeFen.Views;
using VideoStateAxis;

namespace IxmeFen.ViewModels
{
    /// <summary>
    /// 回放视图模型
    /// </summary>
    public class PlayBackVM : ViewModelBase
    {
        /// <summary>
        /// 当前播放区块
        /// </summary>
        private RegionItem LastRegion;
        /// <summary>
        /// 当前秒数 绝对时间
        /// </summary>
        long m_NewCurrentSecond = 0;

        //VLC播放器
        private VLCPlayerV1 vlc = null;

        //下载录像用
        vm_CloudVideoDownLoad vm_cloudVideoDownLoad = new vm_CloudVideoDownLoad();

        /// <summary>
        /// Holds the current day's blocks. Each block's Count equals its position in RegionList,
        /// and EventClose relies on that to find the next block.
        /// </summary>
        PlayRegion _playRegion = new PlayRegion();

        #region 属性

        #region 全天时间轴

        /// <summary>
        /// 全天分钟数
        /// </summary>
        int m_AllTimeLen = 1440;


        /// <summary>
        /// 时间轴数据源
        /// </summary>
        private ObservableCollection<VideoStateItem> _videoSource = new ObservableCollection<VideoStateItem>();
        /// <summary>
        /// 获取或设置时间轴数据源
        /// </summary>
        public ObservableCollection<VideoStateItem> VideoSource
        {
            get { return _videoSource; }
            set
            {
                _videoSource = value;
                this.OnPropertyChanged(() => VideoSource);
            }
        }

        /// <summary>
        /// 时间轴item
        /// </summary>
        private VideoStateItem _videoStateItem = new VideoStateItem();
        /// <summary>
        /// 获取或设置时间轴item
        /// </summary>
        public VideoStateItem videoStateItem
        {
            get { return _videoStateItem; }
            set
            {
                _videoStateItem = value;
                this.OnPropertyChanged(() => videoStateItem);
            }
        }

        #endregion

        /// <summary>
        /// 声音控制复选项变化
        /// </summary>
        private bool _isSoundChecked = false;
        /// <summary>
        /// 获取或设置声音控制复选项变化
        /// </summary>
        public bool IsSoundChecked
        {
            get
            {
                return _isSoundChecked;
            }
            set
            {
                // Only a real change calls VLCActions.Mute: true passes 1 and false passes 0.
                // Setting the same value again makes no Mute call but still raises
                // PropertyChanged.
                if (_isSoundChecked != value)
                {
                    if (value)
                    {
                        VLCActions.Mute(1);
                    }
                    else
                    {
                        VLCActions.Mute(0);
                    }
                }

                _isSoundChecked = value;
                this.OnPropertyChanged(() => IsSoundChecked);
            }
        }

        /// <summary>
        /// 播放暂停
        /// </summary>
        private bool _isPlayBackPlay = false;
        /// <summary>
        /// 获取或设置播放暂停
        /// </summary>
        public bool IsPlayBackPlay
        {
            get { return _isPlayBackPlay; }
            set
            {
                // Either value calls VLCActions.PausePlay. The field keeps the value that was set,
                // with no check of the player's actual state.
                if (value == false)
                {
                    VLCActions.PausePlay();
                }
                else
                {
                    VLCActions.PausePlay();
                }

                _isPlayBackPlay = value;
                this.OnPropertyChanged(() => IsPlayBackPlay);
            }
        }

        /// <summary>
        /// 是否能播放
        /// </summary>
        private bool _canPlayBack = false;
        /// <summary>
        /// 获取或设置是否能播放
        /// </summary>
        public bool CanPlayBack
        {
            get { return _canPlayBack; }
            set
            {
                _canPlayBack = value;
                this.OnPropertyChanged(() => CanPlayBack);
            }
        }

        /// <summary>
        /// 是否展开
        /// </summary>
        private bool _isPopUp = false;
        /// <summary>
        /// 获取或设置是否展开
        /// </summary>
        public bool IsPopUp
        {
            get { return _isPopUp; }
            set
            {
                _isPopUp = value;
                this.OnPropertyChanged(() => IsPopUp);
            }
        }


        //声音保存值
        double LastVolumn = 50;

        /// <summary>
        /// 声音调整
        /// </summary>
        private double _volumnValue = 50;
        /// <summary>
        /// 获取或设置声音调整
        /// </summary>
        public double VolumnValue
        {
            get
            {
                return _volumnValue;
            }
            set
            {
                _volumnValue = value;

                // Zero is not remembered, so LastVolumn keeps the last non-zero level. Setting 30
                // and then 0 leaves LastVolumn at 30. The int cast truncates, so 42.7 is sent as
                // 42.
                if (_volumnValue != 0)
                {
                    LastVolumn = _volumnValue;
                }
                VLCActions.SetVolume((int)_volumnValue);
                this.OnPropertyChanged(() => VolumnValue);
            }
        }

        //绝对时间
        /// <summary>
        /// 时间轴时间
        /// </summary>
        private DateTime _axisDate = DateTime.MinValue;
        /// <summary>
        /// 获取或设置时间轴时间
        /// </summary>
        public DateTime AxisDate
        {
            get { return _axisDate; }
            set
            {
                _axisDate = value;
                this.OnPropertyChanged(() => AxisDate);
            }
        }


        private int _msgCount = 0;
        /// <summary>
        /// 消息总数
        /// </summary>
        public int MsgCount
        {
            get { return _msgCount; }
            set
            {
                _msgCount = value;
                // The badge is hidden only at zero. Any other count, including a negative one,
                // makes it visible.
                if (_msgCount == 0)
                {
                    MsgVisiable = Visibility.Hidden;
                }
                else
                {
                    MsgVisiable = Visibility.Visible;
                }
                this.OnPropertyChanged(() => MsgCount);
            }
        }

        private Visibility _msgVisiable = Visibility.Hidden;
        /// <summary>
        /// 消息总数可见
        /// </summary>
        public Visibility MsgVisiable
        {
            get { return _msgVisiable; }
            set
            {
                _msgVisiable = value;
                this.OnPropertyChanged(() => MsgVisiable);
            }
        }

        #endregion

        #region 命令
        public CommandBase LoadCommand { get; set; }
        public CommandBase UnloadedCommand { get; set; }
        public CommandBase DownloadCmd { get; set; }
        #endregion

        #region Icon图标

        /// <summary>
        /// 录像下载按钮按钮
        /// </summary>
        IconTextButtonModel _recordIconTextButton = new IconTextButtonModel()
        {
            Text = "录像下载",
            NormalIcon = new BitmapImage(new Uri(@"/IxmeFen;component/Images/iCON_Record_normal2.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri(@"/IxmeFen;component/Images/iCON_Record_hover3.png", UriKind.Relative)),
            PressIcon = new BitmapImage(new Uri(@"/IxmeFen;component/Images/iCON_Record_hover3.png", UriKind.Relative))
        };
        /// <summary>
        /// 获取或设置录像下载按钮按钮
        /// </summary>
        public IconTextButtonModel RecordIconTextButton
        {
            get { return _recordIconTextButton; }
        }

        /// <summary>
        /// 消息告警按钮
        /// </summary>
        IconTextButtonModel _warningMsgTextButton = new IconTextButtonModel()
        {
            Text = "消息告警",
            NormalIcon = new BitmapImage(new Uri(@"/IxmeFen;component/Images/iCON_WarningMessages_normal.png", UriKind.Relative)),
            HoverIcon = new BitmapImage(new Uri(@"/IxmeFen;component/Images/iCON_WarningMessages_hover.png", UriKind.Relative)),
            PressIcon = new BitmapImage(new Uri(@"/IxmeFen;component/Images/iCON_WarningMessages_hover.png", UriKind.Relative))
        };
        /// <summary>
        /// 获取或设置消息告警按钮
        /// </summary>
        public IconTextButtonModel WarningMsgTextButton
        {
            get { return _warningMsgTextButton; }
        }
        #endregion


        #region 构造
        /// <summary>
        /// 构造
        /// </summary>
        public PlayBackVM()
        {
            this.RecordIconTextButton.Command = new CommandBase(DownloadExcute);
            this.WarningMsgTextButton.Command = new CommandBase(WarnMsgExcute);
            WarningMsgTextButton.IsEnabled = false;

            // These static handlers are assigned with = rather than +=, so each new PlayBackVM
            // replaces the handlers set by the one before. They are not undone in RemoveListener.
            AxisTimeAction.OnAxisRegionClearHandler = OnAxisRegionClear;


            LoadCommand = new CommandBase(LoadExcute);
            UnloadedCommand = new CommandBase(UnloadedExcute);
            DownloadCmd = new CommandBase(DownloadExcute);
            //回放云存列表返回
            TimerulerAction.RevNetDataVideoCloudHandler = RevNetDataVideoCloud;
            //时间轴点击
            AxisTimeAction.OnAxisTimeChangedHandler = OnAxisTimeChanged;

            //时间设置
            AxisTimeAction.OnAxisTime000Handler = OnAxisTime000;

            //vlc播放状态
            VLCActions.OnPlayerPlayingHandler = OnPlayerPlaying;

            //播放秒进度
            VLCActions.SecondPositionChangedHandler = SecondPositionChanged;

            //播放结束
            VLCActions.PlayEndedHandler = PlayEnded;

            //左边列表改变
            PlayBackAction.LeftListChangedHandler = OnLeftListChanged;
        }

        ~PlayBackVM()
        {
        }

        void OnLeftListChanged()
        {
            //录像按钮
            RecordIconTextButton.IsEnabled = true;

            // Clears the blocks but leaves LastRegion and the timeline data alone. With RegionList
            // empty, the polling loop stops updating AxisDate and drags return early until new
            // recordings arrive.
            SetAxisTime000(DateTime.Now);
            if (_playRegion != null)
            {
                _playRegion.RegionList.Clear();
            }
        }

        /// <summary>
        /// 添加监听
        /// </summary>
        void AddListener()
        {
            // These subscriptions are paired one-for-one with RemoveListener. LoadExcute's isLoad
            // guard keeps them from being added twice while the view stays loaded.
            VLCActions.MediaParsedChangedEndHandler += OnMediaParsedChangedEnd;
            EventMgr.AddListener(IxmeFen.Event.EventId.VideoCloudURL, CallVideoCloudURL);
            EventMgr.AddListener(IxmeFen.Event.EventId.NotifyGetMsgCount, CallBackGetWarningMsg);
            EventMgr.AddListener(IxmeFen.Event.EventId.NotifyAxisDateChange, CallBackAxisDateChange);
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        void RemoveListener()
        {
            VLCActions.MediaParsedChangedEndHandler -= OnMediaParsedChangedEnd;
            EventMgr.RemoveListener(IxmeFen.Event.EventId.VideoCloudURL, CallVideoCloudURL);
            EventMgr.RemoveListener(IxmeFen.Event.EventId.NotifyGetMsgCount, CallBackGetWarningMsg);
            EventMgr.RemoveListener(IxmeFen.Event.EventId.NotifyAxisDateChange, CallBackAxisDateChange);
        }

        #endregion

        /// <summary>
        /// 卸载
        /// </summary>
        void UnloadedExcute(object obj)
        {
            LogHelper.WriteLog("回放UnloadedExcute  加载", LogType.Debug);
            RecordIconTextButton.IsEnabled = false;
            WarningMsgTextButton.IsEnabled = false;
            // Clearing isLoad ends the RefreshAxisDate loop within about 200 ms. It also lets the
            // next LoadExcute run in full again.
            isLoad = false;
            PageActions.NotifyLeftPlayBackUnLoad();
            EventMgr.TriggerEvent(IxmeFen.Event.EventId.NotifyShowMsgList, false);
            MsgCount = 0;

            // Sending an empty list clears any message list that another listener is holding.
            List<NetDataSendMsgListModel> datas = new List<NetDataSendMsgListModel>();
            EventMgr.TriggerEvent(IxmeFen.Event.EventId.NotifySendMsgList, datas);
            RemoveListener();
        }

        /// <summary>
        /// 播放结束
        /// </summary>
        void PlayEnded(int frame)
        {
            // Only a frame value of -1 moves playback on. It does nothing if no block has been
            // played yet.
            if (frame == -1)
            {
                if (LastRegion == null) return;
                LogHelper.WriteLog(string.Format("vlc -- PlayEnded 当前块号:" + LastRegion.Count), LogType.Debug);
                IsPlayBackPlay = false;
                EventClose();
            }
        }

        /// <summary>
        /// 刷新时间
        /// </summary>
        async void RefreshAxisDate()
        {
            // Remembers the last second shown, so AxisDate is only written when VLC has reported a
            // new position.
            long _oldCurrentSecond = 0;
            await Task.Run(() =>
            {
                // Runs on a thread-pool thread and polls every 200 ms until UnloadedExcute clears
                // isLoad. AxisDate is therefore set from outside the UI thread.
                while (isLoad)
                {
                    //只有新的时间轴位置变化才更新
                    if (LastRegion != null && _oldCurrentSecond != m_NewCurrentSecond && _playRegion.RegionList.Count > 0)
                    {
                        //如果正在拖动，不需要自动刷新
                        if (_isDragTimeLine)
                        {
                            // While the user holds the timeline, automatic updates pause so they
                            // don't pull the cursor away. _oldCurrentSecond stays unchanged, so
                            // the first poll after release still applies the latest position.
                            Thread.Sleep(200);
                            continue;
                        }

                        //实时更新时间
                        DateTime dt = LastRegion.datetime000.AddSeconds(m_NewCurrentSecond);
                        // m_NewCurrentSecond is a second of the day. With datetime000 at midnight
                        // and 3725 seconds, AxisDate becomes 01:02:05 of the block's day.
                        AxisDate = dt;


                        _oldCurrentSecond = m_NewCurrentSecond;
                        AxisDate = dt;
                    }
                    Thread.Sleep(200);
                }
            });
        }


        void SecondPositionChanged(int frame, long second)
        {
            if (LastRegion != null)
            {
                // Adds the reported second to the current block's begin second to get a second of
                // the day. A block starting at 3600 with a report of 125 gives 3725.
                m_NewCurrentSecond = LastRegion.beginSecond + second;
            }
        }


        /// <summary>
        /// 时间轴000修改
        /// </summary>
        private void OnAxisTime000(DateTime obj)
        {
            SetAxisTime000(obj);

        }
        /// <summary>
        /// Moves the timeline to the value DateTimeHelper.GetTimeof000 returns for the given
        /// moment. Called on load, on list change and by the static axis handler.
        /// </summary>
        private void SetAxisTime000(DateTime dt)
        {
            //获取零点的时间轴
            AxisDate = DateTimeHelper.GetTimeof000(dt);
        }

        #region 时间轴拖动事件

        bool _isDragTimeLine = false;   //是否拖动
        public void DragTimeLinePressEvent(Object sender, RoutedEventArgs e)
        {
            Console.WriteLine("DragTimeLinePressEvent");
            // Set when the timeline is pressed. The release handler clears it, and RefreshAxisDate
            // checks it.
            _isDragTimeLine = true;
        }


        //对时间轴拖动的时间做操作响应
        public void DragTimeLineEvent(Object sender, RoutedEventArgs e)
        {
            // The flag is cleared before the early returns, so the polling loop resumes even when
            // no blocks exist.
            _isDragTimeLine = false;
            if (LastRegion == null) return;
            if (_playRegion.RegionList.Count <= 0)
            {
                return;
            }

            VideoStateAxisRoutedEventArgs args = e as VideoStateAxisRoutedEventArgs;

            // 当前拖动时间 的当天0点秒数
            long nowSecond = DateTimeHelper.GetTimeOfDayForSecond(args.TimeLine);

            // Block bounds are inclusive. With a block from 3600 to 7200 and a drop at 5000,
            // startProgress becomes 1400 and that block plays from that offset.
            bool isAt = false;
            //遍历区块
            foreach (var item in _playRegion.RegionList)
            {
                //如果拖动的点在区块内
                if (nowSecond >= item.beginSecond && nowSecond <= item.endSecond)
                {
                    LogHelper.WriteLog(string.Format("回放拖动 -范围内 nowSecond:{0} beginSecond:{1}", nowSecond, item.beginSecond), LogType.Debug);

                    item.startProgress = nowSecond - item.beginSecond;

                    BeginPlayBack(item);
                    isAt = true;
                    break;
                }
            }
            //找不到就找后面最近的一块 从开始播放
            if (!isAt)
            {
                Trace.WriteLine("拖动在区域范围之外");
                // Takes the first block in list order that starts after the drop point and plays
                // it from 0. For example, blocks 3600–7200 and 10800–14400 with a drop at 9000
                // give the second block. A drop after the last block's end starts nothing.
                foreach (var item in _playRegion.RegionList)
                {
                    if (nowSecond < item.beginSecond)
                    {
                        LogHelper.WriteLog(string.Format("回放拖动 -范围外 nowSecond:{0} beginSecond:{1}", nowSecond, item.beginSecond), LogType.Debug);
                        item.startProgress = 0;

                        BeginPlayBack(item);
                        break;
                    }
                }
            }

            // Raised after every drop that reaches this point, whether or not a block was found.
            EventMgr.TriggerEvent(IxmeFen.Event.EventId.NotifyMsgIsPlayingChange, DateTime.MinValue);
        }

        #endregion

        void OnAxisRegionClear()
        {
            // Runs on the UI thread. It replaces the source only when it holds something, reusing
            // the same videoStateItem with a fresh all-'\0' array of 1440 entries, which shows no
            // recorded minutes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                //清除时间轴区间
                if (_videoSource.Count > 0)
                {
                    ObservableCollection<VideoStateItem> source = new ObservableCollection<VideoStateItem>();
                    videoStateItem.AxisHistoryTimeList = new char[m_AllTimeLen];
                    source.Add(videoStateItem);
                    this.VideoSource = source;
                }
            });
        }
        void OnAxisTimeChanged(DateTime obj)
        {
        }


        #region 创建区块

        /// <summary>
        /// 云存列表返回
        /// 建立区块
        /// </summary>
        void RevNetDataVideoCloud(NetDataVideoCloud[] obj)
        {
            // A null list leaves the current blocks and timeline as they are. SendVideoCount is
            // not called in this case.
            if (obj == null)
            {
                LogHelper.WriteLog("RevNetDataVideoCloud 句柄返回空，请检查", LogType.Warn);
                return;
            }
            _playRegion.netDataVideoCloud = obj;
            int blockIndex = 0;  //块指标

            // The count is sent before the empty check, so VLCActions is also told about zero
            // recordings.
            VLCActions.SendVideoCount(obj.Count());

            // An empty list returns here, so blocks and timeline from an earlier day stay in
            // place.
            if (obj.Count() == 0)
            {
                LogHelper.WriteLog("RevNetDataVideoCloud 数据返回空，请检查", LogType.Warn);
                return;
            }
            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    //播放暂停
                    IsPlayBackPlay = false;

                    //清除索引
                    _playRegion.RegionList.Clear();

                    // The whole rebuild runs on the UI thread. The old blocks are dropped first,
                    // so each call rebuilds the day from scratch.
                    ObservableCollection<VideoStateItem> source1 = new ObservableCollection<VideoStateItem>();
                    char[] playBackList = new char[m_AllTimeLen];

                    foreach (var item in obj)
                    {
                        //开始时间 云存起始秒数
                        long beginTime = DateTimeHelper.GetTimeOfDayForSecond(item.startTime);
                        long endTime = DateTimeHelper.GetTimeOfDayForSecond(item.endTime);
                        _playRegion.RegionList.Add(new RegionItem());
                        // Count is set to the block's index, which is the key EventClose uses to
                        // reach block Count + 1.
                        _playRegion.RegionList[blockIndex].Count = blockIndex;
                        _playRegion.RegionList[blockIndex].beginSecond = beginTime;
                        _playRegion.RegionList[blockIndex].endSecond = endTime;
                        // Every block takes its device code from the camera selected when the list
                        // arrives, not from the recording data.
                        _playRegion.RegionList[blockIndex].pDeviceCode = MyBase.CurrentSelectedItem.uid;
                        _playRegion.RegionList[blockIndex].pFileId = item.id;

                        // Stores the midnight of the recording's start. RefreshAxisDate adds
                        // seconds-of-day to it to get an absolute time.
                        _playRegion.RegionList[blockIndex].datetime000 = DateTimeHelper.GetTimeof000(item.startTime);

                        //开始分钟数
                        long beginCount = beginTime / 60;
                        long endCount = endTime / 60;
                        // Marks every minute the recording touches, with both ends included. A
                        // recording from 3600 to 7199 seconds marks minutes 60 to 119 as '1'.
                        for (long i = beginCount; i <= endCount; i++)
                        {
                            playBackList[i] = '1';
                        }
                        blockIndex++;
                    }

                    //在UI线程给时间轴赋值
                    //更新数据源
                    videoStateItem.AxisHistoryTimeList = playBackList;
                    // The same videoStateItem instance is reused inside a new collection.
                    // Assigning VideoSource raises PropertyChanged, so the timeline picks up the
                    // new array.
                    source1.Add(videoStateItem);
                    this.VideoSource = source1;

                    //播放第一个区块
                    BeginPlayBack(_playRegion.RegionList[0]);

                    // Playback controls are enabled only after blocks exist. The first block is
                    // already requested, and IsSoundChecked is reset to false.
                    CanPlayBack = true;

                    //第一次默认开始播放
                    IsPlayBackPlay = true;
                    IsSoundChecked = false;
                }
                catch (Exception e)
                {
                    // Any exception during the rebuild is only logged, so blocks added before the
                    // failure remain in RegionList.
                    LogHelper.WriteLog(e.ToString(), LogType.Error);
                }

            });



        }

        //开始播放
        async void BeginPlayBack(RegionItem nowItem)
        {
            // Returns without setting LastRegion when there are no blocks. This keeps LastRegion
            // pointing only at members of the current list.
            if (_playRegion.RegionList.Count <= 0) return;
            await Task.Run(() =>
            {
                // LastRegion must be set before the URL request. CallVideoCloudURL reads its
                // startProgress when the reply arrives.
                LastRegion = nowItem;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IsPlayBackPlay = true;
                });

                //播放云存
                VideoCloudMgr.RefreshVideoURL(nowItem.pDeviceCode, nowItem.pFileId);

                Trace.WriteLine(string.Format("播放 设备编号:{0}, 文件编号:{1} 块号:{2}", nowItem.pDeviceCode, nowItem.pFileId, nowItem.Count));

                LogHelper.WriteLog(string.Format("播放 设备编号:{0}, 文件编号:{1} 块号:{2}", nowItem.pDeviceCode, nowItem.pFileId, nowItem.Count), LogType.Debug);
            });
        }

        /// <summary>
        /// 网络推送播放地址
        /// </summary>
        /// <param name="url"></param>
        /// <param name="progress"></param>
        void OnPlayUrl(string url, long progress)
        {
            // Passes IntPtr.Zero as the first argument, together with the URL and the start offset
            // in seconds from the block's start.
            VLCActions.OnPlayUrl(IntPtr.Zero, url, progress);
        }

        //播放时
        void OnMediaParsedChangedEnd(int frame)
        {
        }

        #endregion

        #region 消息管理

        /// <summary>
        /// 云存地址返回
        /// </summary>
        void CallVideoCloudURL(object pArgs)
        {
            if (LastRegion == null) return;
            S_VideoCloudURL returnValue = pArgs as S_VideoCloudURL;

            // Only code 0 starts playback. Any other reply is ignored, and the previous media
            // state stays as it was.
            if (returnValue.code == 0)
            {
                //开始播放
                Trace.WriteLine(string.Format("OnPlayUrl 块号:{0} 开始进度:{1}", LastRegion.Count, LastRegion.startProgress));
                LogHelper.WriteLog(string.Format("vlc -- OnPlayUrl 块号:{0} 开始进度:{1} 开始秒数:{2} 结束秒数:{3}",
                    LastRegion.Count, LastRegion.startProgress, LastRegion.beginSecond, LastRegion.endSecond), LogType.Debug);

                // These timestamps measure only how long the OnPlayUrl call blocks, not how long
                // it takes until frames appear.
                DateTime beforeDT = System.DateTime.Now;
                LogHelper.WriteLog("Vlc 云回放-触发Url播放前：" + beforeDT.ToString(), LogType.Debug);

                OnPlayUrl(returnValue.url, LastRegion.startProgress);

                DateTime afterDT = System.DateTime.Now;
                LogHelper.WriteLog("Vlc 云回放-触发Url播放后：" + afterDT.ToString(), LogType.Debug);

                TimeSpan ts = afterDT.Subtract(beforeDT);
                LogHelper.WriteLog("Vlc 云回放-触发Url播放耗时：" + ts.ToString(), LogType.Debug);
            }
        }

        /// <summary>
        /// 消息列表返回
        /// </summary>
        void CallBackGetWarningMsg(object pArgs)
        {
            List<DateTime> msgList = pArgs as List<DateTime>;
            // Takes the count from the list of alarm times and enables the alarm button once any
            // reply arrives, even an empty one.
            MsgCount = msgList.Count;
            WarningMsgTextButton.IsEnabled = true;
        }

        /// <summary>
        /// 时间轴时间变化
        /// </summary>
        void CallBackAxisDateChange(object pArgs)
        {
            DateTime dayTime = (DateTime)pArgs;

            // Rebuilds the time on DateTime.MinValue to drop the date and keep only the hour,
            // minute and second. This matches blocks that are keyed by second of the day.
            DateTime rightNowTime = DateTime.MinValue;
            rightNowTime = rightNowTime.AddHours(dayTime.Hour);
            rightNowTime = rightNowTime.AddMinutes(dayTime.Minute);
            rightNowTime = rightNowTime.AddSeconds(dayTime.Second);
            long nowSecond = DateTimeHelper.GetTimeOfDayForSecond(rightNowTime);

            //在RegionList中，找到区间

            RegionItem item = _playRegion.RegionList.Where(t => t.beginSecond <= nowSecond && t.endSecond >= nowSecond).FirstOrDefault();

            // Shows a notice and plays nothing when no block covers the requested second. Gaps
            // between recordings end up here.
            if (item == null)
            {
                MessageBox_Ext.Show("未发现对应云存！");
                return;
            }
            EventMgr.TriggerEvent(IxmeFen.Event.EventId.NotifyIsContractDateTime, true);

            // At 02:30:00, nowSecond is 9000, so a block from 7200 to 10800 starts 1800 seconds
            // in.
            item.startProgress = nowSecond - item.beginSecond;
            BeginPlayBack(item);

        }
        #endregion

        #region VLC播放器消息

        //VLC播放器准备就绪事件
        void EventPlaying()
        {
        }

        //VLC播放器关闭事件
        void EventClose()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Runs on the UI thread. It does nothing if no block was ever played or the list
                // was cleared, for example after OnLeftListChanged.
                if (LastRegion == null || _playRegion == null || _playRegion.RegionList.Count <= 0)
                {
                    return;
                }
                //如果已经是最后一个片段，就退出，否则播放下一个
                if (LastRegion.Count + 1 >= _playRegion.RegionList.Count)
                {
                    // Reached when LastRegion is the last block. With three blocks, Count 2 gives
                    // 3 >= 3, and playback stops with nothing queued.
                    Trace.WriteLine(_playRegion.RegionList[0].pDeviceCode + " 视频完整播放完毕");

                    LogHelper.WriteLog(_playRegion.RegionList[0].pDeviceCode + " 视频完整播放完毕", LogType.Debug);

                }
                else
                {
                    //开始播放下一块
                    RegionItem item = _playRegion.RegionList[LastRegion.Count + 1];
                    // Each block chains to the next through PlayEnded, which calls EventClose,
                    // which calls BeginPlayBack. The day plays through without further input, each
                    // next block from its start, whatever offset a drag once left on it.
                    item.startProgress = 0;
                    BeginPlayBack(item);

                    Trace.WriteLine(string.Format("{0} 开始播放，块号:{1}", item.pDeviceCode, item.Count));

                    LogHelper.WriteLog(string.Format("{0} 开始播放，块号:{1}", item.pDeviceCode, item.Count), LogType.Debug);
                }
            });

        }

        /// <summary>
        /// 设置时间
        /// </summary>
        void SetTime()
        {
        }

        void OnPlayerPlaying(long obj, int frame, string deviceCode)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Only a value of 1 counts as success. Both branches just log.
                if (obj == 1)
                {
                    LogHelper.WriteLog("vlc OnPlayerPlaying 播放成功", LogType.Debug);
                }
                else
                {
                    LogHelper.WriteLog("vlc 播放失败 OnPlayerPlaying回传值不为1", LogType.Error);
                }
            });
        }

        #endregion

        #region 下载，警告
        /// <summary>
        /// 下载
        /// </summary>
        void DownloadExcute(object obj)
        {
            // Without a selected camera the dialog is not opened.
            if (MyBase.CurrentSelectedItem == null)
            {
                LogHelper.WriteLog("录像下载 未选择摄像头直接返回", LogType.Warn);
                return;
            }


            // The dialog reads the camera and date from these shared RunDataMgr fields, so they
            // are set before ShowDialog. The date is written as eight digits in year, month, day
            // order.
            RunDataMgr.CurrentDeviceCode = MyBase.CurrentSelectedItem.uid;
            RunDataMgr.CurrentDeviceName = MyBase.CurrentSelectedItem.DisplayName;
            RunDataMgr.CurrentCloudVideoDate = MyBase.RecordDate.ToString("yyyyMMdd");
            frmCloudVideoDownLoad frm = new frmCloudVideoDownLoad();
            // One vm_CloudVideoDownLoad instance serves every opening of the dialog, so its state
            // carries over between downloads.
            frm.DataContext = vm_cloudVideoDownLoad;
            frm.ShowDialog();
        }

        void WarnMsgExcute(object obj)
        {
            // Only asks other listeners to show the list. Nothing here changes MsgCount.
            EventMgr.TriggerEvent(IxmeFen.Event.EventId.NotifyShowMsgList, true);
        }

        #endregion

        /// <summary>
        /// 加载
        /// </summary>
        bool isLoad = false;

        void LoadExcute(object obj)
        {

            LogHelper.WriteLog("回放LoadExcute  预备", LogType.Debug);
            PageActions.NotifyLeftPlayBackLoad();
            // MyBase is refreshed and the current device cleared on every load, even when the
            // isLoad guard below then returns.
            MyBase = ((TY_MainWindow)(Application.Current.MainWindow)).CommonBase;
            //清除当前摄像头
            MyBase.CurrentDevice = "";
            // Stops a second load while already loaded from adding listeners twice or starting a
            // second polling loop.
            if (isLoad == false)
            {
                isLoad = true;
            }
            else
            {
                return;
            }

            // Forgets the previous block, so the polling loop and VLC callbacks don't act on old
            // data until new recordings are played.
            LastRegion = null;

            SetAxisTime000(DateTime.Now);

            //播放器加载
            IsPopUp = true;
            //添加监听
            AddListener();

            //时间轴数据加载
            ObservableCollection<VideoStateItem> source1 = new ObservableCollection<VideoStateItem>();
            // An all-'\0' array of 1440 entries shows an empty day until RevNetDataVideoCloud
            // fills in recorded minutes.
            char[] playBackList = new char[m_AllTimeLen];
            videoStateItem.AxisHistoryTimeList = playBackList;
            source1.Add(videoStateItem);
            this.VideoSource = source1;

            CanPlayBack = false;

            // Starts the polling loop without awaiting it. The loop runs until UnloadedExcute sets
            // isLoad to false.
            RefreshAxisDate();

            LogHelper.WriteLog("回放LoadExcute  完毕", LogType.Debug);
        }

    }
    /// <summary>
    /// Holds the blocks built from one recordings reply, together with the raw array they came
    /// from. RegionList order follows the reply's order.
    /// </summary>
    public class PlayRegion
    {
        /// <summary>
        /// 区块索引 多个云存 分为多个块
        /// </summary>
        public List<RegionItem> RegionList = new List<RegionItem>();
        /// <summary>
        /// 真实云存数据
        /// </summary>
        public NetDataVideoCloud[] netDataVideoCloud;
    }
    /// <summary>
    /// 区块
    /// </summary>
    public class RegionItem
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int Count = 0;
        /// <summary>
        /// 0点绝对时间
        /// </summary>
        public DateTime datetime000;
        /// <summary>
        /// 起始秒数
        /// </summary>
        public long beginSecond = 0;
        /// <summary>
        /// 结束秒数
        /// </summary>
        public long endSecond = 0;
        /// <summary>
        /// 开始秒数
        /// </summary>
        public long startProgress = 0;
        /// <summary>
        /// 设备编号
        /// </summary>
        public string pDeviceCode;
        /// <summary>
        /// 云存编号
        /// </summary>
        public string pFileId;
    }
}
