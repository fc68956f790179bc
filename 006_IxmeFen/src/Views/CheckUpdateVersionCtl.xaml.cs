/*
 * Shows the application version from the windowAppVersion app setting, and on a button click
 * starts a manual update check through NetAutoUpdate.
 */
using System.Configuration;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using DrareTra.Helpers;
using DrareTra.Net;
using IxmeFen.Net;
using DrareTra.UserInfors;
using IxmeFen.SaveData;

namespace IxmeFen.Views
{
    /// <summary>

    /// 版本检查

    /// </summary>
    public partial class CheckUpdateVersionCtl : UserControl
    {
        public CheckUpdateVersionCtl()
        {
            InitializeComponent();

            // If the windowAppVersion key is absent, ToString on null throws, and the empty catch
            // keeps the label's XAML content so the control still constructs.
            try
            {
                lblCurrentVersion.Content = ConfigurationManager.AppSettings["windowAppVersion"].ToString();
            }
            catch { }
        }

        /// <summary>
        /// 手动检查更新：NetAutoUpdate 认 "btnCheckUpdateStatus" 为手动模式，已是最新版本时也提示
        /// </summary>
        private void btnCheckUpdateStatus_Click(object sender, RoutedEventArgs e)
        {
            NetAutoUpdate.CheckUpdateStatus("btnCheckUpdateStatus");
        }

    }
}
