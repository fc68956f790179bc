using System.Windows.Controls.Primitives;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// 两态按钮（如声音开/关）：按下与弹起由 IsChecked 表示
    /// </summary>
    public class PressedButtonEx : ToggleButton
    {
    }
}
