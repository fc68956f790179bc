using System.Windows;
using System.Windows.Input;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// 解绑确认：确定交给 vm_UntyingDeviceInfo（成功后它关窗），取消/关闭返回 false
    /// </summary>
    public partial class frmUntyingDeviceInfo : Window
    {
        public frmUntyingDeviceInfo()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            vm_UntyingDeviceInfo.GetInstance().Untying();
        }

        private void btnCanel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
