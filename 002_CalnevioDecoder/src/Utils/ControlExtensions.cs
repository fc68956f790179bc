/*
 * Runs a delegate on a control's UI thread. UIThread queues it with BeginInvoke and returns at
 * once, while UIThreadInvoke blocks until it has run. Both call it directly when already on that
 * thread.
 */
using System;
using System.Windows.Forms;

namespace Calnevio.Decoder.Utils
{
    internal static class ControlExtensions
    {        
        internal static void UIThread(this Control control, Action code)
        {
            if (control.InvokeRequired)
            {
                control.BeginInvoke(code);
            }
            else
            {
                code.Invoke();
            }
        }
        internal static void UIThreadInvoke(this Control control, Action code)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(code);
            }
            else
            {
                code.Invoke();
            }
        }
    }
}
