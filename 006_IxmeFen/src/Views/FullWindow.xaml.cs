/*
 * Full-screen window whose Esc tip popup is shown when SquaredAction calls it back, rather than
 * when the window loads. The constructor puts FullSquared4Loaded into the static
 * SquaredAction.FullSquared4LoadedHandler slot. That callback positions popupEsc and starts
 * TimeOver through vm_SettingsMenuCtl.MessageTips, and TimeOver removes the popup from grid1 about
 * 2.1 s later. Unloading gives the slot back, and Esc or the close button closes the window.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace IxmeFen.Views
{
    /// <summary>
    /// FullWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FullWindow : Window
    {
        uc_Esc _Esc = new uc_Esc();
        public ViewModels.CommonBase MyBase;

        public FullWindow()
        {
            this.InitializeComponent();
            this.KeyDown += new KeyEventHandler(Window_KeyDown);
            MyBase = ((TY_MainWindow)System.Windows.Application.Current.MainWindow).CommonBase;
            // The slot holds one delegate, so a window built later replaces this one's callback.
            DrareTra.Actions.SquaredAction.FullSquared4LoadedHandler = FullSquared4Loaded;//重新加载动作
        }
         
        // 加载全屏监控页面
        void FullSquared4Loaded(bool obj)
        {
            // Invoke runs the block synchronously on the application's UI thread, which the popup
            // properties require when the callback arrives from another thread.
            Application.Current.Dispatcher.Invoke(new Action(() => {
                popupEsc.HorizontalOffset = SystemParameters.PrimaryScreenWidth / 2 - popupEsc.Width / 2;
                popupEsc.VerticalOffset = -SystemParameters.PrimaryScreenHeight / 2 - popupEsc.Height / 2;

                // 提示框自动消失
                ViewModels.vm_SettingsMenuCtl.MessageTips(TimeOver);

            }));
        }
         
        private void TimeOver()
        {
            System.Threading.Thread.Sleep(100);
            int i = 1;
            while (i > 0)
            {
                i--;
                System.Threading.Thread.Sleep(1000 * 2);
            }
            grid1.Dispatcher.BeginInvoke(new Action(() =>
            {
                grid1.Children.Remove(popupEsc);
            }), null);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Delegate equality compares target and method, so the freshly built delegate matches only
        /// the one this same instance stored.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // A closed window gives the slot up, unless a newer window has taken it already.
            if (DrareTra.Actions.SquaredAction.FullSquared4LoadedHandler == (Action<bool>)FullSquared4Loaded)
                DrareTra.Actions.SquaredAction.FullSquared4LoadedHandler = null;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void btnCloseFullWindow_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
