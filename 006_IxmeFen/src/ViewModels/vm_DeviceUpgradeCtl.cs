using System.Windows.Controls;

namespace IxmeFen.ViewModels
{
    /// <summary>
    /// 设备升级页的视图模型：持有页面的设备列表表格
    /// </summary>
    public class vm_DeviceUpgradeCtl : ViewModelBase
    {
        public DataGrid dgvDeviceList { get; set; }

        public Grid gridDeviceList { get; set; }
    }
}
