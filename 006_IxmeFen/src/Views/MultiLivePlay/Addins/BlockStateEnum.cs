using IxmeFen.Live;

namespace IxmeFen.Views.MultiLivePlay.Addins
{
    /// <summary>
    /// 播放块的块状态
    /// </summary>
    public enum BlockStateEnum
    {
        /// <summary>
        /// 默认
        /// </summary>
        Initial,
        /// <summary>
        /// 加载中
        /// </summary>
        Loading, 
        /// <summary>
        /// 离线
        /// </summary>
        Offline,
        /// <summary>
        /// 播放中
        /// </summary>
        Playing, 
        /// <summary>
        /// 请求播放失败
        /// </summary>
        Error
    }

}
