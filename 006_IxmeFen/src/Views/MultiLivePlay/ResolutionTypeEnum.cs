using IxmeFen.Live;

namespace IxmeFen.Views.MultiLivePlay
{
    /// <summary>
    /// 分辨率类型
    /// </summary>
    public enum ResolutionTypeEnum
    {
        /// <summary>
        /// 标清
        /// </summary>
        HD = 0,
        /// <summary>
        /// 高清
        /// </summary>
        BD = 1,
    }
}
