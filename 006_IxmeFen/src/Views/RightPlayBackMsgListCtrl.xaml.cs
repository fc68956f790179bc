using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using IxmeFen.Event;
using IxmeFen.Function;
using IxmeFen.Net;
using IxmeFen.SaveData;
using IxmeFen.ViewModels;

namespace IxmeFen.Views
{
    /// <summary>
    /// RightPlayBackMsgListCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class RightPlayBackMsgListCtrl : UserControl
    {
        public vm_PlayBackRightMsgList Vm
        {
            get
            {
                // Returns null when DataContext holds anything other than vm_PlayBackRightMsgList.
                // The XAML sets one as DataContext, since the control sits in AirControl's Alpha
                // window and inherits nothing.
                return this.DataContext as vm_PlayBackRightMsgList;
            }

            set
            {
                this.DataContext = value;
            }
        }

        public RightPlayBackMsgListCtrl()
        {
            this.InitializeComponent();
        }
    }
}
