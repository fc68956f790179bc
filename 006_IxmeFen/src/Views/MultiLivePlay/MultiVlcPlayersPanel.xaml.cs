/*
 * Holds the video blocks in a GridSize by GridSize grid of equal cells, built by
 * MultiVlcPlayersLayer.CreateDynamicLayout. A MultiBlocksGridTool manages the blocks, and its
 * delegates create each VlcPlayerPanelItem and read or write its Grid row, column and spans.
 * Unlike the layer, the panel wires no mouse handlers. MultiVlcPlayersLayer finds it through the
 * enclosing AlphaPlayer and uses MultiBlocksTool.GetVlcPlayerCtl to move and scale the control
 * whose id matches a layer block.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TELNERIO.VLCPlayerForm;
using DrareTra.Utilities;
using DrareTra.Enums;
using System.Windows.Threading;

namespace IxmeFen.Views.MultiLivePlay
{
    public partial class MultiVlcPlayersPanel : UserControl
    {
        public MultiBlocksGridTool<VlcPlayerPanelItem> MultiBlocksTool { get; private set; }
        public MultiVlcPlayersPanel()
        {
            InitializeComponent();

            MultiVlcPlayersLayer.CreateDynamicLayout(this.grLayout, MultiBlocksGridTool<VlcPlayerPanelItem>.GridSize, MultiBlocksGridTool<VlcPlayerPanelItem>.GridSize);
            this.MultiBlocksTool = new MultiBlocksGridTool<VlcPlayerPanelItem>(
                CreateTHandler,
                SetPositionOfGridHandler,
                SetRowSpanHandler,
                SetColumnSpanHandler,
                GetPositionOfGridHandler,
                GetRowSpanHandler,
                GetColumnSpanHandler);

            this.Loaded += MultiVlcPlayersPanel_Loaded;
            this.Unloaded += MultiVlcPlayersPanel_Unloaded;
        }

        private void MultiVlcPlayersPanel_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void MultiVlcPlayersPanel_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Redraws every block unless the new state is Minimized. obj must be a boxed WindowState,
        /// and the loop runs on this control's dispatcher.
        /// </summary>
        private void HandleWinStateChanged(object obj)
        {
            if ((WindowState)obj != WindowState.Minimized)
            {
                this.Dispatcher.Invoke(() =>
                {
                    foreach (var playerItem in this.MultiBlocksTool.BlockItemList)
                    {
                        playerItem.UpdateRender();
                    }
                });
            }
            System.Windows.Threading.Dispatcher.Yield(DispatcherPriority.Normal);
        }

        private void SetPositionOfGridHandler(VlcPlayerPanelItem item, int column, int row)
        {
            Grid.SetRow(item, row);
            Grid.SetColumn(item, column);
        }
        private void SetRowSpanHandler(VlcPlayerPanelItem item, int rowSpan)
        {
            Grid.SetRowSpan(item, rowSpan);
        }
        private void SetColumnSpanHandler(VlcPlayerPanelItem item, int columnSpan)
        {
            Grid.SetColumnSpan(item, columnSpan);
        }
        /// <summary>
        /// Item1 is the column and Item2 is the row, matching the order in which
        /// SetPositionOfGridHandler receives them.
        /// </summary>
        private Tuple<int, int> GetPositionOfGridHandler(VlcPlayerPanelItem item)
        {
            int column = Grid.GetColumn(item);
            int row = Grid.GetRow(item);
            return new Tuple<int, int>(column, row);
        }
        private int GetRowSpanHandler(VlcPlayerPanelItem item)
        {
            return Grid.GetRowSpan(item);
        }
        private int GetColumnSpanHandler(VlcPlayerPanelItem item)
        {
            return Grid.GetColumnSpan(item);
        }
        /// <summary>
        /// New blocks start hidden but are added to grLayout at once.
        /// </summary>
        private VlcPlayerPanelItem CreateTHandler(int id)
        {
            VlcPlayerPanelItem item = new VlcPlayerPanelItem { Id = id };
            item.Visible = false;
            this.grLayout.Children.Add(item);
            return item;
        }
    }
}
