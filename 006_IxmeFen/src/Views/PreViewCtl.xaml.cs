/*
 * Code-behind for the live preview view. It creates a PreViewVM that receives this control and is
 * set as the DataContext, and it listens for key releases on the shared AirControlPlayer's
 * AlphaWindow.
 */
using CefSharp.Wpf;
using Microsoft.Win32;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Application = System.Windows.Application;
using CheckBox = System.Windows.Controls.CheckBox;
using Drawing = System.Drawing;
using MessageBox = System.Windows.MessageBox;
using Rectangle = System.Windows.Shapes.Rectangle;
using DrareTra.Event;
using IxmeFen.Event;
using IxmeFen.ViewModels;
using IxmeFen.Views.MultiLivePlay;
using Airhack;
using IxmeFen.SaveData;
using DrareTra.Helpers;
using System.Windows.Interop;

namespace IxmeFen.Views
{
    /// <summary>
    /// PreViewCtl.xaml 的交互逻辑
    /// </summary>
    public partial class PreViewCtl : UserControl
    {
        /// <summary>
        /// The getter returns null if something else has replaced DataContext; the setter replaces
        /// DataContext, so bindings move to the new view model.
        /// </summary>
        public PreViewVM VM
        {
            get
            {
                return this.DataContext as PreViewVM;
            }

            set
            {
                this.DataContext = value;
            }
        }

        public PreViewCtl()
        {
            this.InitializeComponent();

            // Created after InitializeComponent, so the view model receives this control with its
            // named XAML parts already built.
            VM = new IxmeFen.ViewModels.PreViewVM(this);

            // Key handling is attached to the shared AirControlPlayer AlphaWindow rather than to
            // this control. Escape raises ToMultiLivingFullScreen with false.
            AirControlPlayer.Current.AlphaWindow.KeyUp += AlphaWindow_KeyUp;
        }

        private void AlphaWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                EventMgr.TriggerEvent(EventId.ToMultiLivingFullScreen, false);
            }
        }
    }
}
