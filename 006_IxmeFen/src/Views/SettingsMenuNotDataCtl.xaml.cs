using System.Windows.Controls;

namespace IxmeFen.Views
{
    /// <summary>
    /// SettingsMenuNotDataCtl.xaml 的交互逻辑
    /// </summary>
    public partial class SettingsMenuNotDataCtl : UserControl
    {
        public SettingsMenuNotDataCtl()
        {
            InitializeComponent();
        }
    }
}
