using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drawing = System.Drawing;
using IxmeFen.SoundIsten;
using DrareTra.Helpers;
using CALVOTEC.Views;
using DrareTra.Event;
using IxmeFen.Event;

namespace IxmeFen.Views
{
    /// <summary>
    /// PlayBackCtl.xaml 的交互逻辑
    /// </summary>
    public partial class PlayBackCtl : UserControl
    {
        public PlayBackCtl()
        {
            // Only builds the XAML tree; soundBtn and PART_TimeLine come from the markup.
            this.InitializeComponent();
        }
    }
}
