using System.Windows.Controls;

namespace IxmeFen.Views
{
    /// <summary>
    /// 录像下载：当天没有云存录像时显示
    /// </summary>
    public partial class CloudVideoDownLoadNotData : UserControl
    {
        public CloudVideoDownLoadNotData()
        {
            InitializeComponent();
        }
    }
}
