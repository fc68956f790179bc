using System.Windows;
using System.Windows.Controls.Primitives;

namespace IxmeFen.Styles.Controls
{
    /// <summary>
    /// 宫格工具条的弹出层：贴在目标（其所在的宫格）内的底边，宽度由宿主设定
    /// </summary>
    public class CusPopup : Popup
    {
        public CusPopup()
        {
            Placement = PlacementMode.Custom;
            CustomPopupPlacementCallback = (popupSize, targetSize, offset) => new[]
            {
                new CustomPopupPlacement(new Point(0, targetSize.Height - popupSize.Height), PopupPrimaryAxis.None)
            };
        }
    }
}
