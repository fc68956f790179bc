/*
 * Drives the left-hand camera list panel. It builds CameraList from the device dictionary that
 * arrives through EventMgr, keeps online counts and each item's highlight and selection flags in
 * step with the saved play data and the chosen grid layout, and turns list selections into
 * SquaredAction playback requests. The constructor assigns its own methods to static handlers on
 * PageActions and SquaredAction, and assignment replaces any earlier handler, so the most recently
 * built instance receives those calls. EventMgr listeners are added on the load notification and
 * removed on unload, on window closing or on a page change. Alongside this it refreshes a clock
 * string once a second, manages the popup button and its focus, and runs a logout that clears
 * cookies and user.ini and then relaunches the executable.
 */
namespace IxmeFen.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Threading;
    using CefSharp;
    using DrareTra;
    using DrareTra.Actions;
    using DrareTra.Event;
    using DrareTra.Helpers;
    using DrareTra.Net;
    using DrareTra.UserInfors;
    using IxmeFen.Device;
    using IxmeFen.Event;
    using IxmeFen.Function;
    using IxmeFen.Net;
    using IxmeFen.RunData;
    using IxmeFen.SaveData;
    using IxmeFen.Views;
    public class LeftPanelVM : ViewModelBase
    {
        /// <summary> 定义计时器本届 </summary>
        private DispatcherTimer dispatcherTimer;

        /// <summary> 人脸快照 </summary>
        private ImageSource _faceBitmapImage;

        /// <summary> 清晰度 </summary>
        private int resolution;

        /// <summary>
        /// Bound popup state: PopupExcute flips IsPopUp, and Popup_OnClosed and
        /// WalterlvDemoControl_MouseUp work on the control's popup directly.
        /// </summary>
        private bool _isPopUp;

        private bool _isStaysOpen;

        private bool _isPopupFocus;

        private string _customerName;

        private string _annotation;

        private Visibility _thisVisible;

        /// <summary>
        /// Rebuilt from scratch by CallBackAllDevice, and every other member finds entries by uid,
        /// so the item objects are replaced on each full refresh and any flags they held are lost.
        /// </summary>
        private ObservableCollection<CameraItemVM> _cameraList = new ObservableCollection<CameraItemVM>();

        private LeftPlayBackVM _LeftPlayBackVM = new LeftPlayBackVM();

        /// <summary>
        /// Set by the refresh command. In Squared1 mode the next ListBox_SelectionChanged is
        /// swallowed and the flag is cleared; in other layouts it stays set until a Squared1
        /// selection consumes it.
        /// </summary>
        private bool isFreshButtonDown = false;

        private bool _isSquared4Loaded;

        /// <summary>
        /// The view, captured from the command parameter on the first LoadExcute that passes one.
        /// The popup methods dereference it without a check, so they need that load to have
        /// happened first.
        /// </summary>
        private LeftPanelCtl thisCtl;
        /// <summary>
        /// Makes LoadExcute do its work once per load cycle. Only OnNotifyLeftPanelUnLoad clears
        /// it; UnloadExcute alone does not.
        /// </summary>
        private bool isLoad;

        private Dictionary<string, DeviceItem> _lastDic;

        #region GetFocus
        /// <summary>
        /// Native keyboard focus call, used to push focus into the popup's own window handle after
        /// it opens.
        /// </summary>
        [DllImport("user32", EntryPoint = "SetFocus")]
        public static extern IntPtr SetFocus(IntPtr hWnd);
        #endregion

        /// <summary>
        /// The format gives a two-digit month and day with their literal unit characters, then the
        /// time on a 24-hour clock. Invoke runs the assignment on the application dispatcher so the
        /// bound text changes on the UI thread.
        /// </summary>
        private void OnDispatcherTimer(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Annotation = DateTime.Now.ToString("MM月dd日 HH:mm");
            });
        }

        public ImageSource FaceBitmapImage
        {
            get { return _faceBitmapImage; }
            set
            {
                _faceBitmapImage = value;
                OnPropertyChanged(() => this.FaceBitmapImage);
            }
        }

        public bool IsPopUp
        {
            get { return _isPopUp; }
            set
            {
                _isPopUp = value;
                OnPropertyChanged(() => this.IsPopUp);
            }
        }

        public bool IsStaysOpen
        {
            get { return _isStaysOpen; }
            set
            {
                _isStaysOpen = value;
                OnPropertyChanged(() => this.IsStaysOpen);
            }
        }

        public bool IsPopupFocus
        {
            get { return _isPopupFocus; }
            set
            {
                _isPopupFocus = value;
                OnPropertyChanged(() => this.IsPopupFocus);
            }
        }

        public string CustomerName
        {
            get { return _customerName; }
            set
            {
                _customerName = value;
                OnPropertyChanged(() => this.CustomerName);
            }
        }

        public string Annotation
        {
            get { return _annotation; }
            set
            {
                _annotation = value;
                OnPropertyChanged(() => this.Annotation);
            }
        }

        public Visibility ThisVisible
        {
            get { return _thisVisible; }
            set
            {
                // Only a real visibility change clears every item's selection and highlight.
                // Setting the same value again leaves the flags alone, so the list shows nothing
                // selected after the panel is shown or hidden.
                if (_thisVisible != value)
                { foreach (CameraItemVM item in CameraList) { item.IsSelected = false; item.IsHighlight = false; } }
                _thisVisible = value;
                OnPropertyChanged(() => this.ThisVisible);
            }
        }

        public ObservableCollection<CameraItemVM> CameraList
        {
            get { return _cameraList; }
            set
            {
                _cameraList = value;
                OnPropertyChanged(() => this.CameraList);
            }
        }

        public LeftPlayBackVM LeftPlayBackVM
        {
            get { return _LeftPlayBackVM; }
            set
            {
                _LeftPlayBackVM = value;
                OnPropertyChanged(() => this.LeftPlayBackVM);
            }
        }

        public CommandBase LoadCommand { get; set; }

        public CommandBase UnloadCommand { get; set; }

        public CommandBase PopupCmd { get; set; }

        public CommandBase LogOutCmd { get; set; }


        public CommandBase RefreshLeftListCmd { get; set; }

        ~LeftPanelVM()
        {
        }

        /// <summary>
        /// 用户点击摄像头列表
        /// </summary>
        private bool m_IsUserClick = true;

        /// <summary>
        /// 用户选中的设备
        /// </summary>
        private List<string> idList = new List<string>();
        /// <summary>
        /// 初始化
        /// </summary>
        public LeftPanelVM()
        {
            // These are plain assignments, so a second instance takes over these page callbacks
            // from the first.
            PageActions.NotifyLeftPanelLoadHandler = this.OnNotifyLeftPanelLoad;
            PageActions.NotifyLeftPanelUnLoadHandler = this.OnNotifyLeftPanelUnLoad;
            PageActions.ChangeCameraNameHandler = this.OnChangeCameraName;
            PageActions.UnboundCameraHandler = this.OnUnboundCamera;
            this.dispatcherTimer = new DispatcherTimer()
            {
                Interval = new TimeSpan(0, 0, 1)
            };
            this.dispatcherTimer.Tick += this.OnDispatcherTimer;
            this.dispatcherTimer.Start();
            this.CustomerName = "";
            this.Annotation = "";
            this.IsPopUp = false;
           
            // Requires the application's main window to already be a TY_MainWindow; otherwise the
            // cast throws. MyBase supplies ChooseSquared, OnLineNums and CurrentDevice to the rest
            // of this class.
            this.MyBase = ((TY_MainWindow)Application.Current.MainWindow).CommonBase;

            SquaredAction.NoticeRemoveDevicePlayHandler = this.NoticeRemoveDevicePlay;
            this.LoadCommand = new CommandBase(this.LoadExcute, null);
            this.UnloadCommand = new CommandBase(this.UnloadExcute, null);
            this.PopupCmd = new CommandBase(this.PopupExcute, null);
            this.LogOutCmd = new CommandBase(this.LogOutExcute, null);

            this.RefreshLeftListCmd = new CommandBase(this.RefreshLeftListExcute, null);
            SquaredAction.NotifyLeftListToInitHandler = this.NotifyLeftListToInit;
            SquaredAction.Squared4LoadedNoticeHandler = this.Squared4LoadedNotice;
        }

        /// <summary>
        /// Runs on the UI thread because CameraList is bound to the view.
        /// </summary>
        private void OnUnboundCamera(string code)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (this.CameraList.Count() <= 0)
                {
                    return;
                }

                // Enumerates a ToArray snapshot, because removing from the ObservableCollection
                // while enumerating it directly would throw; every item whose uid matches is
                // removed, duplicates included.
                foreach (var item in this.CameraList.ToArray())
                {
                    if (item.uid == code)
                    {
                        CameraList.Remove(item);
                    }
                }
            });
        }

        /// <summary>
        /// Renames only the first item with the given uid; an unknown code or an empty list changes
        /// nothing.
        /// </summary>
        private void OnChangeCameraName(string code, string name)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (this.CameraList.Count() <= 0)
                {
                    return;
                }

                if (CameraList.Where(p => p.uid == code).Count() > 0)
                    this.CameraList.Where(p => p.uid == code).First().DisplayName = name;
            });
        }

        /// <summary>
        /// Called from OnNotifyLeftPanelLoad, and each registration here has a matching removal in
        /// RemoveListener. The AllDevice listener has to be in place before the response to
        /// DeviceMgr.RefreshAllDevice arrives, or the list is not filled.
        /// </summary>
        private void AddListener()
        {
            EventMgr.AddListener(EventId.AllDevice, this.CallBackAllDevice);
            EventMgr.AddListener(EventId.DeviceLineState, this.CallDeviceState);
            EventMgr.AddListener(EventId.WindowClosing, this.WindowClosing);
            EventMgr.AddListener(EventId.UpdateDeviceName, this.CallDeviceName);
            EventMgr.AddListener(EventId.PlayLastDevice, this.CallPlayLastDevices);
            EventMgr.AddListener(EventId.StopPlayDevice, this.CallDeviceStopPlay);
            EventMgr.AddListener(EventId.StartPlayDevice, this.CallDeviceStartPlay);
        }

        private void RemoveListener()
        {
            EventMgr.RemoveListener(EventId.WindowClosing, this.WindowClosing);
            EventMgr.RemoveListener(EventId.AllDevice, this.CallBackAllDevice);
            EventMgr.RemoveListener(EventId.DeviceLineState, this.CallDeviceState);
            EventMgr.RemoveListener(EventId.UpdateDeviceName, this.CallDeviceName);
            EventMgr.RemoveListener(EventId.PlayLastDevice, this.CallPlayLastDevices);
            EventMgr.RemoveListener(EventId.StopPlayDevice, this.CallDeviceStopPlay);
            EventMgr.RemoveListener(EventId.StartPlayDevice, this.CallDeviceStartPlay);
        }

      

        /// <summary>
        /// 切换大小屏
        /// </summary>
        /// <param name="pArgs"></param>
        private void OnPageChanged(object pArgs)
        {
            // The cast throws if pArgs is not a string. Any page name other than PreViewCtl
            // detaches all of this panel's EventMgr listeners.
            if ((string)pArgs != "PreViewCtl")
            {
                this.RemoveListener();
            }
        }

        private void Squared4LoadedNotice(bool obj)
        {
            this._isSquared4Loaded = obj;
        }








        /// <summary>
        /// Only detaches listeners; isLoad keeps its value, so a later LoadCommand still returns
        /// early unless OnNotifyLeftPanelUnLoad has run.
        /// </summary>
        private void UnloadExcute(object obj)
        {
            this.RemoveListener();
        }

        private void LogOutExcute(object obj)
        {
            // The listener is registered before the GET is sent, so the response cannot arrive
            // before anything is waiting for it.
            EventMgr.AddListener(S_OutLogout._ID, this.OutLoginCallBack) ;
            var param = new Dictionary<string, string>();
            param.Add("returnUrl", NetConfig.tyLoginReturnURL);
            HttpMgr.SendGet(S_OutLogout._ID, S_OutLogout._URL, param, LogType.Request);
        }

        private void OutLoginCallBack(object pArg)
        {
            // Removing itself first makes this callback a one-shot for each logout request.
            EventMgr.RemoveListener(S_OutLogout._ID, this.OutLoginCallBack);

            // A null or wrong-typed response returns here, before any local cleanup, so cookies
            // and user.ini are kept and the process keeps running.
            if (pArg == null) { return; }

            S_OutLogout rInfo = pArg as S_OutLogout;

            if (rInfo == null) { return; }

            TalleViaLogHelper.AddTalleViaLog(rInfo, "10009", S_OutLogout._URL, "pc_logout");

            // A non-zero code is only logged; the local logout and restart below still run.
            if (rInfo.code != 0)
            {
                LogHelper.WriteLog("接口名称：" + S_OutLogout._ID + " 返回参数：" + JsonHelper.JsonSerializerByObj(pArg, false), LogType.Error);
            }

            Application.Current.Dispatcher.Invoke(() =>
            {
                // Deletes the named login cookies through CefSharp's global cookie manager, so the
                // embedded browser does not sign back in after the restart.
                Cef.GetGlobalCookieManager().DeleteCookies(NetConfig.tyLoginURL, "SSON");
                Cef.GetGlobalCookieManager().DeleteCookies("https://login.example", "SSON");
                Cef.GetGlobalCookieManager().DeleteCookies("https://login.example", "OPENINFO");

                try
                {
                    // The stored user is blanked before the file is deleted, and any failure is
                    // swallowed, so an error here never blocks the shutdown and relaunch.
                    var ini = new IniHelper(AppDomain.CurrentDomain.BaseDirectory + "user.ini");
                    ini.IniWriteValue("user", "user", "");
                    System.IO.File.Delete(AppDomain.CurrentDomain.BaseDirectory + "user.ini");
                }
                catch
                {
                }
                System.Threading.Thread.Sleep(10);
                // Shutdown is requested first, and then a separate thread starts the same
                // executable, found through the WinForms ExecutablePath, as a fresh process.
                Application.Current.Shutdown();
                var thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(RunCurrentProcess));
                var fileName = System.Windows.Forms.Application.ExecutablePath;
                System.Threading.Thread.Sleep(10);
                thread.Start(fileName);
            });

            // Set after the dispatcher work returns, on whatever thread delivered the response.
            LoginWindow.isOutLogin = true;
        }

        /// <summary>
        /// Expects obj to be the executable path; a null argument would throw on ToString.
        /// </summary>
        private void RunCurrentProcess(object obj)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = obj.ToString();
            p.Start();
        }

        /// <summary>
        /// Attached to the popup button in LoadExcute; this handler and the PreviewMouseUp handler
        /// below only trace the popup state.
        /// </summary>
        public void PopupBtn_Click(object sender, RoutedEventArgs e)
        {
            Trace.WriteLine(String.Format("PopupBtn_Click IsPopUp:{0}", IsPopUp));
        }

        public void PopupBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            Trace.WriteLine(String.Format("PopupBtn_PreviewMouseUp IsPopUp:{0} IsStaysOpen:{1}", IsPopUp, IsStaysOpen));
        }

        private async void WalterlvDemoControl_MouseUp()
        {
            // 解决第一次按下 Alt 键后设置弹出框时当前鼠标所在窗口失焦的问题。
            await Task.Yield();
            // Toggles relative to the popup's current IsOpen, not to the IsPopUp property.
            thisCtl.PART_Popup.IsOpen = !thisCtl.PART_Popup.IsOpen;


            // 解决在 Popup 打开过程中，无论按下 Alt 键还是 Windows 键，
            // 弹出框会失去键盘焦点的问题。
            // 这个 bug 也是 StaysOpen 引起的。
            // 但是抛开弹出框的 StaysOpen 不设置，单单这里重新设置键盘焦点，
            // 依旧不可行。
            // 这是因为 Popup 框的键盘焦点在异步任务中设置。
            // 因此，这里必须要异步过程中重新设置一次。
            await Task.Yield();
            SetFocus(((HwndSource)PresentationSource.FromVisual(thisCtl.PART_Popup.Child)).Handle);
        }

        private void PopupExcute(object obj)
        {
            // IsPopUp is bound, so flipping it opens or closes the popup through the view.
            IsPopUp = !IsPopUp;
            Trace.WriteLine(String.Format("PopupExcute IsPopUp:{0}", IsPopUp));
        }

        public void Popup_OnClosed(object sender, EventArgs e)
        {
            // When the pointer is over the button, its checked state is left to the button's own
            // click handling; otherwise the button is unchecked so it matches the closed popup.
            if (thisCtl.PopupBtn.IsMouseOver) { } else { thisCtl.PopupBtn.IsChecked = false; }
        }

        private void OnNotifyLeftPanelUnLoad()
        {
            // Clearing isLoad as well as the listeners lets the next LoadCommand run the full load
            // again, including a fresh device request.
            this.UnloadExcute(true);
            isLoad = false;
        }

        private void OnNotifyLeftPanelLoad()
        {
            this.AddListener();
        }




        /// <summary>
        /// After the first load in a cycle, later calls return at once. A non-null parameter must
        /// be a LeftPanelCtl, because the `as` cast would give null and the next line would throw.
        /// Handlers are attached only while thisCtl is still null, so a reload does not attach them
        /// twice.
        /// </summary>
        private void LoadExcute(object obj)
        {
            if (!isLoad)
            {
                isLoad = true;
            }
            else
            {
                return;
            }
            if (this.thisCtl == null)
            {
                if (obj != null)
                {
                    thisCtl = obj as LeftPanelCtl;
                    thisCtl.PopupBtn.AddHandler(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(this.PopupBtn_PreviewMouseUp));
                    thisCtl.PopupBtn.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.PopupBtn_Click));
                }
            }

            // The device dictionary is expected back through the AllDevice listener, which
            // rebuilds CameraList in CallBackAllDevice.
            DeviceMgr.RefreshAllDevice();
            this.CustomerName = RunDataMgr.login.mobileName;

        }

        /// <summary> 窗体关闭时候 所有还视线的方法都应该调用 </summary>
        /// <param name="pArgs"></param>
        private void WindowClosing(object pArgs)
        {
            this.UnloadExcute(true);
        }

        private void RefreshLeftListExcute(object obj)
        {
            // Arms the one-time skip in ListBox_SelectionChanged, so the rebuild after this
            // refresh does not reopen a camera in Squared1 mode.
            isFreshButtonDown = true;
            EventMgr.TriggerEvent(EventId.PreViewButtonRefresh, null);
            DeviceMgr.RefreshAllDevice();
        }

        private void NotifyLeftListToInit(bool obj)
        {
            // Only a false argument re-syncs the list flags with the saved play data; true is
            // ignored.
            if (obj)
            {
                return;
            }

            this.ResetPlayDeviceState();
        }

        /// <summary>
        /// 设备状态变化
        /// 异步回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallDeviceState(object pArgs)
        {
            // Accepts either one DeviceItem or a whole dictionary keyed by device code. Any
            // lineState other than 1 is shown as offline here, while the initial build also has a
            // third, unknown label.
            if (pArgs is DeviceItem)
            {
                DeviceItem device = pArgs as DeviceItem;

                if (device == null)
                {
                    return;
                }

                var camera = CameraList.Where(t => t.uid == device.deviceCode).FirstOrDefault();

                if (camera == null)
                {
                    return;
                }
                else
                {
                    camera.OnlineStatus = device.lineState == 1 ? "在线" : "离线";
                    // Rebuilds the counter text as online over total; with 5 cameras of which 3
                    // are online it becomes "(3/5)". An unknown device code returns before this
                    // line, so the counter keeps its old value.
                    this.MyBase.OnLineNums = String.Format("({0}", this.CameraList.Count(p => p.OnlineStatus == "在线"))
                      + "/" + String.Format("{0})", this.CameraList.Count());
                    return;
                }
            }

            Dictionary<string, DeviceItem> alls = pArgs as Dictionary<string, DeviceItem>;

            if (pArgs == null)
            {
                return;
            }

            foreach (var item in this.CameraList)
            {
                // FirstOrDefault on the key/value pairs yields a default pair with a null Value
                // when the uid is missing, so cameras absent from the dictionary keep their
                // current status.
                DeviceItem value = alls.Where(t => t.Key == item.uid).FirstOrDefault().Value;

                if (value != null)
                {
                    item.OnlineStatus = value.lineState == 1 ? "在线" : "离线";
                }
            }
            this.MyBase.OnLineNums = String.Format("({0}", this.CameraList.Count(p => p.OnlineStatus == "在线"))
      + "/" + String.Format("{0})", this.CameraList.Count());
        }

        /// <summary>
        /// 收到设备进入播放消息 进入高亮效果
        /// 异步回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallDeviceStartPlay(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            // The payload's ToString is used as the device uid.
            string uid = pArgs.ToString();

            if (string.IsNullOrEmpty(uid))
            {
                return;
            }
            CameraItemVM item = this.CameraList.Where(t => t.uid == uid).FirstOrDefault();

            if (item == null)
            {
                return;
            }

            if (!item.IsHighlight)
            {
                // Only highlights; IsSelected is left as it is, unlike the stop handler below,
                // which clears both flags.
                item.IsHighlight = true;
            }
        }

        /// <summary>
        /// 收到设备停止播放消息 取消高亮效果
        /// 异步回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallDeviceStopPlay(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }

            string uid = pArgs.ToString();

            if (string.IsNullOrEmpty(uid))
            {
                return;
            }

            CameraItemVM item = this.CameraList.Where(t => t.uid == uid).FirstOrDefault();

            if (item == null)
            {
                return;
            }

            item.IsHighlight = false;
            item.IsSelected = false;
        }

        /// <summary>
        /// 加载上次打开的所有视频
        /// 异步回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallPlayLastDevices(object pArgs)
        {

            // Squared1 replays only the first non-empty saved uid, with index -1. If no entry is
            // non-empty, id is null and is passed on as is.
            if (this.MyBase.ChooseSquared == "Squared1")
            {
                string id = SaveMgr.data.playDevice.allPlays.Where(t => !string.IsNullOrEmpty(t)).FirstOrDefault();
                SquaredAction.UserToMultiPlay(new UserInfor()
                {
                    uid = id
                }, -1, isSetResolution: false, isFirstOpen: true);
            }
            else
            {
                // Each non-empty entry is sent with its own list index. For saved entries a, empty
                // and c, a goes with index 0 and c with index 2, and index 1 gets no call.
                for (int i = 0; i < SaveMgr.data.playDevice.allPlays.Count; i++)
                {
                    string id = SaveMgr.data.playDevice.allPlays[i];

                    if (!string.IsNullOrEmpty(id))
                    {
                        SquaredAction.UserToMultiPlay(new UserInfor()
                        {
                            uid = id
                        }, i, isSetResolution: false, isFirstOpen: true);
                    }
                }
            }
        }

        /// <summary>
        /// 更改名称 成功后调用回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallDeviceName(object pArgs)
        {
            Dictionary<string, DeviceItem> alls = pArgs as Dictionary<string, DeviceItem>;

            if (pArgs == null)
            {
                return;
            }

            foreach (var item in this.CameraList)
            {
                // Same lookup as the state handler: a missing key gives a null Value and that
                // item's name is left unchanged.
                DeviceItem value = alls.Where(t => t.Key == item.uid).FirstOrDefault().Value;

                if (value != null)
                {
                    item.DisplayName = value.cameraNickName;
                }
            }
        }

        #region 函数

        /// <summary>
        /// 重置播放列表
        /// </summary>
        private void ResetPlayDeviceState()
        {
            // Cleared for the whole method, so the IsSelected changes below are not treated as
            // user clicks.
            m_IsUserClick = false;

            //这一切都是为了显示状态

            foreach (CameraItemVM item in CameraList)
            {
                // Only highlighted items are reset here; an item that is selected but not
                // highlighted keeps IsSelected.
                if (item.IsHighlight)
                {
                    item.IsSelected = false;
                    item.IsHighlight = false;
                }
            }

            SaveDataPlayDevice playDevice = SaveMgr.data.playDevice;
            // Squared1 marks just the first playing device as selected, without highlighting it;
            // any other layout highlights and selects every device the saved data reports as
            // playing.
            if (this.MyBase.ChooseSquared == "Squared1")
            {
                string firstPlayDevice = SaveMgr.data.playDevice.GetFirstPlayDevice();
                foreach (CameraItemVM item in this.CameraList)
                {
                    if (item.uid == firstPlayDevice)
                    {
                        item.IsSelected = true;
                        break;
                    }
                }
            }
            else
            {
                foreach (CameraItemVM item in this.CameraList)
                {
                    if (playDevice.DeviceInPlay(item.uid))
                    {
                        item.IsHighlight = true;
                        item.IsSelected = true;
                    }
                }
            }
            m_IsUserClick = true;
        }

        /// <summary>
        /// 所有设备的回调方法（请求某个客户下的所有设备）
        /// 异步回调
        /// </summary>
        /// <param name="pArgs"></param>
        private void CallBackAllDevice(object pArgs)
        {
            Dictionary<string, DeviceItem> devices = pArgs as Dictionary<string, DeviceItem>;

            // The whole rebuild runs on the UI thread. The list order follows the dictionary's
            // Values enumeration, and lineState 1, 0 and anything else map to the online, offline
            // and unknown labels.
            Application.Current.Dispatcher.Invoke(() =>
            {
                CameraList.Clear();
                foreach (DeviceItem item in devices.Values)
                {
                    string status;

                    if (item.lineState == 1)
                    {
                        status = "在线";
                    }
                    else if (item.lineState == 0)
                    {
                        status = "离线";
                    }
                    else
                    {
                        status = "未知";
                    }
                    CameraItemVM newItem = new CameraItemVM
                    {
                        DisplayName = item.cameraNickName,
                        ddns = item.cameraServerUrl,
                        uid = item.deviceCode,
                        userName = item.equipAdmin,
                        password = item.equipPass,
                        OnlineStatus = status,
                        IsSDKDevice = item.isNewFwver == "1"
                    };
                   
                    LogHelper.WriteLog("cameraNickName:" + item.cameraNickName + ",deviceCode:" + item.deviceCode + ",equipAdmin:" + item.equipAdmin + ",cameraServerUrl:" + item.cameraServerUrl, LogType.INFO);
                    CameraList.Add(newItem);

                }

                // The new item objects start with no flags, so the play state is applied again
                // right after the rebuild.
                this.ResetPlayDeviceState();
            });
        }

        /// <summary>
        /// Squared1 sends every selected item through OpenCamera(1); other layouts send each
        /// highlighted item through SendUser2More. CurrentDevice ends up holding the name of the
        /// last item sent.
        /// </summary>
        private void ReturnSelectionStatus()
        {
            //当前试频
            if (this.MyBase.ChooseSquared == "Squared1")
            {
                this.OpenCamera(1);
            }
            else
            {
                //多频
                foreach (CameraItemVM item in this.CameraList)
                {
                    if (item.IsHighlight)
                    {
                        UserInfor device = new UserInfor();
                        device.ddns = item.ddns;
                        device.uid = item.uid;
                        device.userName = item.userName;
                        device.password = item.password;
                        this.MyBase.CurrentDevice = item.DisplayName;
                        SquaredAction.SendUser2More(device);
                    }
                }

            }
        }
        #endregion

        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This is the one-time skip armed by RefreshLeftListExcute; in Squared1 mode it
            // swallows exactly one event.
            if (this.MyBase.ChooseSquared == "Squared1" && isFreshButtonDown)
            {
                isFreshButtonDown = false;
                return;
            }

            // The item just selected.
            CameraItemVM item = (e.AddedItems.Count > 0 ? e.AddedItems[0] : null) as CameraItemVM;

            // An event with no added item, such as a plain deselection, does nothing.
            if (item == null)
            {
                return;
            }
            // The item is highlighted before the checks below, so it stays highlighted even when
            // no playback is started.
            item.IsHighlight = true;

            if (this.MyBase.ChooseSquared == "Squared1")
            {
                if(m_IsUserClick)
                OpenCameras(item);
            }
            else
            {
                // A device already in the saved play list is not opened again when either the
                // saved layout or the current layout is Squared4; in any other case it is sent to
                // play.
                if (SaveMgr.data.playDevice.allPlays.Contains(item.uid))
                {
                    if (SaveMgr.data.playDevice.ChooseSquared == "Squared4"
                    || this.MyBase.ChooseSquared == "Squared4")
                    {
                        return;
                    }
                }

                OpenCameras(item);
            }

        }

        /// <summary> 正在播放列表里面的设备移除了 本侧列表需要更新 </summary>
        /// <param name="pDeviceCode"></param>
        private void NoticeRemoveDevicePlay(string pDeviceCode)
        {
            // Clears the flags on every item with that uid, not only the first.
            foreach (var item in this.CameraList)
            {
                if (item.uid == pDeviceCode)
                {
                    item.IsHighlight = false;
                    item.IsSelected = false;
                }
            }
        }

        //当前试频播放
        private void OpenCameras(CameraItemVM item)
        {

            // Passes index -1 with both flags false, the same call shape that CallPlayLastDevices
            // uses for Squared1, but here it is not marked as a first open.
            SquaredAction.UserToMultiPlay(new UserInfor()
            {
                uid = item.uid
            }, -1, false, false);
            this.MyBase.CurrentDevice = item.DisplayName;
        }



        //当前试频播放
        private void OpenCamera(int frame)
        {
            // Each selected item is sent separately: frame 1 goes to SendUserMsg and any other
            // value to SendUser2More. CurrentDevice and each message's currentDevice take that
            // item's display name, so after the loop CurrentDevice names the last selected item.
            idList.Clear();
            foreach (CameraItemVM item in this.CameraList)
            {

                if (item.IsSelected)
                {
                    UserInfor device = new UserInfor();
                    device.ddns = item.ddns;
                    device.uid = item.uid;
                    device.userName = item.userName;
                    device.password = item.password;
                    device.onlineStatus = item.OnlineStatus;
                    this.MyBase.CurrentDevice = item.DisplayName;
                    device.currentDevice = this.MyBase.CurrentDevice;
                    idList.Add(device.uid);
                    if (frame == 1)
                    {
                        SquaredAction.SendUserMsg(device);
                    }
                    else
                    {
                        SquaredAction.SendUser2More(device);
                    }
                 
                }

            }

        }

        private void CloseCamera()
        {
        }
    }
}
