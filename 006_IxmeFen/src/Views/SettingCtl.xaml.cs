using System.Windows;
using System.Windows.Controls;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// 设置页（CommonBase.CurrentPage "SettingCtl"）
    /// </summary>
    public partial class SettingCtl : UserControl
    {
        private readonly SettingVM vm = new SettingVM();

        public SettingCtl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// SettingVM 加载时才取得 MyBase（MyBase 不发变更通知），所以取得之后再作 DataContext，页面宿主的绑定才读得到
        /// </summary>
        private void SettingCtl_Loaded(object sender, RoutedEventArgs e)
        {
            vm.LoadCommand.Execute(this);
            DataContext = vm;
        }
    }
}
