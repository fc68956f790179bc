using System;
using System.Collections.Generic;
using System.Linq;

namespace DrareTra.Utilities
{
    /// <summary>
    /// 多视频宫格小工具：按宫格数把T宫格排在12×12的网格上，不在该宫格数中的宫格隐藏。
    /// 宫格按BlockItemList的顺序（即ID顺序）排布，所以一种宫格数显示的总是ID 0..N-1；交换两个宫格只交换它们的位置，
    /// 切换宫格数时按ID重新排布。
    /// </summary>
    public class MultiBlocksGridTool<T> where T : IBlockGridItem
    {
        /// <summary>
        /// 网格行列数
        /// </summary>
        public const int GridSize = 12;

        private readonly Func<int, T> _create;
        private readonly Action<T, int, int> _setPosition;
        private readonly Action<T, int> _setRowSpan;
        private readonly Action<T, int> _setColumnSpan;
        private readonly Func<T, Tuple<int, int>> _getPosition;
        private readonly Func<T, int> _getRowSpan;
        private readonly Func<T, int> _getColumnSpan;

        /// <summary>
        /// 所有宫格（按排布顺序）
        /// </summary>
        public List<T> BlockItemList { get; } = new List<T>();

        /// <summary>
        /// 当前宫格数
        /// </summary>
        public int Mode { get; private set; }

        /// <summary>
        /// 正在放大查看的宫格ID（-1为没有）
        /// </summary>
        public int ViewingItemId { get; private set; } = -1;

        /// <summary>
        /// 宫格数 → 排布动作
        /// </summary>
        public Dictionary<int, Action> BlocksModeActionsDict { get; }

        /// <param name="create">按ID创建宫格</param>
        /// <param name="setPosition">设置位置(宫格,列,行)</param>
        public MultiBlocksGridTool(Func<int, T> create, Action<T, int, int> setPosition, Action<T, int> setRowSpan, Action<T, int> setColumnSpan,
            Func<T, Tuple<int, int>> getPosition, Func<T, int> getRowSpan, Func<T, int> getColumnSpan)
            : this(create, setPosition, setRowSpan, setColumnSpan, getPosition, getRowSpan, getColumnSpan, true)
        {
        }

        /// <param name="followRequests">是否响应双击放大、交换宫格的请求</param>
        protected MultiBlocksGridTool(Func<int, T> create, Action<T, int, int> setPosition, Action<T, int> setRowSpan, Action<T, int> setColumnSpan,
            Func<T, Tuple<int, int>> getPosition, Func<T, int> getRowSpan, Func<T, int> getColumnSpan, bool followRequests)
        {
            _create = create;
            _setPosition = setPosition;
            _setRowSpan = setRowSpan;
            _setColumnSpan = setColumnSpan;
            _getPosition = getPosition;
            _getRowSpan = getRowSpan;
            _getColumnSpan = getColumnSpan;

            // 单元格：{列, 行, 列跨度, 行跨度}
            BlocksModeActionsDict = new Dictionary<int, Action>
            {
                { 1, () => Layout(Squared(1)) },
                { 4, () => Layout(Squared(2)) },
                // 上2下3
                { 5, () => Layout(new[] { new[] { 0, 0, 6, 6 }, new[] { 6, 0, 6, 6 }, new[] { 0, 6, 4, 6 }, new[] { 4, 6, 4, 6 }, new[] { 8, 6, 4, 6 } }) },
                { 6, () => Layout(OneBig(3)) },
                { 8, () => Layout(OneBig(4)) },
                { 9, () => Layout(Squared(3)) },
                { 16, () => Layout(Squared(4)) },
            };

            if (followRequests)
            {
                MultiBlocksGridTool.ItemDoubleClicked += (item, id) => SwitchViewing(id ?? item.Id);
                MultiBlocksGridTool.ExchangeBlockRequest += ExchangeBlocks;
            }
        }

        /// <summary>
        /// 初始化：建好最大宫格数的全部宫格（子进程按16宫格分配），再切到该宫格数
        /// </summary>
        public void InitWithMode(int mode)
        {
            CreateBlocks(BlocksModeActionsDict.Keys.Max());
            SwitchMode(mode);
        }

        /// <summary>
        /// 切换宫格数（退出放大查看）
        /// </summary>
        public void SwitchMode(int mode)
        {
            var layout = BlocksModeActionsDict[mode];
            Mode = mode;
            ViewingItemId = -1;
            layout();
        }

