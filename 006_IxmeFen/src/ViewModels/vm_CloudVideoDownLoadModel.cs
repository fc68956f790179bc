namespace IxmeFen.ViewModels
{
    /// <summary>
    /// 录像下载列表的一行：一段云存录像，及其下载状态（下载图标 / 进度 / 查看）
    /// </summary>
    public class vm_CloudVideoDownLoadModel : ViewModelBase
    {
        /// <summary>
        /// 录像日期 yyyyMMdd
        /// </summary>
        public string DateTime { get; set; }
        public string DeviceName { get; set; }
        public string DeviceCode { get; set; }
        /// <summary>
        /// 开始/结束时间 HH:mm:ss
        /// </summary>
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string FileName { get; set; }
        public string FileSize { get; set; }
        /// <summary>
        /// 云存编号
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 0：ps流，其他：mp4
        /// </summary>
        public int FileType { get; set; }
        /// <summary>
        /// 本地保存路径
        /// </summary>
        public string FilePath { get; set; }

        private string _downLoadProgress;
        /// <summary>
        /// 下载进度 "0".."100"
        /// </summary>
        public string DownLoadProgress
        {
            get { return _downLoadProgress; }
            set { _downLoadProgress = value; OnPropertyChanged(() => DownLoadProgress); }
        }

        private string _downLoadPercent;
        /// <summary>
        /// 下载进度文字，如 "45%"
        /// </summary>
        public string DownLoadPercent
        {
            get { return _downLoadPercent; }
            set { _downLoadPercent = value; OnPropertyChanged(() => DownLoadPercent); }
        }

        private double _downLoadStatus;
        /// <summary>
        /// 下载进度 0..1
        /// </summary>
        public double DownLoadStatus
        {
            get { return _downLoadStatus; }
            set { _downLoadStatus = value; OnPropertyChanged(() => DownLoadStatus); }
        }

        private bool _isShownDownLoadImg;
        public bool IsShownDownLoadImg
        {
            get { return _isShownDownLoadImg; }
            set { _isShownDownLoadImg = value; OnPropertyChanged(() => IsShownDownLoadImg); }
        }

        private bool _isShownDownLoadLblTip;
        public bool IsShownDownLoadLblTip
        {
            get { return _isShownDownLoadLblTip; }
            set { _isShownDownLoadLblTip = value; OnPropertyChanged(() => IsShownDownLoadLblTip); }
        }

        private bool _isShownViewLblTip;
        public bool IsShownViewLblTip
        {
            get { return _isShownViewLblTip; }
            set { _isShownViewLblTip = value; OnPropertyChanged(() => IsShownViewLblTip); }
        }
    }
}
