namespace IxmeFen.Views.MultiLivePlay.Addins
{
    /// <summary>
    /// 宫格加载项的基类：每个加载项属于一个播放块
    /// </summary>
    public abstract class AddinAbstract
    {
        /// <summary>
        /// 所属的播放块
        /// </summary>
        public VlcPlayerBlockItemVM PBlock { get; private set; }

        protected AddinAbstract(VlcPlayerBlockItemVM block)
        {
            PBlock = block;
        }
    }
}
