/*
 * Fills the device settings grid and runs reboot, edit, unbind and firmware-upgrade actions for
 * its rows. On load it takes a snapshot of DeviceMgr's devices and adds one row model per device
 * through chained background-priority dispatcher calls, then requests each device's firmware
 * version. Replies come back through EventMgr events that carry the requesting row model, so
 * callbacks update that row object directly. Rows with a new version then poll upgrade progress
 * every 3 seconds until a final state is reached. SettingsMenuCtl_Load must run first, because it
 * supplies the grid that hosts the shared tip and adds the four listeners that
 * SettingsMenuCtl_UnLoad removes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading;
using DrareTra.Event;
using DrareTra.Net;
using DrareTra.Helpers;
using IxmeFen.Device;
using IxmeFen.Net;
using IxmeFen.Views;
using System.Threading.Tasks;
using System.Windows.Threading;
using IxmeFen.Function;

namespace IxmeFen.ViewModels
{
    /// <summary>
    /// 设置菜单ViewModel
    /// </summary>
    public class vm_SettingsMenuCtl : ViewModelBase, INotifyPropertyChanged
    {
        #region 命令(Command)

        public CommandBase btnReStart_MouseLeftButtonUpCommand { get; set; }

        public CommandBase btnEdit_ClickCommand { get; set; }

        public CommandBase btnUntying_ClickCommand { get; set; }

        public CommandBase Operate_MouseEnterCommand { get; set; }

        public CommandBase Operate_MouseLeaveCommand { get; set; }

        public CommandBase btnReStart_MouseEnterCommand { get; set; }

        public CommandBase btnReStart_MouseLeaveCommand { get; set; }

        public CommandBase btnUpdate_MouseLeftButtonUpCommand { get; set; }

        public CommandBase SettingsMenuCtl_LoadCommand { get; set; }

        public CommandBase SettingsMenuCtl_UnLoadCommand { get; set; }

        #endregion

        #region 字段

        /// <summary>
        /// Next display number for a row. AddItem post-increments it, so three devices get rows 1,
        /// 2 and 3, and InitLoadData resets it to 1 before a reload.
        /// </summary>
        int rowNumber = 1;   //列表计数器

        /// <summary>
        /// One tip control is shared by every message. A WPF element can have only one parent,
        /// which is why each Add is guarded by a Contains check.
        /// </summary>
        uc_Tips uc_tips = new uc_Tips();

        /// <summary>
        /// Backing list for SettingsMenuCtlList. Each row model is also passed to HttpMgr as
        /// request state and returns in the reply, so callbacks change the row without searching by
        /// device code.
        /// </summary>
        private ObservableCollection<vm_SettingsMenuCtlModel> _SettingsMenuCtlList = new ObservableCollection<vm_SettingsMenuCtlModel>();

        /// <summary>
        /// Snapshot of device values taken at load. AddItem reads it by position through
        /// SettingsMenuCtlListCount.
        /// </summary>
        private List<DeviceItem> deviceList;

        /// <summary>
        /// Grid taken from the view in SettingsMenuCtl_Load. It hosts the shared tip control, so
        /// every path that shows a tip needs Load to have run first.
        /// </summary>
        public Grid gridDeviceList { get; set; }

        /// <summary>
        /// Position in deviceList of the next device to turn into a row. Reaching deviceList.Count
        /// ends the AddItem chain.
        /// </summary>
        private int SettingsMenuCtlListCount = 0;

        private Thread threadDeviceVersion;

        /// <summary>
        /// Read and reset by both CallBackCheckDeviceSchedule and CallBackCheckSchedule, so both
        /// schedule handlers add to one count.
        /// </summary>
        private static int CheckNewDeviceFailCount = 0;

        /// <summary>
        /// False while a load runs. It becomes true when the AddItem chain ends or
        /// CallBackRefreshAllDevice finishes, and GetDeviceVersion and CallBackDeviceLineState poll
        /// it in 50 ms steps before reading the list.
        /// </summary>
        private bool IsLoadDataComplete = false;

        #endregion

        #region 构造函数

        /// <summary>
        /// Each command wraps one handler. The view's command parameter (a DataGrid, Label, Image
        /// or the view itself) reaches the handler unchanged as its object argument.
        /// </summary>
        public vm_SettingsMenuCtl()
        {
            this.btnReStart_MouseLeftButtonUpCommand = new CommandBase(btnReStart_MouseLeftButtonUp, null);
            this.btnEdit_ClickCommand = new CommandBase(btnEdit_Click, null);
            this.btnUntying_ClickCommand = new CommandBase(btnUntying_Click, null);
            this.Operate_MouseEnterCommand = new CommandBase(Operate_MouseEnter, null);
            this.Operate_MouseLeaveCommand = new CommandBase(Operate_MouseLeave, null);
            this.btnReStart_MouseEnterCommand = new CommandBase(btnReStart_MouseEnter, null);
            this.btnReStart_MouseLeaveCommand = new CommandBase(btnReStart_MouseLeave, null);
            this.btnUpdate_MouseLeftButtonUpCommand = new CommandBase(btnUpdate_MouseLeftButtonUp_Excute, null);
            this.SettingsMenuCtl_LoadCommand = new CommandBase(SettingsMenuCtl_Load, null);
            this.SettingsMenuCtl_UnLoadCommand = new CommandBase(SettingsMenuCtl_UnLoad, null);
        }

        /// <summary>
        /// 设置菜单加载
        /// </summary>
        /// <param name="sender">UI界面的对象</param>
        public void SettingsMenuCtl_Load(object sender)
        {
            // sender must be the SettingsMenuCtl view; any other object gives null here and the
            // next line throws.
            IxmeFen.Views.SettingsMenuCtl _SettingsMenuCtl = sender as IxmeFen.Views.SettingsMenuCtl;
            this.gridDeviceList = _SettingsMenuCtl.gridDeviceList;
            // InitLoadData returns to this method at its first await, so the listeners below are
            // added while rows are still being queued through the dispatcher.
            InitLoadData();

           // 添加通知
            EventMgr.AddListener(Event.EventId.DeviceLineState, CallBackDeviceItemLineState);//设备在线状态变更
            // Progress replies sent by both CheckDeviceSchedule and CheckSchedule arrive under
            // this id, so both polling paths are handled by CallBackCheckDeviceSchedule.
            EventMgr.AddListener(S_CheckSchedule._ID, CallBackCheckDeviceSchedule);
            EventMgr.AddListener(S_CheckNewFirmware._ID, CallBackCheckNewDeviceVersion);
            EventMgr.AddListener(SDK_e_checkNewFirmware._ID, CallBackCheckNewSDKDeviceVersion);
        }

        /// <summary>
        /// 设置菜单卸载
        /// </summary>
        /// <param name="sender">UI界面的对象</param>
        public void SettingsMenuCtl_UnLoad(object sender)
        {
             // 移除通知
            EventMgr.RemoveListener(Event.EventId.DeviceLineState, CallBackDeviceItemLineState);
            // Each removal pairs with an AddListener call in SettingsMenuCtl_Load that uses the
            // same handler. The reboot and upgrade reply handlers are registered by their buttons
            // and are not removed here.
            EventMgr.RemoveListener(S_CheckSchedule._ID, CallBackCheckDeviceSchedule);
            EventMgr.RemoveListener(S_CheckNewFirmware._ID, CallBackCheckNewDeviceVersion);
            EventMgr.RemoveListener(SDK_e_checkNewFirmware._ID, CallBackCheckNewSDKDeviceVersion);
        }
        #endregion

        #region 数据加载

        /// <summary>
        /// 初始化数据
        /// </summary>
        private async void InitLoadData()
        {
            // The pool task only hands the work back to the UI thread with Invoke, because a
            // WPF-bound ObservableCollection has to be cleared on the thread that owns the view.
            await Task.Run(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The waiting animation stays visible until AddItem reaches the end of
                    // deviceList. The first AddItem is queued only after the snapshot of
                    // DeviceMgr.GetAllDevice().Values exists.
                    IsShownWaitingGif = true;
                    IsLoadDataComplete = false;

                    // Both counters are reset before the list is cleared, so the first AddItem
                    // call starts at device 0 with row number 1.
                    rowNumber = 1;
                    SettingsMenuCtlListCount = 0;
                    //清空数据
                    SettingsMenuCtlList.Clear();

                    //清空设备列表
                    deviceList = new List<DeviceItem>();

                    //添加设备列表
                    deviceList.AddRange(DeviceMgr.GetAllDevice().Values);

                    //开始显示
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new AddItemDelegate(AddItem));
                });
            });
        }

        /// <summary>
        /// Adds one row per call and queues itself again at Background priority, so the dispatcher
        /// can render and handle input between rows. With three devices, the calls at positions 0,
        /// 1 and 2 add rows 1 to 3, and the fourth call takes the else branch, which starts the
        /// version checks and hides the animation. With no devices, the first call goes straight to
        /// that branch and sends no check.
        /// </summary>
        private void AddItem()
        {
            if (SettingsMenuCtlListCount < deviceList.Count)
            {
                DeviceItem dTemp = deviceList[SettingsMenuCtlListCount];
                // IsSDK is true only when isNewFwver is "1" and sdkVersion is 2 or 3. ("1", 2)
                // gives true, while ("1", 1), ("1", null), ("0", 3) and blank text all give false.
                // The flag chooses the SDK request form for version checks and reboot, and makes
                // the upgrade button refuse the device.
                Func<string, int?, bool> IsSDK = (isNewFwver, sdkVersion) =>
                {
                    if (string.IsNullOrWhiteSpace(isNewFwver)
                    || isNewFwver == "0"
                    || sdkVersion == 1)
                    {
                        return false;
                    }
                    if (isNewFwver == "1"
                    && (sdkVersion == 2
                    || sdkVersion == 3))
                    {
                        return true;
                    }
                    return false;
                };
                // DeviceVersion shows 加载中 until a version reply overwrites it. lineState 1 shows
                // 在线, and any other value shows 离线.
                vm_SettingsMenuCtlModel dItem = new vm_SettingsMenuCtlModel
                {
                    Number = rowNumber++
                   ,
                    DeviceName = dTemp.cameraNickName
                   ,
                    Status = dTemp.lineState == 1 ? "在线" : "离线"
                   ,
                    DeviceCode = dTemp.deviceCode
                   ,
                    DeviceTypeName = dTemp.cameraTypeName
                   ,
                    DeviceVersion = "加载中"
                   ,
                    IsSDKDevice = IsSDK(dTemp.isNewFwver, dTemp.sdkVersion)
                };
                SettingsMenuCtlList.Add(dItem);
                SettingsMenuCtlListCount++;
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new AddItemDelegate(AddItem));
            }
            else
            {
                // Version checks start only after every row exists, because CheckAllDeviceVersion
                // walks SettingsMenuCtlList by index.
                if (SettingsMenuCtlListCount > 0)
                {
                    CheckAllDeviceVersion();
                }

                IsShownWaitingGif = false;
                IsLoadDataComplete = true;
            }
        }

        #endregion
        /// <summary>
        /// 本地设备列表
        /// </summary>
        /// <param name="pArg">list(DeviceItem) </param>
        private void CallBackAllDevice(object pArg)
        {
            // deviceList is replaced before the argument is checked, so a null or blank argument
            // leaves it empty. A non-null argument that is not a Dictionary<string, DeviceItem>
            // makes deviceTemp null, and AddRange then throws.
            deviceList = new List<DeviceItem>();
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                return;
            }
            Dictionary<string, DeviceItem> deviceTemp = pArg as Dictionary<string, DeviceItem>;
            deviceList.AddRange(deviceTemp.Values);
        }

        /// <summary>
        /// 设备列表单个设备在线状态更改
        /// </summary>
        /// <param name="pArg"></param>
        private async void CallBackDeviceItemLineState(object pArg)
        {
            // The argument is either one DeviceItem or a Dictionary<string, DeviceItem>. Rows are
            // matched by DeviceCode with SingleOrDefault, which throws if two rows share a code.
            if (pArg == null)
            {
                return;
            }
            if (pArg is DeviceItem)
            {
                await Task.Run(() =>
                {
                    DeviceItem deviceItem = pArg as DeviceItem;
                    if (deviceItem == null)
                    {
                        return;
                    }
                    // Status is changed inside Dispatcher.Invoke so the row's change notification
                    // is raised on the UI thread. This async void handler returns to the event
                    // sender at the await, so the sender does not wait while the UI thread is
                    // busy.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (SettingsMenuCtlList.Count > 0)
                        {
                            vm_SettingsMenuCtlModel row = SettingsMenuCtlList.SingleOrDefault((x) => { return x.DeviceCode == deviceItem.deviceCode; });
                            if (row != null)
                            {
                                row.Status = deviceItem.lineState == 1 ? "在线" : "离线";
                            }
                        }
                    });
                });
            }
            else
            {
                Dictionary<string, DeviceItem> deviceDict = pArg as Dictionary<string, DeviceItem>;
                if (deviceDict == null)
                {
                    return;
                }
                await Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // A device that has no matching row is skipped because row is null.
                        foreach (DeviceItem dTemp in deviceDict.Values)
                        {
                            DeviceItem deviceItem = dTemp as DeviceItem;
                            if (deviceItem != null && SettingsMenuCtlList.Count > 0)
                            {
                                vm_SettingsMenuCtlModel row = SettingsMenuCtlList.SingleOrDefault((x) => { return x.DeviceCode == deviceItem.deviceCode; });

                                if (row != null)
                                {
                                    row.Status = deviceItem.lineState == 1 ? "在线" : "离线";
                                }
                            }
                        }
                    });
                });
            }
        }

        #region 获取设备信息以及版本更新III
        /// <summary>
        /// 检测所有的设备版本
        /// </summary>
        private async void CheckAllDeviceVersion()
        {
            // Runs on a pool thread and sends one request per row 20 ms apart, so 50 rows go out
            // over about one second. Count is read again on every pass, so rows added or removed
            // meanwhile change where the loop stops.
            await Task.Run(() =>
            {
                for (int i = 0; i < SettingsMenuCtlList.Count; i++)
                {
                    CheckNewDeviceVersion(SettingsMenuCtlList[i]);
                    Thread.Sleep(20);
                }
            });
        }

        /// <summary>
        /// 检测新版本
        /// </summary>
        /// <param name="_SettingsMenuCtlModel"></param>
        private void CheckNewDeviceVersion(vm_SettingsMenuCtlModel _SettingsMenuCtlModel)
        {
            // Non-SDK devices post deviceCode as form data and reply under S_CheckNewFirmware._ID.
            // SDK devices send a query string and reply under SDK_e_checkNewFirmware._ID. In both
            // cases the row model travels as request state and returns as the second element of
            // the reply array.
            if (!_SettingsMenuCtlModel.IsSDKDevice)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("deviceCode", _SettingsMenuCtlModel.DeviceCode);
                HttpMgr.SendPost(S_CheckNewFirmware._ID, S_CheckNewFirmware._URL, dic, _SettingsMenuCtlModel);
            }
            else
            {
                SDK_e_checkNewFirmware sDK_CheckNewFirmware = new SDK_e_checkNewFirmware(_SettingsMenuCtlModel.DeviceCode);
                // Keys are written in alphabetical order. method, nonce, params_, signature and
                // timestamp come from the request object built for this device code, and appKey,
                // clientType and version come from ConnectSDKHelper.
                string url = string.Format("appKey={0}&clientType={1}&method={2}&nonce={3}&params={4}&signature={5}&timestamp={6}&version={7}"
                , ConnectSDKHelper.appId
                , ConnectSDKHelper.clientType
                , sDK_CheckNewFirmware.method
                , sDK_CheckNewFirmware.nonce
                , sDK_CheckNewFirmware.params_
                , sDK_CheckNewFirmware.signature
                , sDK_CheckNewFirmware.timestamp
                , ConnectSDKHelper.version);
                HttpMgr.SendPostNormal(SDK_e_checkNewFirmware._ID, SDK_e_checkNewFirmware._URL, url, _SettingsMenuCtlModel);
            }
        }

        /// <summary>
        /// 新版本检测回调
        /// </summary>
        /// <param name="pArg"></param>
        private async void CallBackCheckNewDeviceVersion(object pArg)
        {
            // pArg is an object[] holding { reply, row model }. Only a reply with code 0 copies
            // the current version, the new version and the hasNewVersion flag into the row.
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                return;
            }
            try
            {
                await Task.Run(() =>
                {
                    object[] parms = pArg as object[];
                   
                    S_CheckNewFirmware S_CheckNewFirmware = parms[0] as S_CheckNewFirmware;

                    if (S_CheckNewFirmware.code == 0)
                    {
                        vm_SettingsMenuCtlModel _SettingsMenuCtlModel = parms[1] as vm_SettingsMenuCtlModel;
                        if (_SettingsMenuCtlModel != null)
                        {
                            _SettingsMenuCtlModel.DeviceVersion = S_CheckNewFirmware.currentVersion;
                            _SettingsMenuCtlModel.newDeviceVersion = S_CheckNewFirmware.newVersion;
                            _SettingsMenuCtlModel.hasNewVersion = S_CheckNewFirmware.hasNewVersion;

                            // A non-SDK row with a new version starts progress polling.
                            // CheckDeviceSchedule's reply shows that device's upgrade state and
                            // keeps querying every 3 seconds while progress is 1, 2 or 4.
                            if (_SettingsMenuCtlModel.hasNewVersion && !_SettingsMenuCtlModel.IsSDKDevice)
                            {
                                CheckDeviceSchedule(_SettingsMenuCtlModel);
                            }
                        }
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// SDK replies use string fields. CODE must equal "0", and only hasNewVersion "1" counts as
        /// a new version. The update image stays hidden for these rows, which matches
        /// btnUpdate_MouseLeftButtonUp refusing SDK devices. A first element of any other type is
        /// ignored.
        /// </summary>
        private async void CallBackCheckNewSDKDeviceVersion(object pArg)
        {
            if (pArg == null)
            {
                return;
            }
            await Task.Run(() =>
            {
                object[] parms = pArg as object[];
                if (parms[0] is SDK_e_checkNewFirmware)
                {
                    SDK_e_checkNewFirmware SDK_CheckNewFirmware = parms[0] as SDK_e_checkNewFirmware;

                    if (SDK_CheckNewFirmware.CODE == "0")
                    {
                        vm_SettingsMenuCtlModel _SettingsMenuCtlModel = parms[1] as vm_SettingsMenuCtlModel;
                        if (_SettingsMenuCtlModel != null)
                        {
                            _SettingsMenuCtlModel.DeviceVersion = SDK_CheckNewFirmware.currentVersion;
                            _SettingsMenuCtlModel.newDeviceVersion = SDK_CheckNewFirmware.newVersion;
                            _SettingsMenuCtlModel.hasNewVersion = SDK_CheckNewFirmware.hasNewVersion == "1";
                            _SettingsMenuCtlModel.IsShownUpdateImg = false;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Posts one progress query for the row. The row model returns as parms[1] in
        /// CallBackCheckDeviceSchedule, which calls this method again while the upgrade is still
        /// moving.
        /// </summary>
        private void CheckDeviceSchedule(object obj)
        {
            vm_SettingsMenuCtlModel _SettingsMenuCtlModel = obj as vm_SettingsMenuCtlModel;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("deviceCode", _SettingsMenuCtlModel.DeviceCode);
            HttpMgr.SendPost(S_CheckSchedule._ID, S_CheckSchedule._URL, dic, _SettingsMenuCtlModel);
        }

        private async void CallBackCheckDeviceSchedule(object pArg)
        {
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                return;
            }
            // The work runs on a pool thread because a running upgrade sleeps 3 seconds here
            // before the next query.
            await Task.Run(() =>
            {
                object[] parms = pArg as object[];
                S_CheckSchedule _S_CheckSchedule = parms[0] as S_CheckSchedule;
                // CheckNewDeviceFailCount is static, so failures from every device and every
                // instance of this view add to the same count. Once it passes 20 (the 21st failed
                // reply), the next reply is forced to progress 6, which shows "升级失败" and stops
                // polling. Every reply handled here starts the count again.
                if (_S_CheckSchedule.code == 0
                    || CheckNewDeviceFailCount > 20)    //允许20次失败
                {
                    if (CheckNewDeviceFailCount > 20)
                    {
                        _S_CheckSchedule.progress = 6;
                    }
                    CheckNewDeviceFailCount = 0;

                    vm_SettingsMenuCtlModel _SettingsMenuCtlModel = parms[1] as vm_SettingsMenuCtlModel;
                    //显示进度
                    CheckHasUpdateVersion(_SettingsMenuCtlModel, _S_CheckSchedule.progress);
                    // Progress 1, 2 and 4 count as still running, so the next query goes out after
                    // 3000 ms; 0, 3, 5 and 6 end the polling. For example, progress 2 shows 升级中,
                    // waits 3 s and posts again, while progress 5 shows 升级完成 and stops.
                    if (_S_CheckSchedule.progress != 0 && _S_CheckSchedule.progress != 3          //固件升级进度状态 0：未开始，1：下载中 2、升级中 3、下载失败 5、升级完成 6、升级失败
                        && _S_CheckSchedule.progress != 5 && _S_CheckSchedule.progress != 6)
                    {
                        Thread.Sleep(3000);
                        //继续查询结果
                        CheckDeviceSchedule(_SettingsMenuCtlModel);
                    }
                }
                else
                {
                    // A failed reply only increments the shared count. This branch sends no new
                    // query.
                    CheckNewDeviceFailCount++;
                }
            });
        }

        /// <summary>
        /// 检测设备在线与离线状态
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackDeviceLineState(object pArg)       //设备列表在线回调
        {
            // Waits in 50 ms steps until the load finishes. It must not run on the UI thread,
            // because that thread has to process the AddItem chain that sets the flag.
            while (!IsLoadDataComplete)
            {
                Thread.Sleep(50);
            }
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                return;
            }
            DeviceItem deviceItem = pArg as DeviceItem;
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (SettingsMenuCtlList.Count > 0)
                {
                    vm_SettingsMenuCtlModel row = SettingsMenuCtlList.SingleOrDefault((x) => { return x.DeviceCode == deviceItem.deviceCode; });
                    if (row != null)
                    {
                        // Here lineState 0 shows 离线 and any other value 在线. So a lineState of 2
                        // reads 在线 here, but 离线 in AddItem and CallBackDeviceItemLineState.
                        row.Status = deviceItem.lineState == 0 ? "离线" : "在线";
                    }
                }
            });
        }

        /// <summary>
        /// 刷新所有设备
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackRefreshAllDevice(object pArg)
        {
            // Rebuilds every row in one Dispatcher.Invoke. The 20 ms sleep per device runs on the
            // UI thread, so 10 devices keep it busy for at least 200 ms. Rows built here set no
            // IsSDKDevice value, and no version check is started.
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                return;
            }
            Dictionary<string, DeviceItem> devices = pArg as Dictionary<string, DeviceItem>;
            Application.Current.Dispatcher.Invoke(() =>
            {
                int number = 1;
                SettingsMenuCtlList.Clear();

                List<DeviceItem> devicesTemp = new List<DeviceItem>();
                devicesTemp.AddRange(devices.Values);

                foreach (DeviceItem dTemp in devicesTemp)
                {
                    Thread.Sleep(20);
                    vm_SettingsMenuCtlModel dItem = new vm_SettingsMenuCtlModel
                    {
                        Number = number++
                        , DeviceName = dTemp.cameraNickName
                        , Status = dTemp.lineState == 0 ? "离线" : "在线"
                        , DeviceCode = dTemp.deviceCode
                        , DeviceTypeName = dTemp.cameraTypeName
                        , DeviceVersion = "加载中"
                    };
                    SettingsMenuCtlList.Add(dItem);
                }
            });
            // Set after Invoke returns, so threads waiting on IsLoadDataComplete resume only once
            // every row exists.
            IsLoadDataComplete = true;
        }

        /// <summary>
        /// 强制界面更新
        /// </summary>
        public void DoEvents()
        {
            // Pushes a nested dispatcher frame and queues ExitFrames at Background priority. That
            // callback runs after queued higher-priority work such as rendering and input, so
            // PushFrame returns once that pending UI work has been processed.
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                        new DispatcherOperationCallback(ExitFrames), frame);
            Dispatcher.PushFrame(frame);

        }
        /// <summary>
        /// Ends the frame passed from DoEvents by clearing Continue; the argument must be a
        /// DispatcherFrame.
        /// </summary>
        public object ExitFrames(object f)
        {
            ((DispatcherFrame)f).Continue = false;

            return null;
        }
        /// <summary>
        /// 获取设备版本
        /// </summary>
        private void GetDeviceVersion()
        {
            try
            {
                // Waits for the load to finish, then sends one non-SDK version query per row
                // through CheckNewDevice, 50 ms apart. It must run off the UI thread for the same
                // reason as CallBackDeviceLineState.
                while (!IsLoadDataComplete)
                {
                    Thread.Sleep(50);
                }
                IsShownWaitingGif = false;
                for (int i = 0; i < SettingsMenuCtlList.Count; i++)
                {
                    CheckNewDevice(SettingsMenuCtlList[i]);
                    Thread.Sleep(50);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 重启
        /// <summary>
        /// obj is the DataGrid, and its selected row supplies the device code and the SDK flag. The
        /// request is sent only when the OK/Cancel result converts to true.
        /// </summary>
        private void btnReStart_MouseLeftButtonUp(object obj)
        {
            DataGrid dGrid = obj as DataGrid;
            var result = MessageBox_Ext.ShowOKCancel("重启需要3-5分钟，是否确认重启？");
            if (Convert.ToBoolean(result))
            {
                var deviceCode = (dGrid.SelectedItem as vm_SettingsMenuCtlModel).DeviceCode;
                bool isSDKDevice = (dGrid.SelectedItem as vm_SettingsMenuCtlModel).IsSDKDevice;
                if (isSDKDevice)
                {
                    // The reply handler is removed and added again on each click instead of in
                    // Load, so a second reboot does not register it twice. SendPostNormal gets no
                    // state here, so the reply arrives as the response object itself rather than
                    // an object[].
                    EventMgr.RemoveListener(SDK_ZJ_RebootDevice._ID, CallBackSDKRebootDevice);
                    EventMgr.AddListener(SDK_ZJ_RebootDevice._ID, CallBackSDKRebootDevice);
                    SDK_ZJ_RebootDevice sDK_Reboot = new SDK_ZJ_RebootDevice(deviceCode);
                    string url = string.Format("appKey={0}&clientType={1}&method={2}&nonce={3}&params={4}&signature={5}&timestamp={6}&version={7}"
          , ConnectSDKHelper.appId
          , ConnectSDKHelper.clientType
          , sDK_Reboot.method
          , sDK_Reboot.nonce
          , sDK_Reboot.params_
          , sDK_Reboot.signature
          , sDK_Reboot.timestamp
          , ConnectSDKHelper.version);

                    HttpMgr.SendPostNormal(SDK_ZJ_RebootDevice._ID, SDK_ZJ_RebootDevice._URL, url);
                }
                else
                {
                    // The same pattern is used for non-SDK devices, with deviceCode sent as form
                    // data.
                    EventMgr.RemoveListener(S_RebootDevice._ID, CallBackRebootDevice);
                    EventMgr.AddListener(S_RebootDevice._ID, CallBackRebootDevice);
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("deviceCode", deviceCode);
                    HttpMgr.SendPost(S_RebootDevice._ID, S_RebootDevice._URL, dic);
                }

            }
        }

        /// <summary>
        /// pArg is the S_RebootDevice reply. Success shows a tip 230 wide. A failure sizes the tip
        /// at 20 per character: "重启失败：" plus a four-character message is 9 characters, giving 180.
        /// MessageTips(TimeOver) then removes the tip from a background thread.
        /// </summary>
        private void CallBackRebootDevice(object pArg)
        {
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(() =>
            {
                var rebootDevice = pArg as S_RebootDevice;
                if (rebootDevice.code == 0)
                {
                    uc_tips.lblTips.Content = "设备已在重启中，请稍后查看";
                    uc_tips.Width = 230;
                    uc_tips.Height = 26;
                    if (!gridDeviceList.Children.Contains(uc_tips))
                    {
                        gridDeviceList.Children.Add(uc_tips);
                    }
                    MessageTips(TimeOver);
                }
                else
                {
                    uc_tips.lblTips.Content = "重启失败：" + rebootDevice.msg;
                    uc_tips.Width = uc_tips.lblTips.Content.ToString().Length * 20;
                    uc_tips.Height = 26;
                    if (!gridDeviceList.Children.Contains(uc_tips))
                    {
                        gridDeviceList.Children.Add(uc_tips);
                    }
                    MessageTips(TimeOver);
                }
            });
        }

        /// <summary>
        /// Success is CODE "0". The failure text "重启失败,错误码为:" is 10 characters, so a four-character
        /// code gives a width of 14 × 20 = 280.
        /// </summary>
        private void CallBackSDKRebootDevice(object pArg)
        {
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(() =>
            {

                var rebootDevice = pArg as SDK_ZJ_RebootDevice;
                if (rebootDevice.CODE == "0")
                {
                    uc_tips.lblTips.Content = "设备已在重启中，请稍后查看";
                    uc_tips.Width = 230;
                    uc_tips.Height = 26;
                    if (!gridDeviceList.Children.Contains(uc_tips))
                    {
                        gridDeviceList.Children.Add(uc_tips);
                    }
                    MessageTips(TimeOver);
                }
                else
                {
                    uc_tips.lblTips.Content = "重启失败,错误码为:" + rebootDevice.CODE;
                    uc_tips.Width = uc_tips.lblTips.Content.ToString().Length * 20;
                    uc_tips.Height = 26;
                    if (!gridDeviceList.Children.Contains(uc_tips))
                    {
                        gridDeviceList.Children.Add(uc_tips);
                    }
                    MessageTips(TimeOver);
                }
            });
        }



        #endregion

        #region 编辑

        /// <summary>
        /// vm_EditDeviceInfo is fetched with GetInstance and given the selected row before Show.
        /// Only a true result shows the tip and asks DeviceMgr to reload its devices.
        /// </summary>
        private void btnEdit_Click(object obj)
        {
            DataGrid dGrid = obj as DataGrid;
            vm_EditDeviceInfo veInfo = vm_EditDeviceInfo.GetInstance();
            veInfo._SettingsMenuCtlModel = (vm_SettingsMenuCtlModel)dGrid.SelectedItem;

            bool? result = veInfo.Show();
            if (result.Value)
            {
                uc_tips.lblTips.Content = "设备信息修改成功";
                uc_tips.Width = 180;
                uc_tips.Height = 26;
                if (!gridDeviceList.Children.Contains(uc_tips))
                {
                    gridDeviceList.Children.Add(uc_tips);
                }
                MessageTips(TimeOver);
                //更新最新设备列表
                DeviceMgr.RefreshAllDevice();
            }
        }

        #endregion

        #region 解绑

        /// <summary>
        /// The row leaves the list only after the dialog returns true. The tip and
        /// DeviceMgr.RefreshAllDevice run only when Remove actually finds that row.
        /// </summary>
        private void btnUntying_Click(object obj)
        {
            DataGrid dGrid = obj as DataGrid;
            vm_UntyingDeviceInfo vmUntyingDeviceInfo = vm_UntyingDeviceInfo.GetInstance();
            vmUntyingDeviceInfo._SettingsMenuCtlModel = (vm_SettingsMenuCtlModel)dGrid.SelectedItem;
            bool? result = vmUntyingDeviceInfo.Show();
            if (result.Value)
            {
                if (SettingsMenuCtlList.Remove(vmUntyingDeviceInfo._SettingsMenuCtlModel))
                {
                    uc_tips.lblTips.Content = "解绑成功";
                    uc_tips.Width = 120;
                    uc_tips.Height = 26;
                    if (!gridDeviceList.Children.Contains(uc_tips))
                    {
                        gridDeviceList.Children.Add(uc_tips);
                    }
                    MessageTips(TimeOver);

                    //更新最新设备列表
                    DeviceMgr.RefreshAllDevice();
                }
            }
        }
        #endregion

        #region 固件升级
        /// <summary>
        /// 固件升级命令
        /// </summary>
        /// <param name="obj"></param>
        private void btnUpdate_MouseLeftButtonUp_Excute(object obj)
        {
            // Adapts the command's single argument to the event-handler signature, because
            // InitColumControlImage also attaches btnUpdate_MouseLeftButtonUp directly to an
            // image's click.
            btnUpdate_MouseLeftButtonUp(obj, null);
        }

        private void btnUpdate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // SDK devices are refused before any confirmation. For other devices the reply handler
            // is re-registered, and the row model goes along as state so it returns as parms[1] in
            // CallBackReqForUpgrade.
            DataGrid dGrid = sender as DataGrid;
            vm_SettingsMenuCtlModel currentModel = dGrid.SelectedItem as vm_SettingsMenuCtlModel;
            if (currentModel.IsSDKDevice)
            {
                MessageBox_Ext.Show("当前设备不支持固件升级");
                return;
            }
            var result = MessageBox_Ext.ShowOKCancel("是否进行固件升级？");
            if (Convert.ToBoolean(result))
            {
                var deviceCode = currentModel.DeviceCode;

                EventMgr.RemoveListener(S_ReqForUpgrade._ID, CallBackReqForUpgrade);
                EventMgr.AddListener(S_ReqForUpgrade._ID, CallBackReqForUpgrade);
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("deviceCode", deviceCode);
                HttpMgr.SendPost(S_ReqForUpgrade._ID, S_ReqForUpgrade._URL, dic, dGrid.SelectedItem as vm_SettingsMenuCtlModel);
            }
        }

        private void CallBackReqForUpgrade(object pArg)
        {
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                return;
            }
            object[] parms = pArg as object[];
            S_ReqForUpgrade upgrade = parms[0] as S_ReqForUpgrade;
            vm_SettingsMenuCtlModel model = parms[1] as vm_SettingsMenuCtlModel;
            // The reply is logged before its code is checked, so failed requests are logged too.
            TalleViaLogHelper.AddTalleViaLog(upgrade, "20005", S_ReqForUpgrade._URL, model.DeviceCode);
            // On success the row shows 下载中 with the update image hidden, and a background thread
            // runs CheckSchedule. That reply is handled by the S_CheckSchedule listener added in
            // Load.
            if (upgrade.code == 0)
            {
                //更新设备列表状态
                vm_SettingsMenuCtlModel currentModel = parms[1] as vm_SettingsMenuCtlModel;
                currentModel.UpdateStatus = "下载中";
                currentModel.IsShownUpdateLblTip = true;
                currentModel.IsShownUpdateImg = false;

                LogHelper.WriteLog(currentModel.DeviceCode + "发起固件升级成功！");

                //查询升级进度
                Thread threadCheckSchedule = new Thread(new ParameterizedThreadStart(CheckSchedule));
                threadCheckSchedule.IsBackground = true;
                threadCheckSchedule.Start(parms[1]);
            }
            else
            {
                // On failure the row shows 下载失败 and the update image becomes visible again.
                vm_SettingsMenuCtlModel currentModel = parms[1] as vm_SettingsMenuCtlModel;
                currentModel.UpdateStatus = "下载失败";
                currentModel.IsShownUpdateLblTip = true;
                currentModel.IsShownUpdateImg = true;

                LogHelper.WriteLog(currentModel.DeviceCode + "发起固件升级失败：" + upgrade.msg, LogType.Error);
            }
        }

        /// <summary>
        /// 检查固件是否有新版本
        /// </summary>
        /// <param name="_SettingsMenuCtlModel"></param>
        private void CheckNewDevice(vm_SettingsMenuCtlModel _SettingsMenuCtlModel)
        {
            // Always takes the non-SDK form post, unlike CheckNewDeviceVersion, which also handles
            // SDK devices.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("deviceCode", _SettingsMenuCtlModel.DeviceCode);
            HttpMgr.SendPost(S_CheckNewFirmware._ID, S_CheckNewFirmware._URL, dic, _SettingsMenuCtlModel);
        }

        /// <summary>
        /// 新版本检测回调
        /// </summary>
        /// <param name="pArg"></param>
        private void CallBackCheckNewDevice(object pArg)
        {
            try
            {
                if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
                {
                    return;
                }
                // Locks on the reply array itself and waits 50 ms before reading it. A code 0
                // reply with a new version starts CheckSchedule on a background thread instead of
                // calling it inline.
                lock (pArg)
                {
                    Thread.Sleep(50);
                    object[] parms = pArg as object[];
                    S_CheckNewFirmware _S_CheckNewFirmware = parms[0] as S_CheckNewFirmware;

                    if (_S_CheckNewFirmware.code == 0)
                    {
                        vm_SettingsMenuCtlModel _SettingsMenuCtlModel = parms[1] as vm_SettingsMenuCtlModel;
                        if (_SettingsMenuCtlModel != null)
                        {
                            _SettingsMenuCtlModel.DeviceVersion = _S_CheckNewFirmware.currentVersion;
                            _SettingsMenuCtlModel.newDeviceVersion = _S_CheckNewFirmware.newVersion;
                            _SettingsMenuCtlModel.hasNewVersion = _S_CheckNewFirmware.hasNewVersion;

                            if (_SettingsMenuCtlModel.hasNewVersion)
                            {
                                Thread threadCheckNewSchedule = new Thread(new ParameterizedThreadStart(CheckSchedule));
                                threadCheckNewSchedule.IsBackground = true;
                                threadCheckNewSchedule.Start(_SettingsMenuCtlModel);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }


        /// <summary>
        /// Runs as a ParameterizedThreadStart target, so obj must be a row model. It sends one
        /// progress query and logs it.
        /// </summary>
        private void CheckSchedule(object obj)
        {
            vm_SettingsMenuCtlModel _SettingsMenuCtlModel = obj as vm_SettingsMenuCtlModel;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("deviceCode", _SettingsMenuCtlModel.DeviceCode);
            HttpMgr.SendPost(S_CheckSchedule._ID, S_CheckSchedule._URL, dic, _SettingsMenuCtlModel);
            LogHelper.WriteLog(_SettingsMenuCtlModel.DeviceCode + "检查固件升级进度！");
        }

        private void CallBackCheckSchedule(object pArg)
        {
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                return;
            }

            // Makes the same decision as CallBackCheckDeviceSchedule and uses the same static fail
            // count. A running upgrade, however, sleeps 3000 ms inside the lock and then starts a
            // new background thread for the next query.
            lock (pArg)
            {
                object[] parms = pArg as object[];
                S_CheckSchedule _S_CheckSchedule = parms[0] as S_CheckSchedule;
                if (_S_CheckSchedule.code == 0
                    || CheckNewDeviceFailCount > 20)    //允许20次失败
                {
                    if (CheckNewDeviceFailCount > 20)
                    {
                        _S_CheckSchedule.progress = 6;
                    }
                    CheckNewDeviceFailCount = 0;

                    vm_SettingsMenuCtlModel _SettingsMenuCtlModel = parms[1] as vm_SettingsMenuCtlModel;
                    //显示进度
                    CheckHasUpdateVersion(_SettingsMenuCtlModel, _S_CheckSchedule.progress);
                    if (_S_CheckSchedule.progress != 0 && _S_CheckSchedule.progress != 3          //固件升级进度状态 0：未开始，1：下载中 2、升级中 3、下载失败 5、升级完成 6、升级失败
                        && _S_CheckSchedule.progress != 5 && _S_CheckSchedule.progress != 6)
                    {
                        LogHelper.WriteLog(_SettingsMenuCtlModel.DeviceCode + "再次检查固件升级进度！");
                        Thread.Sleep(3000);
                        //再次查询升级进度
                        Thread CheckScheduleLoop = new Thread(new ParameterizedThreadStart(CheckSchedule));
                        CheckScheduleLoop.IsBackground = true;
                        CheckScheduleLoop.Start(_SettingsMenuCtlModel);
                    }
                }
                else
                {
                    // The reply's msg is logged along with the failure, and no further query is
                    // sent.
                    CheckNewDeviceFailCount++;
                    LogHelper.WriteLog("检查固件升级进度失败！" + _S_CheckSchedule.msg);
                }
            }
        }

        /// <summary>
        /// 升级进度检查更新
        /// </summary>
        /// <param name="CurrentModel"></param>
        /// <param name="progress"></param>
        private void CheckHasUpdateVersion(vm_SettingsMenuCtlModel CurrentModel, int progress)
        {
            // Row properties are set inside Dispatcher.Invoke, so the calling pool or background
            // thread waits until the UI thread has applied them.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (CurrentModel != null)
                {
                    // Progress 4 shows 升级中 just like 2. Progress 5 also copies newDeviceVersion
                    // into DeviceVersion and clears hasNewVersion. Any other value, 0 included,
                    // only shows the update image and keeps the old UpdateStatus, so the log line
                    // below repeats the previous status.
                    switch (progress)
                    {
                        case 1:
                            CurrentModel.UpdateStatus = "下载中";
                            CurrentModel.IsShownUpdateLblTip = true;
                            break;
                        case 2:
                            CurrentModel.UpdateStatus = "升级中";
                            CurrentModel.IsShownUpdateLblTip = true;
                            break;
                        case 3:
                            CurrentModel.UpdateStatus = "下载失败";
                            CurrentModel.IsShownUpdateLblTip = true;
                            CurrentModel.IsShownUpdateImg = true;
                            break;
                        case 4:
                            CurrentModel.UpdateStatus = "升级中";
                            CurrentModel.IsShownUpdateLblTip = true;
                            break;
                        case 5:
                            CurrentModel.UpdateStatus = "升级完成";
                            CurrentModel.IsShownUpdateLblTip = false;
                            CurrentModel.IsShownUpdateImg = false;
                            CurrentModel.DeviceVersion = CurrentModel.newDeviceVersion;
                            CurrentModel.hasNewVersion = false;
                            break;
                        case 6:
                            CurrentModel.UpdateStatus = "升级失败";
                            CurrentModel.IsShownUpdateLblTip = true;
                            CurrentModel.IsShownUpdateImg = true;
                            break;
                        default:
                            CurrentModel.IsShownUpdateImg = true;
                            break;
                    }
                    LogHelper.WriteLog(CurrentModel.DeviceCode + "检查固件升级进度：" + CurrentModel.UpdateStatus);
                }
            });
        }

        private void CheckHasUpdateVersionControl(int currentIndex, int progress)
        {
            StackPanel spDeviceVersion = null;

            if (spDeviceVersion != null)
            {
                System.Console.WriteLine("固件升级行数：" + currentIndex.ToString());
                    if (spDeviceVersion.Children.Count > 0)
                        spDeviceVersion.Children.Clear();
                    Label lblProgress = InitColumControlLabel();
                    while (spDeviceVersion.Children.Count == 0)
                    {
                        // Labels use the same texts as CheckHasUpdateVersion, and an update image
                        // is added for 3, 6 and any other value. Every case adds at least one
                        // child, so the surrounding loop makes one pass.
                        switch (progress)
                        {
                            case 1:
                                lblProgress.Content = "下载中";
                                spDeviceVersion.Children.Add(lblProgress);
                                break;
                            case 2:
                                lblProgress.Content = "升级中";
                                spDeviceVersion.Children.Add(lblProgress);
                                break;
                            case 3:
                                lblProgress.Content = "下载失败";
                                spDeviceVersion.Children.Add(lblProgress);
                                spDeviceVersion.Children.Add(InitColumControlImage());
                                break;
                            case 4:
                                lblProgress.Content = "升级中";
                                spDeviceVersion.Children.Add(lblProgress);
                                break;
                            case 5:
                                lblProgress.Content = "升级完成";
                                spDeviceVersion.Children.Add(lblProgress);
                                break;
                            case 6:
                                lblProgress.Content = "升级失败";
                                spDeviceVersion.Children.Add(lblProgress);
                                spDeviceVersion.Children.Add(InitColumControlImage());
                                break;
                            default:
                                spDeviceVersion.Children.Add(InitColumControlImage());
                                break;
                        }
                    }
            }
        }

        private Image InitColumControlImage()
        {
            // Each call creates a new 20×20 image from an absolute pack URI and wires its click
            // straight to btnUpdate_MouseLeftButtonUp, so there the handler's sender is this
            // Image.
            Image btnUpdate = new Image
            {
                Name = "btnUpdate",
                Source = new BitmapImage(new Uri("pack://application:,,,/Images/iCON_Update_normal.png", UriKind.Absolute)),
                Width = 20,
                Height = 20,
                Cursor = Cursors.Hand
            };
            btnUpdate.MouseLeftButtonUp += btnUpdate_MouseLeftButtonUp;

            return btnUpdate;
        }

        private Label InitColumControlLabel()
        {
            // Progress text is drawn in RGB 100, 123, 251 and centred both ways.
            Label lblProgress = new Label
            {
                Name = "lblProgress",
                Foreground = new SolidColorBrush(Color.FromRgb(100, 123, 251)),
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center
            };
            return lblProgress;
        }
        #endregion

        #region 操作列表单独标签
        /// <summary>
        /// sender must be a Label; another type gives null and the assignment throws. The hover
        /// colour is #417FF9, and leaving restores #6C758D.
        /// </summary>
        private void Operate_MouseEnter(object sender)
        {
            (sender as Label).Foreground = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#417FF9")));
        }

        private void Operate_MouseLeave(object sender)
        {
            (sender as Label).Foreground = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#6C758D")));
        }
        #endregion

        #region 重启图片

        /// <summary>
        /// The reboot icon swaps between its click and normal images. Both are relative pack URIs
        /// into the IxmeFen assembly.
        /// </summary>
        private void btnReStart_MouseEnter(object sender)
        {
            (sender as Image).Source = new BitmapImage(new Uri("/IxmeFen;component/Images/iCON_Reboot_click.png", UriKind.Relative));
        }

        private void btnReStart_MouseLeave(object sender)
        {
            (sender as Image).Source = new BitmapImage(new Uri("/IxmeFen;component/Images/iCON_Reboot_normal.png", UriKind.Relative));
        }
        #endregion

        #region Tips
        private void TimeOver()
        {
            // Waits 100 ms plus one pass of the countdown, since time starts at 1, so about 1.1 s
            // in all. It then removes the shared tip through the grid's dispatcher, because this
            // code runs on the thread started by MessageTips.
            Thread.Sleep(100);
            int time = 1;
            while (time > 0)
            {
                time--;
                Thread.Sleep(1000);
            }
            gridDeviceList.Dispatcher.BeginInvoke(new Action(() =>
            {
                gridDeviceList.Children.Remove(uc_tips);
            }), null);
        }

        /// <summary>
        /// 弹出框显示
        /// </summary>
        /// <param name="action"></param>
        public static void MessageTips(Action action)
        {
            try
            {
                // Runs the action on a new background thread, so the caller returns at once and
                // the thread does not keep the process alive.
                Thread threadTips = new Thread(new ThreadStart(action));
                threadTips.IsBackground = true;
                threadTips.Start();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region 属性(Property)
        /// <summary>
        /// 设备列表属性
        /// </summary>
        public ObservableCollection<vm_SettingsMenuCtlModel> SettingsMenuCtlList
        {
            get
            {
                return _SettingsMenuCtlList;
            }
            set
            {
                // Replacing the collection raises the change through the expression-based
                // OnPropertyChanged from ViewModelBase, so the bound grid switches to the new
                // list.
                this._SettingsMenuCtlList = value;
                OnPropertyChanged(() => this.SettingsMenuCtlList);
            }
        }

        /// <summary>
        /// 正在加载设备列表的等待动画是否显示
        /// </summary>
        private bool _isShownWaitingGif;
        public bool IsShownWaitingGif
        {
            get
            {
                return _isShownWaitingGif;
            }
            set
            {
                // InitLoadData sets this to true inside the dispatcher, and AddItem sets it to
                // false after the last row; GetDeviceVersion also clears it.
                _isShownWaitingGif = value;
                OnPropertyChanged("IsShownWaitingGif");
            }
        }

        #endregion


        #region INotifyPropertyChanged(接口)
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            // PropertyChanged is raised only when a handler is attached; with no subscriber the
            // call does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Parameterless delegate type that lets AddItem be passed to Dispatcher.BeginInvoke, which
        /// takes a Delegate.
        /// </summary>
        private delegate void AddItemDelegate();
    }
}
