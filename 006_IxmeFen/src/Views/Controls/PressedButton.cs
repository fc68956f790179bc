using System.Windows.Controls;

namespace CALVOTEC.Views.Controls
{
    /// <summary>
    /// 宫格工具条上的按钮（如全屏）；两态的见 PressedButtonEx
    /// </summary>
    public class PressedButton : Button
    {
    }
}
