/*
 * Hosts a playback control with a message list aligned to its right. Both are wrapped in one
 * AirControl that becomes the child of the brContainer border. This happens in the constructor,
 * right after the XAML loads.
 */
using System.Windows.Controls;
using IxmeFen.ViewModels;
using IxmeFen.Views.Airhack;

namespace IxmeFen.Views
{
    /// <summary>
    /// PlayBackWithMsg.xaml 的交互逻辑
    /// </summary>
    public partial class PlayBackWithMsg : UserControl
    {
        PlayBackCtl _playBackCtl;
        /// <summary>
        /// Public, so other code can reach the message list once the control is built.
        /// </summary>
        public RightPlayBackMsgListCtrl _rightPlayBackMsgListCtrl;
        public PlayBackWithMsg()
        {
            InitializeComponent();
            Init();
            
        }

        private void Init()
        {
            _playBackCtl = new PlayBackCtl();
            _rightPlayBackMsgListCtrl = new RightPlayBackMsgListCtrl();
            _rightPlayBackMsgListCtrl.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

            // The playback control goes in as Back and the right-aligned message list as Front,
            // and the AirControl becomes the border's only child.
            AirControl control = new AirControl
            {
                Back = _playBackCtl,
                Front = _rightPlayBackMsgListCtrl,
            };

            brContainer.Child = control;
        }
    }
}
