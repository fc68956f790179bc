using System.Windows.Controls;

namespace IxmeFen.Views
{
    /// <summary>
    /// 本地下载为空时显示
    /// </summary>
    public partial class FileDownLoadNotData : UserControl
    {
        public FileDownLoadNotData()
        {
            InitializeComponent();
        }
    }
}
