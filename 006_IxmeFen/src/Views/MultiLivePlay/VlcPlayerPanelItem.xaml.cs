/*
 * A grid cell that shows a player control running in a separate add-in process. The static
 * constructor rebuilds the add-in store in the working directory and keeps the first
 * IVlcPlayerCtlAddin token. LoadAddIn starts or reuses an AddInProcess, activates the add-in on
 * the UI thread, puts its UI in brContent, wraps it in AddinCtlVlcPlayer, and starts a loop that
 * reads status every 300 ms and forwards play states and trigger callbacks. PlayUrl returns at
 * once and plays on a worker thread once LoadAddIn has supplied the process and player. ResumeCtl
 * closes the process and replays the last URL, while Dispose marks shutdown so state events stop.
 */
using System;
using System.AddIn.Hosting;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Utilities;
using TELNERIO.VLCPlayerForm;
using TELNERIO.VLCPlayerForm.VlcPlayers;
using DrareTra.Helpers;
using AddinViews;
using DrareTra.Net;
using System.AddIn;
using System.Windows.Threading;

namespace IxmeFen.Views.MultiLivePlay
{
    public partial class VlcPlayerPanelItem : IBlockGridItem, IVlcPlayerCtl
    {
        #region Static

        static VlcPlayerPanelItem()
        {
            //预编译插件
            string path = Environment.CurrentDirectory;
            // The path is the process working directory, so the pipeline folders must be found
            // there.
            AddInStore.Rebuild(path);

            //找到所有插件
            var tokens = AddInStore.FindAddIns(typeof(IVlcPlayerCtlAddin), path, Array.Empty<string>());
            // If no add-in is found the token stays null; Activate in LoadAddIn then throws, which
            // is caught there and marks the add-in as failed.
            _customPlayerAddInToken = tokens.FirstOrDefault();

            LogHelper.WriteLog($"初始化插件令牌完成{_customPlayerAddInToken}");
        }
        #endregion

        #region Fields

        /// <summary>
        /// 自定义播放器管道
        /// </summary>
        private static AddInToken _customPlayerAddInToken;

        /// <summary>
        /// 记录最新的视频播放地址（用于重连）
        /// </summary>
        private string _lastPlayingUrl;

        /// <summary>
        /// 管理播放器状态的线程是否中断
        /// </summary>
        private bool _isRuningBlocksManagerTask;

        /// <summary>
        /// 插件激活失败（PlayUrl不再等待播放器UI）
        /// </summary>
        private bool _isAddInFailed;

        /// <summary>
        /// CancellationTokenSource主要用于取消异步操作、相关信息提供
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// 插件播放器进程
        /// </summary>
        public AddInProcess _addInProcess;

        /// <summary>
        /// 是否正在关闭
        /// </summary>
        private bool _isShuttingDown;

        #endregion

        #region Constructor

        public VlcPlayerPanelItem()
        {
            InitializeComponent();

            this.Loaded += VlcPlayerPanelItem_Loaded;
            this.Unloaded += VlcPlayerPanelItem_UnLoaded;
        }

        #endregion

        #region Event Handler

        private void VlcPlayerPanelItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Dispose sets the shutdown flag; a cell that is loaded again clears it and raises
            // state events again.
            _isShuttingDown = false;
        }


