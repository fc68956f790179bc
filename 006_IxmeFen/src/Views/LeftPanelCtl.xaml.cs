using System.Windows;
using System.Windows.Controls;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// LeftPanelCtl.xaml 的交互逻辑
    /// </summary>
    public partial class LeftPanelCtl : UserControl
    {
        public LeftPanelCtl()
        {
            this.InitializeComponent();
            // 插入代码以绑定到 DataContext
            LeftPanelVM lvm = new LeftPanelVM();
            // Each panel instance gets a fresh LeftPanelVM as the source for its XAML bindings.
            this.DataContext = lvm;

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
