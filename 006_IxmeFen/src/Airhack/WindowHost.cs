/*
 * Hosts an empty native "static" child window inside WPF layout. BuildWindowCore creates it under
 * the parent handle that HwndHost supplies, and DestroyWindowCore destroys that same handle when
 * the host is torn down.
 */
using System;
using System.Windows.Interop;
using System.Windows;
using System.Runtime.InteropServices;

namespace Airhack
{
    public class WindowHost : HwndHost
    {
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr CreateWindowEx(IntPtr exStyle, string lpClassName, string lpWindowName,
       int dwStyle, int x, int y, int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool DestroyWindow(IntPtr hwnd);
        const int WS_CHILD = 0x40000000;
        protected override HandleRef BuildWindowCore(HandleRef hwndParent)
        {
            // The 200x200 size is only initial, because HwndHost repositions and resizes the child
            // to its layout slot.
            IntPtr hwndHost = CreateWindowEx(IntPtr.Zero, "static", "", WS_CHILD, 0, 0, 200, 200, hwndParent.Handle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            return new HandleRef(this, hwndHost);
        }
        protected override void DestroyWindowCore(HandleRef hwnd)
        {
            DestroyWindow(hwnd.Handle);
        }
    }
}
