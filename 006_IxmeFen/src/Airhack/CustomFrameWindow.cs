/*
 * Makes a WPF window fill its whole frame with its own content, with the DWM frame extended
 * underneath and its own hit testing. OnSourceInitialized runs once the native handle exists. It
 * extends the frame, hooks WndProc and forces a frame recalculation. WndProc then removes the
 * standard non-client area and maps each cursor position to an edge, corner, caption or client
 * code.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Automation.Peers;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows;

namespace Airhack
{
    public class CustomFrameWindow : Window
    {
        /// <summary>
        /// WndProc returns these codes directly for WM_NCHITTEST, so each value must stay equal to
        /// its Win32 HT constant.
        /// </summary>
        public enum HT { CLIENT = 0x1, CAPTION = 0x2, LEFT = 0xA, RIGHT = 0xB, TOP = 0xC, TOPLEFT = 0xD, TOPRIGHT = 0xE, BOTTOM = 0xF, BOTTOMLEFT = 0x10, BOTTOMRIGHT = 0x11 };
        private const int resizeFrameWidth = 11;
        private const int captionHeight = 33;

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
           int x, int y, int cx, int cy, int flags);
        [DllImport("dwmapi.dll")]
        public static extern bool DwmDefWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, out IntPtr result);
        [DllImport("dwmapi.DLL", PreserveSig = false)]
        public static extern void DwmExtendFrameIntoClientArea(IntPtr hwnd, ref Margins pMarInset);


        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            HwndSource hw = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            // A transparent background lets the extended DWM frame show wherever WPF content draws
            // nothing.
            hw.CompositionTarget.BackgroundColor = Colors.Transparent;

            Margins m = new Margins();
            m.left = m.right = m.bottom = resizeFrameWidth;
            m.top = captionHeight;

            DwmExtendFrameIntoClientArea(hw.Handle, ref m);
            hw.AddHook(new HwndSourceHook(WndProc));
            // Flags 2|1|32 are SWP_NOMOVE, SWP_NOSIZE and SWP_FRAMECHANGED, so the window stays
            // put but Windows resends WM_NCCALCSIZE and the frame removal applies at once.
            SetWindowPos(hw.Handle, IntPtr.Zero, 0, 0, 0, 0, 2 | 1 | 32);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                // WM_NCCALCSIZE with a nonzero wParam is marked handled and returns zero, so the
                // client area covers the whole window and no standard border or caption is drawn.
                case 0x83:
                    if (wParam != IntPtr.Zero)
                        handled = true;
                    break;
                case 0x84:
                    handled = true;
                    IntPtr result;
                    // DWM gets the first chance, so its caption buttons on the extended frame
                    // respond, and its result wins when it claims the point.
                    if (DwmDefWindowProc(hwnd, msg, wParam, lParam, out result))
                        return result;
                    // lParam packs screen x in the low word and y in the high word. The short cast
                    // keeps negative x, so 0xFFF6 gives -10 on a monitor left of the primary. Only
                    // the low 32 bits are read: a 64-bit lParam with a negative y is above int's range.
                    Point p = this.PointFromScreen(new Point((short)(unchecked((int)lParam.ToInt64()) & 0xFFFF), unchecked((int)lParam.ToInt64()) >> 16));
                    // Example on an 800x600 window: (5,5) gives TOPLEFT, (795,300) gives RIGHT
                    // since 795 >= 789, (400,20) gives CAPTION for dragging, and (400,100) gives
                    // CLIENT so WPF handles the mouse.
                    bool top = p.Y <= resizeFrameWidth;
                    bool bottom = p.Y >= this.ActualHeight - resizeFrameWidth;
                    bool left = p.X <= resizeFrameWidth;
                    bool right = p.X >= this.ActualWidth - resizeFrameWidth;
                    HT hit = HT.CLIENT;
                    if (top)
                    {
                        if (left) hit = HT.TOPLEFT;
                        else if (right) hit = HT.TOPRIGHT;
                        else hit = HT.TOP;
                    }
                    else if (bottom)
                    {
                        if (left) hit = HT.BOTTOMLEFT;
                        else if (right) hit = HT.BOTTOMRIGHT;
                        else hit = HT.BOTTOM;
                    }
                    else if (left) hit = HT.LEFT;
                    else if (right) hit = HT.RIGHT;
                    else if (p.Y <= captionHeight) hit = HT.CAPTION;
                    return new IntPtr((int)hit);
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// The field order matches the native MARGINS layout of left, right, top, bottom and must
        /// not be reordered.
        /// </summary>
        public struct Margins
        {
            public int left;
            public int right;
            public int top;
            public int bottom;
        }
    }
}
