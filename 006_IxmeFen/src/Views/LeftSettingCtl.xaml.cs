using System.Windows;
using System.Windows.Controls;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// 设置的侧边菜单（LeftSettingVM）
    /// </summary>
    public partial class LeftSettingCtl : UserControl
    {
        public LeftSettingCtl()
        {
            InitializeComponent();
        }

        private LeftSettingVM VM => (LeftSettingVM)DataContext;

        private void LeftSettingCtl_Loaded(object sender, RoutedEventArgs e) => VM.LoadCommand.Execute(this);

        private void LeftSettingCtl_Unloaded(object sender, RoutedEventArgs e) => VM.UnloadedCommand.Execute(this);
    }
}
