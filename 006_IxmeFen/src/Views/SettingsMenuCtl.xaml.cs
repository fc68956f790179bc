/*
 * Forwards the settings menu's UI events to commands on the vm_SettingsMenuCtl held in its
 * DataContext, and keeps no state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// SettingsMenuCtl.xaml 的交互逻辑
    /// </summary>
    public partial class SettingsMenuCtl : UserControl
    {
        public SettingsMenuCtl()
        {
            this.InitializeComponent();
        }

        // 事件转给 vm_SettingsMenuCtl 的命令：加载传本控件，行内点击传表格（命令取选中行），悬停传触发的 Image/Label
        private vm_SettingsMenuCtl VM => (vm_SettingsMenuCtl)DataContext;

        /// <summary>
        /// Each handler reads VM at the moment of the event, so DataContext must already be a
        /// vm_SettingsMenuCtl; any other type makes the cast throw InvalidCastException.
        /// </summary>
        private void uc_SettingsMenuCtl_Loaded(object sender, RoutedEventArgs e) => VM.SettingsMenuCtl_LoadCommand.Execute(this);

        private void uc_SettingsMenuCtl_Unloaded(object sender, RoutedEventArgs e) => VM.SettingsMenuCtl_UnLoadCommand.Execute(this);

        /// <summary>
        /// The hover commands receive the element that raised the event, so the view model can
        /// change that particular element.
        /// </summary>
        private void btnReStart_MouseEnter(object sender, MouseEventArgs e) => VM.btnReStart_MouseEnterCommand.Execute(sender);

        private void btnReStart_MouseLeave(object sender, MouseEventArgs e) => VM.btnReStart_MouseLeaveCommand.Execute(sender);

        /// <summary>
        /// Restart, update, edit and unbind all pass the same grid and not the clicked element, so
        /// the device they act on is the grid's selection at click time.
        /// </summary>
        private void btnReStart_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => VM.btnReStart_MouseLeftButtonUpCommand.Execute(dgvDeviceList);

        private void btnUpdate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => VM.btnUpdate_MouseLeftButtonUpCommand.Execute(dgvDeviceList);

        private void btnEdit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => VM.btnEdit_ClickCommand.Execute(dgvDeviceList);

        private void btnUntying_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => VM.btnUntying_ClickCommand.Execute(dgvDeviceList);

        private void Operate_MouseEnter(object sender, MouseEventArgs e) => VM.Operate_MouseEnterCommand.Execute(sender);

        private void Operate_MouseLeave(object sender, MouseEventArgs e) => VM.Operate_MouseLeaveCommand.Execute(sender);
    }
}
