using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Utilities;
using TELNERIO.VLC;
using TELNERIO.VLCPlayerForm;
using TELNERIO.VLCPlayerForm.VlcPlayers;
using Xunit;

namespace IxmeFen.Tests.PlayerForm
{
    public class MultiVlcPlayersFormCtlTests
    {
        [Fact]
        public void NineCellGridAndSelectionAndExchangeOfCells()
        {
            var form = new Form { Width = 600, Height = 600 };
            var grid = new MultiVlcPlayersFormCtl { Dock = DockStyle.Fill };
            form.Controls.Add(grid);
            var tool = grid.MultiBlocksTool;
            int selected = -1;
            Tuple<int, int> exchanged = null;
            Action<int> onSelected = id => selected = id;
            Action<int, int> onExchange = (a, b) => exchanged = Tuple.Create(a, b);
            MultiBlocksGridTool.SelectedItemChanged += onSelected;
            MultiBlocksGridTool.ExchangeBlockRequest += onExchange;
            try
            {
                tool.InitWithMode(4);
                form.Show();
                tool.SwitchMode(9);
                Application.DoEvents();

                // Mode 9: ids 0..8 shown as a 3×3 of 4×4 cells, the others hidden.
                var shown = tool.BlockItemList.Where(c => c.Visible).ToList();
                Assert.Equal(Enumerable.Range(0, 9), shown.Select(c => c.Id));
                var table = (TableLayoutPanel)shown[0].Parent;
                Assert.Equal(Enumerable.Range(0, 9).Select(i => new TableLayoutPanelCellPosition(i % 3 * 4, i / 3 * 4)), shown.Select(table.GetCellPosition));
                Assert.All(shown, c => Assert.Equal(new[] { 4, 4 }, new[] { table.GetColumnSpan(c), table.GetRowSpan(c) }));

                Raise(shown[2], "OnClick", EventArgs.Empty);
                Assert.Equal(2, selected);
                Assert.Equal(2, MultiBlocksGridTool.SelectedId);
                Assert.True(shown[2].IsSelected);

                // Press on cell 1, release over cell 5: the two change places.
                Raise(shown[1], "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                var over = shown[1].PointToClient(shown[5].PointToScreen(new Point(10, 10)));
                Raise(shown[1], "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, over.X, over.Y, 0));
                Assert.Equal(Tuple.Create(1, 5), exchanged);
                Assert.Equal(new TableLayoutPanelCellPosition(8, 4), table.GetCellPosition(shown[1]));
                Assert.Equal(new TableLayoutPanelCellPosition(4, 0), table.GetCellPosition(shown[5]));

                // A mode still shows ids 0..N-1 after an exchange: the live grid stops and picks tiles by id.
                tool.SwitchMode(4);
                Assert.Equal(Enumerable.Range(0, 4), tool.BlockItemList.Where(c => c.Visible).Select(c => c.Id));
            }
            finally
            {
                MultiBlocksGridTool.SelectedItemChanged -= onSelected;
                MultiBlocksGridTool.ExchangeBlockRequest -= onExchange;
                form.Close();
            }
        }

        [Fact]
        public void ReplayDisposesTheOldPictureBoxAndErrorsAreRetriedUpToTheLimit()
        {
            var form = new Form();
            var cell = new VlcPlayerFormCtl();
            form.Controls.Add(cell);
            var raised = new List<PlayerStateTypeEnum>();
            cell.PlayerStateChanged += raised.Add;
            try
            {
                form.Show();
                var firstPb = cell.Pb;
                cell.PlayUrl("rtsp://127.0.0.1:1/none");
                cell.PlayUrl("rtsp://127.0.0.1:1/none");
                Assert.True(firstPb.IsDisposed);

                // The player reports playing, then an error (the wrapper holds back an error while opening):
                // each of the first MAX_RETRY_COUNT errors replays on a new player, the next is raised.
                for (int i = 0; i <= VlcPlayerFormCtl.MAX_RETRY_COUNT; i++)
                {
                    var player = cell.VlcPlayer;
                    Report(player, PlayerStateTypeEnum.playing);
                    Report(player, PlayerStateTypeEnum.Error);
                    Assert.Equal(i < VlcPlayerFormCtl.MAX_RETRY_COUNT, cell.VlcPlayer != player);
                }
                Assert.Equal(PlayerStateTypeEnum.Error, raised.Last());
            }
            finally
            {
                form.Close();
            }
        }

        private static void Report(IVlcPlayer player, PlayerStateTypeEnum state)
        {
            var stateChanged = typeof(VLCPlayerV1).GetField("PlayerStateChanged", BindingFlags.NonPublic | BindingFlags.Instance);
            ((Action<PlayerStateTypeEnum>)stateChanged.GetValue(((SampleVlcPlayerV1)player).VLCPlayer))(state);
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }
    }
}
