using System.Windows.Controls;

namespace IxmeFen.Views
{
    /// <summary>
    /// uc_Tips.xaml 的交互逻辑
    /// </summary>
    public partial class uc_Tips : UserControl
    {
        public uc_Tips()
        {
            InitializeComponent();
        }
    }
}
