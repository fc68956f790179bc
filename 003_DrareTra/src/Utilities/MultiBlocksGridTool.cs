using System;

namespace DrareTra.Utilities
{
    /// <summary>
    /// 单视频多屏小工具
    /// </summary>
    public class MultiBlocksGridTool
    {
        /// <summary>
        /// 选中的宫格ID(-1为未选中)
        /// </summary>
        public static int SelectedId { get; set; } = -1;

        /// <summary>
        /// 选中宫格改变
        /// </summary>
        public static event Action<int> SelectedItemChanged;
        public static void InvokeSelectedItemChanged(int id)
        {
            SelectedId = id;
            SelectedItemChanged?.Invoke(id);
        }

        /// <summary>
        /// 交换两个宫格
        /// </summary>
        public static event Action<int, int> ExchangeBlockRequest;
        public static void InvokeExchangeBlockRequest(int id1, int id2)
        {
            ExchangeBlockRequest?.Invoke(id1, id2);
        }

        /// <summary>
        /// 全屏事件
        /// </summary>
        public static event Action<int?> FullScreenRequest;
        /// <summary>
        /// Events are static, so every subscriber in the process receives every request, whatever
        /// grid raised it.
        /// </summary>
        public static void InvokeFullScreenRequest(int? id)
        {
            // The null-conditional invoke makes raising with no subscribers a no-op; a null id is
            // passed through to handlers unchanged.
            FullScreenRequest?.Invoke(id);
        }

        /// <summary>
        /// 双击播放器
        /// </summary>
        public static event Action<IBlockGridItem, int?> ItemDoubleClicked;
        public static void InvokeItemDoubleClicked(IBlockGridItem blockItem, int? id)
        {
            ItemDoubleClicked?.Invoke(blockItem, id);
        }

        /// <summary>
        /// 右键菜单
        /// </summary>
        public static event Action<int> ContextMenuRequest;
        public static void InvokeContextMenuRequest(int id)
        {
            ContextMenuRequest?.Invoke(id);
        }

        /// <summary>
        /// 改变显示项目
        /// </summary>
        public static event Action<int[]> ViewingItemsChanged;
        /// <summary>
        /// With params, calling with no arguments passes an empty array, while an explicit null
        /// passes null to handlers.
        /// </summary>
        public static void InvokeViewingItemsChanged(params int[] ids)
        {
            ViewingItemsChanged?.Invoke(ids);
        }
    }
}
