namespace Airhack
{
    /// <summary>
    /// AirControlPlayer 的前景窗口（见 IxmeFen.Views.Airhack.Alpha）
    /// </summary>
    public class AlphaPlayer : IxmeFen.Views.Airhack.Alpha
    {
        /// <summary>
        /// 背景：宿主 AirControlPlayer（其 Content 为 contentGrid，Back 是其中第一个子元素）
        /// </summary>
        public readonly AirControlPlayer bckgnd;

        public AlphaPlayer(AirControlPlayer airControl) : base(airControl)
        {
            bckgnd = airControl;
        }
    }
}
