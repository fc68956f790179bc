using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DrareTra.Actions;
using DrareTra.Event;
using IxmeFen.Device;
using IxmeFen.Event;
using IxmeFen.VideoCloud;

namespace IxmeFen.ViewModels
{
    /// <summary>
    /// 回放页左侧：选设备和日期。选定后设 CommonBase.CurrentSelectedItem/RecordDate，
    /// 清空并重置时间轴，请求当天的云存录像和告警消息
    /// </summary>
    public class LeftPlayBackVM : ViewModelBase
    {
        private ObservableCollection<CameraItemVM> _cameraList = new ObservableCollection<CameraItemVM>();
        /// <summary>
        /// 设备列表
        /// </summary>
        public ObservableCollection<CameraItemVM> CameraList
        {
            get { return _cameraList; }
            set { _cameraList = value; OnPropertyChanged(() => CameraList); }
        }

        private CameraItemVM _selectedCamera;
        /// <summary>
        /// 选中的设备
        /// </summary>
        public CameraItemVM SelectedCamera
        {
            get { return _selectedCamera; }
            set
            {
                _selectedCamera = value;
                OnPropertyChanged(() => SelectedCamera);
                if (MyBase == null)
                    return;
                MyBase.CurrentSelectedItem = value;
                MyBase.CurrentDevice = value?.DisplayName;
                RefreshPlayBack();
            }
        }

        private DateTime _recordDate = DateTime.Today;
        /// <summary>
        /// 录像日期
        /// </summary>
        public DateTime RecordDate
        {
            get { return _recordDate; }
            set
            {
                _recordDate = value.Date;
                OnPropertyChanged(() => RecordDate);
                if (MyBase == null)
                    return;
                MyBase.RecordDate = _recordDate;
                RefreshPlayBack();
            }
        }

        public LeftPlayBackVM()
        {
            // 回放页加载/卸载时通知（PlayBackVM）
            PageActions.NotifyLeftPlayBackLoadHandler += OnNotifyLeftPlayBackLoad;
            PageActions.NotifyLeftPlayBackUnLoadHandler += OnNotifyLeftPlayBackUnLoad;
        }

        /// <summary>
        /// 回放页加载：时间轴是空的，所以清除选中的设备；设备列表取已有的，之后随 EventId.AllDevice 更新
        /// </summary>
        void OnNotifyLeftPlayBackLoad()
        {
            MyBase = ((TY_MainWindow)Application.Current.MainWindow).CommonBase;
            MyBase.RecordDate = _recordDate;
            MyBase.CurrentSelectedItem = null;
            _selectedCamera = null;
            OnPropertyChanged(() => SelectedCamera);
            EventMgr.AddListener(EventId.AllDevice, CallBackAllDevice);
            CallBackAllDevice(DeviceMgr.GetAllDevice());
        }

        void OnNotifyLeftPlayBackUnLoad()
        {
            EventMgr.RemoveListener(EventId.AllDevice, CallBackAllDevice);
        }

        /// <summary>
        /// 设备列表：重建，选中的设备按编号保留
        /// </summary>
        void CallBackAllDevice(object pArgs)
        {
            Dictionary<string, DeviceItem> devices = pArgs as Dictionary<string, DeviceItem>;
            if (devices == null)
                return;
            Application.Current.Dispatcher.Invoke(() =>
            {
                // 换列表时 ListBox 会把选中项置空（写回 SelectedCamera），所以先记下编号
                string uid = _selectedCamera?.uid;
                CameraList = new ObservableCollection<CameraItemVM>(devices.Values.ToList().Select(item => new CameraItemVM
                {
                    DisplayName = item.cameraNickName,
                    uid = item.deviceCode,
                }));
                _selectedCamera = CameraList.FirstOrDefault(t => t.uid == uid);
                if (_selectedCamera != null)
                    MyBase.CurrentSelectedItem = _selectedCamera;
                OnPropertyChanged(() => SelectedCamera);
            });
        }

        /// <summary>
        /// 设备或日期变了：回放页清空区块和时间轴，轴移到所选日期的0点，再请求当天的云存录像和告警
        /// </summary>
        void RefreshPlayBack()
        {
            CameraItemVM camera = MyBase.CurrentSelectedItem;
            if (camera == null)
                return;
            PlayBackAction.LeftListChanged();
            AxisTimeAction.OnAxisRegionClear();
            AxisTimeAction.OnAxisTime000(_recordDate);
            VideoCloudMgr.RefreshAllVideo(camera.uid, _recordDate);
            VideoCloudMgr.RefreshMsgList(camera.uid, _recordDate);
        }
    }
}
