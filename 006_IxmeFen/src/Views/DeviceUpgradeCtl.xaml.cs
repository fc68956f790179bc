/*
 * Builds the device-upgrade control and gives it a new view model, which gets direct references to
 * the control's device grids and becomes its data context.
 */
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// DeviceUpgradeCtl.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceUpgradeCtl : System.Windows.Controls.UserControl
    {
        public DeviceUpgradeCtl()
        {
            InitializeComponent();
          
            // The view model holds the named grid controls themselves, so it can work on them
            // beyond what bindings provide.
            vm_DeviceUpgradeCtl vm = new vm_DeviceUpgradeCtl();
            vm.dgvDeviceList = this.dgvDeviceList;
            vm.gridDeviceList = this.gridDeviceList;
            this.DataContext = vm;
        }

    }
}
