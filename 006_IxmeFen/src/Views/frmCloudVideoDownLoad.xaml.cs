/*
 * Code-behind for the cloud-video download window. The window drags by its grid and closes from a
 * button. All other events go to commands on the vm_CloudVideoDownLoad data context. The view
 * model must already be set as DataContext, because every forwarding handler casts it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// frmCloudVideoDownLoad.xaml 的交互逻辑
    /// </summary>
    public partial class frmCloudVideoDownLoad : Window
    {
        public frmCloudVideoDownLoad()
        {
            InitializeComponent();
        }

        private void Grid0_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is down, so it is guarded by a check on
            // that button.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // 事件转给 vm_CloudVideoDownLoad 的命令：窗口的传窗口，关闭图标与“查看”传触发的 Image/TextBlock，
        // 行内的下载/查看先把所在行设为当前行（命令取 dgvVideoDownLoad.CurrentItem）
        private vm_CloudVideoDownLoad VM => (vm_CloudVideoDownLoad)DataContext;

        private void Window_Loaded(object sender, RoutedEventArgs e) => VM.Window_LoadedCommand.Execute(this);

        private void Window_Closing(object sender, CancelEventArgs e) => VM.Window_ClosingCommand.Execute(this);

        private void btnClose_MouseEnter(object sender, MouseEventArgs e) => VM.btnClose_MouseEnterCommand.Execute(sender);

        private void btnClose_MouseLeave(object sender, MouseEventArgs e) => VM.btnClose_LeaveCommand.Execute(sender);

        private void btnClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 不让标题栏开始拖动，否则收不到松开
            e.Handled = true;
            VM.btnClose_MouseDownCommand.Execute(sender);
        }

        /// <summary>
        /// Unlike the close icon's other events, mouse-up passes the window and not the icon, so
        /// the command can close or act on the window.
        /// </summary>
        private void btnClose_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) => VM.btnClose_MouseLeftButtonUpCommand.Execute(this);

        private void DownLoad_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dgvVideoDownLoad.CurrentItem = ((FrameworkElement)sender).DataContext;
            // The row's item is taken from the sender's DataContext, because the clicked element
            // sits inside that row.
            VM.DownLoad_MouseLeftButtonUpCommand.Execute(sender);
        }

        private void btnView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dgvVideoDownLoad.CurrentItem = ((FrameworkElement)sender).DataContext;
            VM.btnView_ClickCommand.Execute(sender);
        }

        private void Operate_MouseEnter(object sender, MouseEventArgs e) => VM.Operate_MouseEnterCommand.Execute(sender);

        private void Operate_MouseLeave(object sender, MouseEventArgs e) => VM.Operate_MouseLeaveCommand.Execute(sender);

        /// <summary>
        /// Selection changes call the view-model method directly, with the original sender and
        /// args, instead of going through a command.
        /// </summary>
        private void dgvVideoDownLoad_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e) => VM.dgvVideoDownLoad_SelectedCellsChanged(sender, e);
    }
}
