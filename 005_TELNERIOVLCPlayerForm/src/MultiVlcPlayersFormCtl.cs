/*
 * Hosts a square TableLayoutPanel of player cells and gives a MultiBlocksGridTool the callbacks it
 * needs to create cells and to read and write each cell's grid position, row span and column span;
 * the tool decides the layout and this control applies it to the panel. Mouse events on each cell
 * become selection, context-menu and exchange requests through static MultiBlocksGridTool calls.
 * The handlers share _lastMouseIsClick: MouseDown clears it, Click or a double click sets it, and
 * MouseUp reads it to tell a click on one cell from a drag onto another.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using DrareTra.Utilities;

namespace TELNERIO.VLCPlayerForm
{
    public class MultiVlcPlayersFormCtl : UserControl
    {
        private TableLayoutPanel _table = new TableLayoutPanel();

        public MultiBlocksGridTool<VlcPlayerFormCtl> MultiBlocksTool { get; private set; }

        public MultiVlcPlayersFormCtl()
        {
            BackColor = VlcPlayerFormCtl.PanelBgColor;
            // GridSize is used for both the row count and the column count, so the grid is always
            // square.
            DynamicLayout(_table, MultiBlocksGridTool<VlcPlayerFormCtl>.GridSize, MultiBlocksGridTool<VlcPlayerFormCtl>.GridSize);
            this.Controls.Add(_table);

            Load += MultiVlcPlayersFormCtl_Load;
            //初始化BlockTools
            MultiBlocksTool = new MultiBlocksGridTool<VlcPlayerFormCtl>(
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
        /// Returns (column, row), the same order that SetPositionOfGridHandler takes.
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
            // Each cell starts hidden and fills its grid cell; because it is added without a
            // position, the panel puts it in its next free cell until SetPositionOfGridHandler
            // moves it.
            var item = new VlcPlayerFormCtl()
            {
                Id = id,
            };
            item.CornerRadius = 4;
            item.Dock = DockStyle.Fill;
            item.Visible = false;
            _table.Controls.Add(item);
            item.Click += Pb_Click;
            item.MouseDown += Pb_MouseDown;
            item.MouseUp += Pb_MouseUp;
            item.MouseDoubleClick += Pb_MouseDoubleClick;
            return item;
        }

        private void Pb_Click(object sender, EventArgs e)
        {
            var p = sender as VlcPlayerFormCtl;
            MultiBlocksGridTool.InvokeSelectedItemChanged(p.Id);
            System.Diagnostics.Debug.WriteLine("Pb_Click " + p.Id);
            _lastMouseIsClick = true;
            // Marks only the clicked cell as selected, so after a click at most one cell in the
            // tool's list is selected.
            foreach (var item in MultiBlocksTool.BlockItemList)
            {
                item.IsSelected = item == p;
            }
        }

        private void Pb_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var p = sender as VlcPlayerFormCtl;
            MultiBlocksGridTool.InvokeItemDoubleClicked(p, p.Id);
            System.Diagnostics.Debug.WriteLine("Pb_MouseDoubleClick " + p.Id);
            _lastMouseIsClick = true;
        }

        private bool _lastMouseIsClick = false;

        private void Pb_MouseUp(object sender, MouseEventArgs e)
        {
            var p = sender as VlcPlayerFormCtl;
            // WinForms raises Click before MouseUp when the button is released over the same cell,
            // so a true flag here means a plain click; Click has just selected p, so a right-click
            // on it turns into a context-menu request.
            if (_lastMouseIsClick)
            {
                if (e.Button == MouseButtons.Right && p.IsSelected)
                {
                    MultiBlocksGridTool.InvokeContextMenuRequest(p.Id);
                }
            }
            else
            {
                //2.把鼠标相对这个控件的坐标转换成相对屏幕(桌面)的坐标
                var screenPoint = p.PointToScreen(e.Location);
                //3.把鼠标相对桌面的坐标转换成相对于TableLayoutPanel的坐标
                var clientPoint = _table.PointToClient(screenPoint);
                // MouseUp is raised on the pressed cell, so e.Location is relative to that cell;
                // the two conversions above map it into panel coordinates so GetChildAtPoint finds
                // the cell under the pointer.
                var item = _table.GetChildAtPoint(clientPoint) as VlcPlayerFormCtl;
                // Releasing on the starting cell or on an empty spot does nothing; pressing on
                // cell 1 and releasing over cell 3 asks the tool to exchange 1 and 3.
                if (p == item || item == null) return;
                System.Diagnostics.Debug.WriteLine($"InvokeExchangeBlockRequest{p.Id}");
                MultiBlocksGridTool.InvokeExchangeBlockRequest(p.Id, item.Id);
            }
        }

        private void Pb_MouseDown(object sender, MouseEventArgs e)
        {
            _lastMouseIsClick = false;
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
                // Every row and column gets the same 100 percent style, and percent sizes are
                // shared in proportion, so with a GridSize of 4 each row and each column takes a
                // quarter of the panel.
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
        /// DoubleBuffered is protected on Control, so it is set through reflection with the
        /// NonPublic and Instance flags; buffering the panel reduces flicker while cells are moved
        /// and resized.
        /// </summary>
        void MultiVlcPlayersFormCtl_Load(object sender, System.EventArgs e)
        {
            //获取私有字段，并强制设置为双缓存
            _table.GetType().GetProperty("DoubleBuffered",
                BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_table, true, null);
            GetType().GetProperty("DoubleBuffered",
            BindingFlags.NonPublic | BindingFlags.Instance).SetValue(_table, true, null);
        }
    }
}
