/*
 * Full-screen window that, once loaded, shows an Esc tip popup and removes it about 2.1 s later,
 * and closes on Esc or its close button. On load it sets IsPopUp, positions popupEsc from the
 * primary screen size and passes TimeOver to vm_SettingsMenuCtl.MessageTips. TimeOver then takes
 * popupEsc out of grid1 through the dispatcher. The window is its own DataContext, so IsPopUp
 * changes reach its XAML bindings, and MyBase is read from the main window when the window is
 * constructed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DrareTra.Actions;
using DrareTra.UserInfors;

namespace IxmeFen.Views
{
    /// <summary>
    /// FullScreenWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FullScreenWindow : Window, INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // With no subscribers the event is null, so raising it is skipped.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Esc提示框
        /// </summary>
        private bool _isPopUp = false;
        public bool IsPopUp
        {
            get { return _isPopUp; }
            set { _isPopUp = value; OnPropertyChanged("IsPopUp"); }
        }

        uc_Esc _Esc = new uc_Esc();
        public ViewModels.CommonBase MyBase;
        private UniformGrid m_PreViewCtlGrid;
         
        public FullScreenWindow()
        {
            this.InitializeComponent();
            this.KeyDown += new KeyEventHandler(Window_KeyDown);
            // The main window must be a TY_MainWindow, or this cast throws.
            MyBase = ((TY_MainWindow)System.Windows.Application.Current.MainWindow).CommonBase;
            // Binding to the window itself lets the XAML use IsPopUp directly.
            this.DataContext = this;
        }
        public DrareTra.UserInfors.UserInfor user;
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IsPopUp = true;

            // Centres the popup horizontally: for a 1920-wide screen and a 400-wide popup the
            // offset is 960 - 200 = 760. The vertical offset is negative, e.g. -540 - 50 = -590
            // for a 1080-high screen and a 100-high popup.
            popupEsc.HorizontalOffset = SystemParameters.PrimaryScreenWidth / 2 - popupEsc.Width / 2;
            popupEsc.VerticalOffset = -SystemParameters.PrimaryScreenHeight / 2 - popupEsc.Height / 2;

            // 提示框自动消失
            ViewModels.vm_SettingsMenuCtl.MessageTips(TimeOver);
        }
        public void GetUser(DrareTra.UserInfors.UserInfor u)
        {
            user = u;
        }
        private void TimeOver()
        {
            Thread.Sleep(100);
            // i starts at 1, so the loop sleeps once: about 2.1 s in all with the 100 ms above.
            int i = 1;
            while (i > 0)
            {
                i--;
                Thread.Sleep(1000 * 2);
            }
            // BeginInvoke queues the removal on grid1's UI thread, so TimeOver itself need not run
            // there.
            grid1.Dispatcher.BeginInvoke(new Action(() =>
            {
                grid1.Children.Remove(popupEsc);
            }), null);
        }
        public void FullScreen(DrareTra.UserInfors.UserInfor user)
        {
             
        }
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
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

        private void Window_Closed(object sender, EventArgs e)
        {
        }
    }
}
