/*
 * Small WPF helpers. Two CreateMenuItem overloads build a MenuItem with the given header, an
 * optional click handler and the application's CommonCMenuItemStyle resource. ConvertFrom0x16
 * turns a hex color string into an ARGB Color.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace IxmeFen.Function
{
    /// <summary>
    /// UI助手类
    /// </summary>
    public static class UIHelper
    {
        public static System.Windows.Controls.MenuItem CreateMenuItem(string name, RoutedEventHandler even = null)
        {
            System.Windows.Controls.MenuItem roadMenuItem = new System.Windows.Controls.MenuItem();
            roadMenuItem.Header = name;
            if (even != null)
            {
                roadMenuItem.Click += even;
            }
            //设置导航菜单的⻛格
            System.Windows.Style menuItemStyle = Application.Current.Resources["CommonCMenuItemStyle"] as System.Windows.Style;
            // If the resource is missing or is not a Style, the as-cast gives null and the item
            // keeps its default look.
            roadMenuItem.Style = menuItemStyle;

            return roadMenuItem;
        }

        /// <summary>
        /// A call that passes only a name, or a bare null as the second argument, matches both
        /// overloads and does not compile, so pass a typed handler or action.
        /// </summary>
        public static System.Windows.Controls.MenuItem CreateMenuItem(string name, Action action = null)
        {
            System.Windows.Controls.MenuItem roadMenuItem = new System.Windows.Controls.MenuItem();
            roadMenuItem.Header = name;
            if (action != null)
            {
                // Wraps the action so that the sender and event arguments are dropped.
                roadMenuItem.Click += (sender, e) =>
                {
                    action?.Invoke();
                };
            }
            //设置导航菜单的⻛格
            System.Windows.Style menuItemStyle = Application.Current.Resources["CommonCMenuItemStyle"] as System.Windows.Style;
            roadMenuItem.Style = menuItemStyle;

            return roadMenuItem;
        }

        /// <summary>
        /// Accepts an optional '#' and either letter case. Null or empty input returns Transparent.
        /// </summary>
        public static System.Windows.Media.Color ConvertFrom0x16(string value0x16)
        {
            Color result = Colors.Transparent;
            if (string.IsNullOrEmpty(value0x16))
            {
                return result;
            }
            value0x16 = value0x16.ToUpper();
            value0x16 = value0x16.Replace("#", "");
            // Longer input keeps its first 8 digits, and shorter input is left-padded with zeros
            // to 8. For example, FF0000 becomes 00FF0000, which gives alpha 0, so fully
            // transparent red. Fewer than 2 digits makes Substring throw, and non-hex characters
            // make Convert.ToByte throw.
            int length = value0x16.Length - 8;
            string value0x16ARGB = value0x16;
            if (length > 0)
            {
                value0x16ARGB = value0x16.Substring(0, 8);
            }
            else if (length < 0)
            {
                value0x16ARGB = value0x16.Insert(0, "000000".Substring(0, Math.Abs(length)));
            }
            byte aa = Convert.ToByte(value0x16ARGB.Substring(0, 2), 16);
            byte rr = Convert.ToByte(value0x16ARGB.Substring(2, 2), 16);
            byte gg = Convert.ToByte(value0x16ARGB.Substring(4, 2), 16);
            byte bb = Convert.ToByte(value0x16ARGB.Substring(6, 2), 16);

            result = Color.FromArgb(aa, rr, gg, bb);
            return result;
        }

    }
}
