/*
 * Shows a live-play control full screen by moving it out of its Border parent into this window's
 * brFullScreen, hiding the main window while open. Loading turns on the Escape tips and schedules
 * them to turn off again. Escape or unloading moves the control back to its old border, shows the
 * main window again and clears the static Current. The isEscaped flag lets that restore run only
 * once, because Escape calls Window_Unloaded directly before closing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using IxmeFen.ViewModels;
using Airhack;
using IxmeFen.Views.MultiLivePlay;

namespace IxmeFen.Views
{
    /// <summary>
    /// PreviewLivePlayFullScreenWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PreviewLivePlayFullScreenWindow : Window
    {
        bool isEscaped;
        public static PreviewLivePlayFullScreenWindow Current { get; set; }
        public static MouseEventHandler MouseMoveHandler { get; set; }

        Border parentPanel;
        public PreviewLivePlayFullScreenWindow(Control control)
        {
            InitializeComponent();
            Loaded += Window_Loaded;
            Unloaded += Window_Unloaded;
            KeyDown += Window_KeyDown;
            // Escape is also caught on the live grid's alpha window. Window_Unloaded removes this
            // handler again.
            AirControlPlayer.Current.AlphaWindow.KeyDown += Window_KeyDown;
            // The control is moved during construction, so it is already inside brFullScreen when
            // the window first shows.
            HandleToMultiLivingFullScreen(control);

        }
        void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (brFullScreen != null)
                {
                    // The restore runs before Close. isEscaped is set afterwards, so a later
                    // Unloaded call only removes the handler and then returns.
                    Window_Unloaded(null, null);
                    isEscaped = true;
                    Close();
                }
            }
        }
        private void HandleToMultiLivingFullScreen(object obj)
        {
            Control c = obj as Control;

            // The old Border is kept so Window_Unloaded can put the control back into it.
            parentPanel = c?.Parent as Border;
            if (parentPanel != null)
            {
                // A WPF element can have only one logical parent, so it must leave the old border
                // before brFullScreen takes it.
                parentPanel.Child = null;
            }
            brFullScreen.Child = c;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            MultiLivePlayersCtr.Current.SwitchEscTips(true);
            vm_SettingsMenuCtl.MessageTips(CheckToHideTips);
            Application.Current.MainWindow.Hide();
            Application.Current.MainWindow.ShowInTaskbar = false;
            Current = this;
        }
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // The handler is removed before the isEscaped check, so it is detached on every call,
            // including the one that returns early.
            AirControlPlayer.Current.AlphaWindow.KeyDown -= Window_KeyDown;
            if (isEscaped)
                return;
            isEscaped = true;
            var control = this.brFullScreen.Child;
            this.brFullScreen.Child = null;
            this.parentPanel.Child = control;
            Application.Current.MainWindow.Show();
            Application.Current.MainWindow.ShowInTaskbar = true;
            Current = null;
           
            
        }

        private void CheckToHideTips()
        {
            // times starts at 1, so the loop sleeps once for 2000 ms and the tips hide about 2.1 s
            // after loading. Hiding goes through the dispatcher so the control is touched on its
            // UI thread.
            System.Threading.Thread.Sleep(100);
            int times = 1;
            while (times > 0)
            {
                times--;
                System.Threading.Thread.Sleep(2000);
            }
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                MultiLivePlayersCtr.Current.SwitchEscTips(false);
            });

        }
    }
}
