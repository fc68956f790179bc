/*
 * Code-behind for the AppUpdateCtl user control; it only loads the XAML-defined UI and adds no
 * behaviour.
 */
using System.Windows.Controls;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// AppUpdateCtl.xaml 的交互逻辑
    /// </summary>
    public partial class AppUpdateCtl : UserControl
    {
        public AppUpdateCtl()
        {
            InitializeComponent();
        }
    }
}
