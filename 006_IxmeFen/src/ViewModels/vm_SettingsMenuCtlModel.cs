namespace IxmeFen.ViewModels
{
    /// <summary>
    /// 设置→设备列表的一行（vm_SettingsMenuCtl.SettingsMenuCtlList），行内改动通知界面
    /// </summary>
    public class vm_SettingsMenuCtlModel : ViewModelBase
    {
        private int _number;
        /// <summary>
        /// 序号
        /// </summary>
        public int Number
        {
            get { return _number; }
            set { _number = value; OnPropertyChanged(() => Number); }
        }

        private string _deviceName;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; OnPropertyChanged(() => DeviceName); }
        }

        private string _status;
        /// <summary>
        /// 在线状态：在线/离线
        /// </summary>
        public string Status
        {
            get { return _status; }
            set { _status = value; OnPropertyChanged(() => Status); }
        }

        private string _deviceCode;
        /// <summary>
        /// 设备SN
        /// </summary>
        public string DeviceCode
        {
            get { return _deviceCode; }
            set { _deviceCode = value; OnPropertyChanged(() => DeviceCode); }
        }

        private string _deviceTypeName;
        /// <summary>
        /// 设备型号
        /// </summary>
        public string DeviceTypeName
        {
            get { return _deviceTypeName; }
            set { _deviceTypeName = value; OnPropertyChanged(() => DeviceTypeName); }
        }

        private string _deviceVersion;
        /// <summary>
        /// 固件版本
        /// </summary>
        public string DeviceVersion
        {
            get { return _deviceVersion; }
            set { _deviceVersion = value; OnPropertyChanged(() => DeviceVersion); }
        }

        private string _newDeviceVersion;
        /// <summary>
        /// 新固件版本
        /// </summary>
        public string newDeviceVersion
        {
            get { return _newDeviceVersion; }
            set { _newDeviceVersion = value; OnPropertyChanged(() => newDeviceVersion); }
        }

        private string _updateStatus;
        /// <summary>
        /// 升级状态：下载中/升级中/下载失败/升级完成/升级失败
        /// </summary>
        public string UpdateStatus
        {
            get { return _updateStatus; }
            set { _updateStatus = value; OnPropertyChanged(() => UpdateStatus); }
        }

        private bool _isSDKDevice;
        /// <summary>
        /// 开放平台设备（不能在此升级）
        /// </summary>
        public bool IsSDKDevice
        {
            get { return _isSDKDevice; }
            set { _isSDKDevice = value; OnPropertyChanged(() => IsSDKDevice); }
        }

        private bool _hasNewVersion;
        /// <summary>
        /// 有新固件
        /// </summary>
        public bool hasNewVersion
        {
            get { return _hasNewVersion; }
            set { _hasNewVersion = value; OnPropertyChanged(() => hasNewVersion); }
        }

        private bool _isShownUpdateImg;
        /// <summary>
        /// 显示升级图标
        /// </summary>
        public bool IsShownUpdateImg
        {
            get { return _isShownUpdateImg; }
            set { _isShownUpdateImg = value; OnPropertyChanged(() => IsShownUpdateImg); }
        }

        private bool _isShownUpdateLblTip;
        /// <summary>
        /// 显示升级状态
        /// </summary>
        public bool IsShownUpdateLblTip
        {
            get { return _isShownUpdateLblTip; }
            set { _isShownUpdateLblTip = value; OnPropertyChanged(() => IsShownUpdateLblTip); }
        }
    }
}
