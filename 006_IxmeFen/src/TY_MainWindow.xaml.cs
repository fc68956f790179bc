using System.ComponentModel;
using System.Windows;
using DrareTra.Event;
using IxmeFen.Event;
using IxmeFen.ViewModels;

namespace IxmeFen
{
    /// <summary>
    /// 主窗口：实时预览、云回放、设置三个页签随 CommonBase.SelectedTab 切换
    /// </summary>
    public partial class TY_MainWindow : Window
    {
        /// <summary>
        /// 主窗口的公共数据，各页面的视图模型经 Application.Current.MainWindow 取得
        /// </summary>
        public CommonBase CommonBase { get; } = new CommonBase();

        public TY_MainWindow()
        {
            // 页面的视图模型在构造时把 MainWindow 转成 TY_MainWindow，所以先于 InitializeComponent
            Application.Current.MainWindow = this;
            this.DataContext = CommonBase;
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            EventMgr.TriggerEvent(EventId.WindowClosing, null);
        }
    }
}
