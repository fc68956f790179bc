using System;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Actions;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// LeftPanelCtl.xaml 的交互逻辑
    /// </summary>
    public partial class LeftPanelCtl : UserControl
    {
        public LeftPanelCtl()
        {
            this.InitializeComponent();
            // 插入代码以绑定到 DataContext
            // Each panel instance gets a fresh LeftPanelVM as the source for its XAML bindings.
            this.DataContext = new LeftPanelVM();

        }

        // 事件转给 LeftPanelVM：先加监听（NotifyLeftPanelLoad）再加载，刷新的设备列表经 EventId.AllDevice 送到；卸载时移除监听
        private LeftPanelVM VM => (LeftPanelVM)DataContext;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PageActions.NotifyLeftPanelLoad();
            VM.LoadCommand.Execute(this);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e) => PageActions.NotifyLeftPanelUnLoad();

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e) => VM.ListBox_SelectionChanged(sender, e);

        private void PART_Popup_Closed(object sender, EventArgs e) => VM.Popup_OnClosed(sender, e);
    }
}
