/*
 * Hosts a square TableLayoutPanel of player cells for a SingleBlocksGridTool, giving it the
 * callbacks to create cells and to read and write each cell's grid position and spans; the tool
 * chooses the layout and this control applies it to the panel. The cells raise no selection or
 * exchange requests. The only mouse handling is a right-button release on a cell, which goes out
 * as a context-menu request through the static MultiBlocksGridTool.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using DrareTra.Utilities;

namespace TELNERIO.VLCPlayerForm
{
    public class SingleVlcPlayersFormCtl : UserControl
    {
        private TableLayoutPanel _table = new TableLayoutPanel();

        public SingleBlocksGridTool<VlcPlayerFormCtl> SingleBlocksTool { get; private set; }

        public SingleVlcPlayersFormCtl()
        {
            BackColor = VlcPlayerFormCtl.PanelBgColor;
            // GridSize serves as both the row count and the column count, so the grid is square.
            DynamicLayout(_table, SingleBlocksGridTool<VlcPlayerFormCtl>.GridSize, SingleBlocksGridTool<VlcPlayerFormCtl>.GridSize);
            this.Controls.Add(_table);

            Load += SingleVlcPlayersFormCtl_Load;
            //初始化BlockTools
            SingleBlocksTool = new SingleBlocksGridTool<VlcPlayerFormCtl>(
                CreateTHandler,
                SetPositionOfGridHandler,
                SetRowSpanHandler,
                SetColumnSpanHandler,
                GetPositionOfGridHandler,
                GetRowSpanHandler,
                GetColumnSpanHandler);
        }

        private void SetPositionOfGridHandler(VlcPlayerFormCtl item, int column, int row)
        {
            _table.SetCellPosition(item, new TableLayoutPanelCellPosition(column, row));
        }

        private void SetRowSpanHandler(VlcPlayerFormCtl item, int rowSpan)
        {
            _table.SetRowSpan(item, rowSpan);
        }

        private void SetColumnSpanHandler(VlcPlayerFormCtl item, int columnSpan)
        {
            _table.SetColumnSpan(item, columnSpan);
        }

        /// <summary>
        /// Gives (column, row), matching the order that SetPositionOfGridHandler takes.
        /// </summary>
        private Tuple<int, int> GetPositionOfGridHandler(VlcPlayerFormCtl item)
        {
            var cellPosition = _table.GetCellPosition(item);
            return new Tuple<int, int>(cellPosition.Column, cellPosition.Row);
        }

        private int GetRowSpanHandler(VlcPlayerFormCtl item)
        {
            return _table.GetRowSpan(item);
        }

        private int GetColumnSpanHandler(VlcPlayerFormCtl item)
        {
            return _table.GetColumnSpan(item);
        }

        /// <summary>
        /// 外部需要new一个对象返回时的方法
        /// </summary>
        /// <param name="id">识别码</param>
        /// <returns></returns>
        private VlcPlayerFormCtl CreateTHandler(int id)
        {
            // Cells start hidden and docked to fill their grid cell; added without a position,
            // each one goes into the panel's next free cell until SetPositionOfGridHandler moves
            // it.
            var item = new VlcPlayerFormCtl()
            {
                Id = id,
            };
            item.CornerRadius = 4;
            item.Dock = DockStyle.Fill;
            item.Visible = false;
            item.MouseUp += Pb_MouseUp;
            _table.Controls.Add(item);
            return item;
        }

        private void Pb_MouseUp(object sender, MouseEventArgs e)
        {
            // A sender that is not a VlcPlayerFormCtl gives null here and p.Id would throw; only
            // cells made by CreateTHandler subscribe.
            var p = sender as VlcPlayerFormCtl;
            // Any right-button release raises the request; unlike the multi-cell control, there is
            // no check that the cell is selected.
            if (e.Button == MouseButtons.Right)
            {
                MultiBlocksGridTool.InvokeContextMenuRequest(p.Id);
            }
        }

        /// <summary>
        /// 布局调整
        /// </summary>
        /// <param name="layoutPanel"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        private void DynamicLayout(TableLayoutPanel layoutPanel, int row, int col)
        {
            layoutPanel.BorderStyle = BorderStyle.None;//表格界限
            //TableLayoutPanelCellBorderStyle 表格中的列边框线状类型
            layoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;//表格内容界限
            layoutPanel.Dock = DockStyle.Fill;//窗体填充
            //设置行
            layoutPanel.RowCount = row;
            //操作系统在该命名空间中还定义了表示列或行的大小的类：ColumnStyle 和 RowStyle。使用这两个类，可以指定列或行的大小是自动设置、绝对指定还是它们占据整个表格的绝对某个百分比。
            for (int i = 0; i < row; i++)
            {
                // Equal 100 percent styles are shared in proportion, so each row and each column
                // takes 1/GridSize of the panel.
                layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            }
            //设置列
            layoutPanel.ColumnCount = col;
            for (int i = 0; i < col; i++)
            {
                layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            }
        }

        /// <summary>
        /// DoubleBuffered is protected on Control, so reflection with the NonPublic and Instance
        /// flags is used to switch it on for the panel and cut flicker when cells move.
        /// </summary>
        void SingleVlcPlayersFormCtl_Load(object sender, System.EventArgs e)
        {
            //获取私有字段，并强制设置为双缓存
            _table.GetType().GetProperty("DoubleBuffered",
                BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_table, true, null);
            GetType().GetProperty("DoubleBuffered",
            BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_table, true, null);
        }
    }
}
