using System.Windows.Controls;

namespace IxmeFen.Views
{
    /// <summary>
    /// 全屏时的 Esc 退出提示
    /// </summary>
    public partial class uc_Esc : UserControl
    {
        public uc_Esc()
        {
            InitializeComponent();
        }
    }
}