        /// <summary>
        /// 按ID取宫格
        /// </summary>
        /// <param name="onlyVisible">只取显示中的宫格</param>
        /// <param name="create">没有时创建</param>
        public T GetVlcPlayerCtl(int id, bool onlyVisible, bool create)
        {
            var index = BlockItemList.FindIndex(p => p.Id == id);
            if (index < 0 && create)
            {
                BlockItemList.Add(_create(id));
                index = BlockItemList.Count - 1;
            }
            if (index < 0 || (onlyVisible && !BlockItemList[index].Visible)) return default(T);
            return BlockItemList[index];
        }

        private void CreateBlocks(int count)
        {
            for (int i = BlockItemList.Count; i < count; i++)
                BlockItemList.Add(_create(i));
        }

        /// <summary>
        /// 前cells.Length个宫格依次排到各单元格并显示，其余隐藏
        /// </summary>
        private void Layout(int[][] cells)
        {
            CreateBlocks(cells.Length);
            for (int i = 0; i < BlockItemList.Count; i++)
            {
                if (i < cells.Length) Place(BlockItemList[i], cells[i]);
                BlockItemList[i].Visible = i < cells.Length;
            }
        }

        private void Place(T item, int[] cell)
        {
            _setPosition(item, cell[0], cell[1]);
            _setColumnSpan(item, cell[2]);
            _setRowSpan(item, cell[3]);
        }

        /// <summary>
        /// n×n等分
        /// </summary>
        private static int[][] Squared(int n)
        {
            var size = GridSize / n;
            return Enumerable.Range(0, n * n).Select(i => new[] { i % n * size, i / n * size, size, size }).ToArray();
        }

        /// <summary>
        /// 左上一个大格占(n-1)×(n-1)，右列与底行为小格：先右列自上而下，再底行自左而右
        /// </summary>
        private static int[][] OneBig(int n)
        {
            var size = GridSize / n;
            var last = (n - 1) * size;
            var cells = new List<int[]> { new[] { 0, 0, last, last } };
            for (int r = 0; r < n - 1; r++) cells.Add(new[] { last, r * size, size, size });
            for (int c = 0; c < n; c++) cells.Add(new[] { c * size, last, size, size });
            return cells.ToArray();
        }

        /// <summary>
        /// 双击：放大查看该宫格，再次双击恢复当前宫格数
        /// </summary>
        private void SwitchViewing(int id)
        {
            var index = BlockItemList.FindIndex(p => p.Id == id);
            if (index < 0) return;
            if (ViewingItemId != -1)
            {
                SwitchMode(Mode);
                return;
            }
            ViewingItemId = id;
            Place(BlockItemList[index], new[] { 0, 0, GridSize, GridSize });
            foreach (var item in BlockItemList)
                item.Visible = item.Id == id;
        }

        /// <summary>
        /// 交换两个宫格的位置和跨度（列表顺序不变：调用方按位置取宫格时位置即ID）
        /// </summary>
        private void ExchangeBlocks(int id1, int id2)
        {
            int i1 = BlockItemList.FindIndex(p => p.Id == id1), i2 = BlockItemList.FindIndex(p => p.Id == id2);
            if (i1 < 0 || i2 < 0 || i1 == i2) return;
            T b1 = BlockItemList[i1], b2 = BlockItemList[i2];
            var cell1 = CellOf(b1);
            Place(b1, CellOf(b2));
            Place(b2, cell1);
        }

        private int[] CellOf(T item)
        {
            var position = _getPosition(item);
            return new[] { position.Item1, position.Item2, _getColumnSpan(item), _getRowSpan(item) };
        }
    }

    /// <summary>
    /// 单视频宫格小工具：排布同MultiBlocksGridTool，不响应多视频宫格的双击放大与交换请求
    /// </summary>
    public class SingleBlocksGridTool<T> : MultiBlocksGridTool<T> where T : IBlockGridItem
    {
        public SingleBlocksGridTool(Func<int, T> create, Action<T, int, int> setPosition, Action<T, int> setRowSpan, Action<T, int> setColumnSpan,
            Func<T, Tuple<int, int>> getPosition, Func<T, int> getRowSpan, Func<T, int> getColumnSpan)
            : base(create, setPosition, setRowSpan, setColumnSpan, getPosition, getRowSpan, getColumnSpan, false)
        {
        }
    }
}
