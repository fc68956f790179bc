using System.Windows;
using System.Windows.Input;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// 修改设备名称：事件转给 DataContext（vm_EditDeviceInfo）的同名公开方法
    /// </summary>
    public partial class frmEditDeviceInfo : Window
    {
        public frmEditDeviceInfo()
        {
            InitializeComponent();
        }

        private vm_EditDeviceInfo VM => (vm_EditDeviceInfo)DataContext;

        private void frmEditDeviceInfo_Load(object sender, RoutedEventArgs e) => VM.frmEditDeviceInfo_Load(sender, e);

        private void btnOK_Click(object sender, RoutedEventArgs e) => VM.btnOK_Click(sender, e);

        private void btnCanel_Click(object sender, RoutedEventArgs e) => VM.btnCanel_Click(sender, e);

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => VM.Window_MouseLeftButtonDown(sender, e);

        private void btnClose_MouseEnter(object sender, MouseEventArgs e) => VM.btnClose_MouseEnter(sender, e);

        private void btnClose_Leave(object sender, MouseEventArgs e) => VM.btnClose_Leave(sender, e);

        private void btnClose_MouseDown(object sender, MouseButtonEventArgs e) => VM.btnClose_MouseDown(sender, e);

        private void btnClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => VM.btnClose_MouseLeftButtonUp(sender, e);
    }
}