        private void VlcPlayerPanelItem_UnLoaded(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="url">播放串</param>
        public bool PlayUrl(string url)
        {
            // The worker's bool result is discarded, so a failure reaches callers only as
            // EvtEncounteredError through PlayerStateChanged.
            Task.Run(() =>
            {
                //等待进程初始化完成
                if (_addInProcess == null)
                {
                    LogHelper.WriteLog($"宫格{Id}-未检测到播放器进程，等待一会", panel: LogType.LogType_Err);
                    // The three wait loops poll every 20 ms and have no upper bound. They end only
                    // after LoadAddIn has assigned the process, the control and the player, or
                    // has failed to activate the add-in, which is reported as an error.
                    while (_addInProcess == null)
                    {
                        Thread.Sleep(20);
                    }
                }
                if (m_PlayerCtl == null)
                {
                    LogHelper.WriteLog($"宫格{Id}-PlayerCtl播放器UI没有初始化完成，等待一会", panel: LogType.LogType_Err);
                    while (m_PlayerCtl == null && !_isAddInFailed)
                    {
                        Thread.Sleep(20);
                    }
                    if (m_PlayerCtl == null)
                    {
                        InvokePlayerStateChanged(PlayerStateTypeEnum.EvtEncounteredError);
                        return false;
                    }
                }
                if (VlcPlayer == null)
                {
                    LogHelper.WriteLog($"宫格{Id}-VlcPlayer播放器没有初始化完成，等待一会", panel: LogType.LogType_Err);
                    while (VlcPlayer == null)
                    {
                        Thread.Sleep(20);
                    }
                }
                // Stored only once a player exists; ReConnectURL replays this value and Stop
                // clears it.
                _lastPlayingUrl = url;
                System.DateTime dtBegin = System.DateTime.Now;

                try
                {
                    VlcPlayer.PlayUrl(url);
                }
                catch (Exception)
                {
                    // The exception becomes an error state; the worker still logs the elapsed time
                    // and returns true.
                    InvokePlayerStateChanged(PlayerStateTypeEnum.EvtEncounteredError);
                }

                System.DateTime dtEnd = System.DateTime.Now;
                LogHelper.WriteLog(string.Format("调用: VlcPlayer.PlayUrl()完成! 耗时：{0}秒", dtEnd.Subtract(dtBegin).TotalSeconds));
                return true;
            });

            // Returns before the worker has even started waiting, so true does not mean playback
            // began.
            return true;
        }

        public void UpdateRender()
        {
            // Does nothing until an add-in has been activated.
            _VlcPlayerAddin?.Invoke(new PlayerBlockCmdModel() { CmdType = PlayerBlockCmdEnum.UpdateRenderRequest, Value = true });
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            // With the URL cleared, a later reconnect reports EvtEncounteredError instead of
            // replaying.
            _lastPlayingUrl = null;
            VlcPlayer?.Stop();
        }

        /// <summary>
        /// 重置播放控件
        /// </summary>
        public void ResumeCtl()
        {
            // Nothing to restart before LoadAddIn has assigned a process, or after Close has
            // cleared it.
            if (_addInProcess == null)
            {
                return;
            }

            ReConnectAddIn();
        }

        public void InvokePlayerStateChanged(PlayerStateTypeEnum playerState)
        {
            // Keeps state events from reaching subscribers while the cell is being disposed.
            if (_isShuttingDown)
            {
                return;
            }

            PlayerStateChanged?.Invoke(playerState);
        }

        #endregion



        #region IBlockGridItem Members

        /// <summary>
        /// 当前播放状态改变事件
        /// </summary>
        public event Action<PlayerStateTypeEnum> PlayerStateChanged;

        /// <summary>
        /// 当前播放状态
        /// </summary>
        public PlayerStateTypeEnum PlayerStateType { get; private set; }

        /// <summary>
        /// 图片被双击
        /// </summary>
        public event Action<object, object> CallBackTrigger;

        /// <summary>
        /// 触发回调集合
        /// </summary>
        public List<object> TriggerObjList { get; private set; }

        /// <summary>
        /// 取得子控件
        /// </summary>
        public FrameworkElement GetUI(int id)
        {
            // Null until LoadAddIn has activated the add-in; the id is passed through to the
            // add-in's own GetUI.
            if (_VlcPlayerAddin == null)
            {
                return null;
            }

            return _VlcPlayerAddin.GetUI(id);
        }
               
        public void InvokeCallBackTrigger(object arg1, object arg2)
        {
            CallBackTrigger?.Invoke(arg1, arg2);
        }

        /// <summary>
        /// Vlc播放器
        /// </summary>
        public IVlcPlayer VlcPlayer { get; private set; }

        /// <summary>
        /// 播放器ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 显示该宫格
        /// </summary>
        public bool Visible
        {
            get => base.Visibility == Visibility.Visible;
            // Collapsed rather than Hidden, so a hidden cell takes no layout space.
            set => base.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 画面宽度
        /// </summary>
        public int PictureWidth => (int)base.ActualWidth;

        /// <summary>
        /// 画面高度
        /// </summary>
        public int PictureHeight => (int)base.ActualHeight;

        /// <summary>
        /// 多宫格分块管理工具
        /// </summary>
        public MultiBlocksGridTool<VlcPlayerLayerItem> MultiBlocksTool { get; private set; }

        /// <summary>
        /// 是否隐藏视频，显示黑框
        /// </summary>
        public bool IsPictureShow
        {
            // brContent holds the player UI, so collapsing it hides the video while the cell
            // itself stays in place.
            set => brContent.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            get => brContent.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// 是否选中该宫格（项）
        /// </summary>
        public bool IsSelected { get; set; }

        #endregion


        /// <summary>
        /// 播放器控件
        /// </summary>
        private FrameworkElement m_PlayerCtl;

        private AddinViews.IVlcPlayerCtlAddin _VlcPlayerAddin= null;

        const int WM_SETREDRAW = 11;

        [DllImport("user32")]
        extern static int SendMessage(IntPtr hwnd, int wMsg, int wParam, IntPtr lParam);

        //添加播放控件插件
        public void LoadAddIn(AddInProcess addInProcess)
        {
            try
            {
                // Cleared so that PlayUrl waits for the new control and player instead of using
                // those of an earlier load.
                m_PlayerCtl = null;
                VlcPlayer = null;
                _isAddInFailed = false;

                // A process that reports ProcessId -1 is treated as not running and replaced;
                // KeepAlive keeps the new process alive even when it holds no add-ins.
                if (addInProcess == null || addInProcess.ProcessId == -1)
                {
                    addInProcess = new AddInProcess()
                    {
                        KeepAlive = true,
                    };

                    addInProcess.Start();
                    LogHelper.WriteLog("LoadAddIn中启动一个新的子进程");
                }

                Thread.Sleep(100);

                //将插件控件的容器加上，防止未初始化改变UI
                this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    try
                    {
                        // Earlier players are hidden but left in place; the cleanup task below
                        // removes them once the new one is added.
                        for (int j = 0; j < this.brContent.Children.Count; j++)
                        {
                            this.brContent.Children[j].Visibility = Visibility.Hidden;
                        }
                        if (addInProcess == null)
                            return;

                        LogHelper.WriteLog("准备激活插件播放器,宫格：" + this.Id.ToString());


                        // If activation or GetUI throws, the error is logged and m_PlayerCtl stays
                        // null. PlayUrl then stops waiting and reports an error.
                        _VlcPlayerAddin = _customPlayerAddInToken.Activate<AddinViews.IVlcPlayerCtlAddin>(addInProcess, AddInSecurityLevel.FullTrust);
                        DateTime dtBegin = DateTime.Now;//获取当前时间
                        m_PlayerCtl = _VlcPlayerAddin.GetUI(this.Id);
                        // The new control is added last, which the cleanup below relies on when it
                        // keeps only the final child.
                        this.brContent.Children.Add(m_PlayerCtl);

                        DateTime dtEnd = DateTime.Now;//获取结束时间
                        LogHelper.WriteLog($"初始化播放器对象耗时：{dtEnd.Subtract(dtBegin).TotalSeconds}秒,宫格：" + this.Id.ToString());
                        LogHelper.WriteLog("激活插件播放器完成,宫格：" + this.Id.ToString());
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("准备激活插件播放器异常：" + ex.ToString() + ex.StackTrace, panel: LogType.LogType_Err);
                        _isAddInFailed = true;
                    }
                }));


                //播放器播放控件
                VlcPlayer = new AddinCtlVlcPlayer(_VlcPlayerAddin);

                // Each load gets a fresh token source; only Close cancels it.
                _isRuningBlocksManagerTask = true;
                _cancellationTokenSource = new CancellationTokenSource();

                // BlocksManagerTask is async void, so the call returns at its first await and the
                // cleanup runs about a second later. With children [old1, old2, new], Count - 1 is
                // 2, so old1 and old2 are removed and new stays. They are copied to a list first
                // because removing by index would shift the rest.
                Task.Run(() =>
                {
                    try
                    {
                        BlocksManagerTask(_cancellationTokenSource.Token);
                        Task.Delay(1000).Wait();
                        this.Dispatcher.Invoke(() =>
                        {
                            List<FrameworkElement> list = new List<FrameworkElement>();
                            for (int j = 0; j < this.brContent.Children.Count - 1; j++)
                            {
                                list.Add(this.brContent.Children[j] as FrameworkElement);
                            }
                            foreach (var item in list)
                            {
                                this.brContent.Children.Remove(item);
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("移除播放器异常：" + ex.ToString() + ex.StackTrace, panel: LogType.LogType_Err);
                    }
                },_cancellationTokenSource.Token);
                // Assigned last, so PlayUrl's first wait ends only after activation and the
                // wrapper are done; if anything above throws, the field keeps its previous value.
                _addInProcess = addInProcess;
            }
            catch (Exception error)
            {
                LogHelper.WriteLog("LoadAddIn激活插件播放器异常：" + error.ToString(), panel: LogType.LogType_Err);
            }
        }

        /// <summary>
        /// 关闭该播放器：清理资源
        /// </summary>
        private async Task Close()
        {
            // Close contains no await, so all of it runs synchronously before its Task is
            // returned. Both the flag and the token stop the polling loop, which checks them only
            // between polls.
            _isRuningBlocksManagerTask = false;
            _cancellationTokenSource?.Cancel();

            // With the process field cleared, ResumeCtl does nothing and PlayUrl waits until the
            // next LoadAddIn.
            _addInProcess?.Shutdown();
            _addInProcess = null;

            VlcPlayer?.Dispose();
        }

        /// <summary>
        /// 重新连接
        /// </summary>
        private async void ReConnectAddIn()
        {
            //清理资源
            Close();

            // Dispose sets this flag before calling Close, so a disposed cell does not reconnect.
            if (_isShuttingDown)
            {
                return;
            }
            // The controller is asked to release the process for this cell's Id.
            MultiLivePlayersCtr.Current.DisposeAddInProcess(Id);
            // Raised directly, so it is not held back by the shutdown check in
            // InvokePlayerStateChanged.
            this.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.EvtStopping);
            ReConnectURL();
        }

        private void ReConnectURL()
        {
            if (!string.IsNullOrWhiteSpace(_lastPlayingUrl))
            {
                // The replay waits on its worker until a new LoadAddIn supplies the process and
                // player; EvtStopping is raised right away, before playback starts.
                PlayUrl(_lastPlayingUrl);
                InvokePlayerStateChanged(PlayerStateTypeEnum.EvtStopping);
                return;
            }

            // Nothing was playing, so there is nothing to replay and an error state is raised.
            this.PlayerStateChanged?.Invoke(PlayerStateTypeEnum.EvtEncounteredError);
        }

        /// <summary>
        /// 管理播放器的状态
        /// </summary>
        /// <param name="token">取消令牌</param>
        private async void BlocksManagerTask(CancellationToken token)
        {
            // Runs until Close clears the flag or cancels the token, polling the add-in every 300
            // ms.
            while (_isRuningBlocksManagerTask)
            {
                try
                {
                    //同步加载播放器运行状态
                    GetStatus();

                    // Checked after the poll, so a cancel that arrives during GetStatus skips the
                    // delay.
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }
                    await Task.Delay(300);
                }
                catch (RemotingException ex)
                {
                    // A RemotingException means the call to the add-in process failed, so the
                    // controller is asked to resume this cell.
                    LogHelper.WriteLog("播放器进程发生RemotingException：" + ex.Message + "，尝试重连", panel: LogType.LogType_Err);
                    Console.WriteLine("进程离线了....,再来一个.....");

                    MultiLivePlayersCtr.Current.ResumeCtl(Id);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    LogHelper.WriteLog("播放器进程发生错误：" + ex.Message, panel: LogType.LogType_Err);
                }

                // Also checked after a caught exception, so a loop whose cell was closed during
                // recovery ends without polling again.
                if (token.IsCancellationRequested)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// 获取播放器的状态
        /// </summary>
        public PlayerBlockStatusModel GetStatus()
        {
            // Null before activation, which lets polling start before the add-in is ready.
            if (_VlcPlayerAddin==null)
            {
                return null;
            }

            // This call crosses into the add-in process; its RemotingException reaches the catch
            // in BlocksManagerTask.
            PlayerBlockStatusModel status = _VlcPlayerAddin.GetStatus();

            if (status == null)
            {
                return null;
            }

            //防止非法状态
            if (status.PlayState != PlayerStateTypeEnum.Default)
            {
                this.PlayerStateType = status.PlayState;
                this.InvokePlayerStateChanged(status.PlayState);
            }

            //透传回调
            if (status.TriggerObjList != this.TriggerObjList)
            {
                this.TriggerObjList = status.TriggerObjList;
                if (this.TriggerObjList != null && this.TriggerObjList.Count == 2)
                {
                    this.InvokeCallBackTrigger(this.TriggerObjList[0], this.TriggerObjList[1]);
                }
            }

            return status;
        }
        #region IDispose Members

        /// <summary>
        /// 清理资源
        /// </summary>
        public void Dispose()
        {
            // Set before Close so that no further state events are raised and no reconnect starts
            // while the cell is being disposed.
            this._isShuttingDown = true;

            this.Close();
        }

        #endregion
    }
}
