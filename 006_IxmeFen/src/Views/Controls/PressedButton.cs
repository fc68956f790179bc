using System.Windows.Controls;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// 按下即触发的按钮（如宫格工具条上的全屏）；两态的见 PressedButtonEx
    /// </summary>
    public class PressedButton : Button
    {
    }
}
