/*
 * Update dialog hosting uc_AppUpdateCtl. Its cancel button shares Close_Click with the close
 * button, and closing the window cancels any running download through the control's
 * vm_UpdateDeviceInfo. Close_Click either just closes the dialog or ends the whole application,
 * depending on the cancel button's caption.
 */
using System.Windows;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// frmUpdateDeviceInfo.xaml 的交互逻辑
    /// </summary>
    public partial class frmUpdateDeviceInfo : Window
    {
        public frmUpdateDeviceInfo()
        {
            InitializeComponent();
            // 取消/退出程序按钮与关闭按钮同样处理
            uc_AppUpdateCtl.btnCanel.Click += Close_Click;
            // 关闭时停止正在进行的下载，已取消的更新不再安装
            Closed += (s, e) => (uc_AppUpdateCtl.DataContext as vm_UpdateDeviceInfo)?.CancelDownLoad();
        }

        private void frmUpdateDeviceInfo_Load(object sender, RoutedEventArgs e)
        {
        }

        private void Close_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The choice rests on the exact caption text, so changing that text in XAML or the
            // view model changes which path runs.
            if (uc_AppUpdateCtl.btnCanel.Content.ToString() == "取消")
            {
                this.Close();
                return;
            }
            // Any other caption shuts the application down and then ends the process outright.
            Application.Current.Shutdown();
            Application.Current.MainWindow.Close();
            System.Diagnostics.Process.GetCurrentProcess().Kill();
            System.Environment.Exit(0);
        }

        private void Grid_MouseMove(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
