/*
 * Code-behind that only loads this user control's XAML content and adds no behaviour.
 */
using System.Windows.Controls;

namespace IxmeFen.Views
{
    /// <summary>
    /// LeftPlayBackCtl.xaml 的交互逻辑
    /// </summary>
    public partial class LeftPlayBackCtl : UserControl
    {
        public LeftPlayBackCtl()
        {
            this.InitializeComponent();
        }
    }
}
