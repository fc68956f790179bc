using System.Windows;
using System.Windows.Controls;

namespace IxmeFen.Views
{
    /// <summary>
    /// SettingsMenuCtl.xaml 的交互逻辑
    /// </summary>
    public partial class SettingsMenuCtl : UserControl
    {
        public SettingsMenuCtl()
        {
            // Only loads the XAML; the grid columns and loading image come from markup.
            this.InitializeComponent();
        }
    }
}
