/*
 * Shows a help page in an embedded browser control. If building the UI or setting the address
 * throws, the error and its stack trace are logged and the same page opens in the default browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Helpers;

namespace IxmeFen.Views
{
    /// <summary>
    /// Interaction logic for ProblemFeedbackCtl.xaml
    /// </summary>
    public partial class ProblemFeedbackCtl : UserControl
    {

        public ProblemFeedbackCtl()
        {
            try
            {
                InitializeComponent();
                webProblem.Address = "https://help.example/doc/pcDoc/PCHelp.html";
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("打开常见问题页面发生异常：" + ex.Message.ToString() + "\r\n" + ex.StackTrace.ToString(), LogType.Error);
                System.Diagnostics.Process.Start("https://help.example/doc/pcDoc/PCHelp.html");
            }
        }

        private void webProblem_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {

        }

        private void ProblemFeedbackCtl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The browser control is disposed whenever this control unloads.
            webProblem.Dispose();
        }
    }
}
