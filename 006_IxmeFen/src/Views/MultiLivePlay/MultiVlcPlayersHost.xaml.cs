/*
 * Hosts the video grid and passes on the MultiBlocksGridTool of its MultiVlcPlayersFormCtl child
 * as its own.
 */
using System.Windows;
using System.Windows.Controls;
using TELNERIO.VLCPlayerForm;
using DrareTra.Utilities;
using DrareTra.Enums;
using System.Windows.Threading;

namespace IxmeFen.Views.MultiLivePlay
{
    /// <summary>
    /// //winForm方式创建视频窗口
    /// </summary>
    public partial class MultiVlcPlayersHost : UserControl
    {
        public MultiBlocksGridTool<VlcPlayerFormCtl> MultiBlocksTool { get { return this.MultiVlcPlayersFormCtl.MultiBlocksTool; } }
        public MultiVlcPlayersHost()
        {
            InitializeComponent();

            // This switch is static, so after this runs, pressing a block highlights nothing in
            // any MultiVlcPlayersLayer.
            VlcPlayerLayerItem.IsEnableSelected = false;
        }
    }
}
