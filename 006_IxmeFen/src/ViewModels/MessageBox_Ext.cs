/*
 * Static helpers that show the frmTips or frmOKorCanel window modally and return the result of
 * ShowDialog. The timed overload closes its tip window after a delay.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using IxmeFen.Views;

namespace IxmeFen.ViewModels
{
    public class MessageBox_Ext
    {
        public static bool? Show(String msg)
        {
            frmTips ft = new frmTips(msg);
            return ft.ShowDialog(); 
        }

        public static bool? ShowOKCancel(String msg)
        {
            frmOKorCanel ft = new frmOKorCanel(msg);
            return ft.ShowDialog();
        }

        public static bool? Show(String msg,int seconds)
        {
            bool? IsOK = false;
            // The dialog is built and shown on the UI thread through Dispatcher.Invoke, so any
            // thread can call this, and the call blocks until the window closes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                frmTips ft = new frmTips(msg); 
                Task.Run(async () => {
                    // A positive seconds value gives seconds × 1000 ms, for example 5 gives 5000;
                    // zero or a negative value gives 3000 ms. The Close call is marshalled back to
                    // the UI thread, which ends ShowDialog.
                    await Task.Delay(seconds > 0 ? seconds * 1000 : 3000);//默认3秒 
                    Application.Current.Dispatcher.Invoke(new Action(()=> { ft?.Close(); }));
                });
                ft.Topmost = true;
               IsOK=ft.ShowDialog();
            });

            return IsOK;
        }

        
    }
}
