/*
 * Asks the server whether a newer client version exists and acts on the answer. CheckUpdateStatus
 * registers a listener for the reply event and posts the configured version code. It then blocks
 * its caller, polling the static pArgList until CallBackJudgeOnline fills it. JudgeOnline reads
 * the reply and the caller's entry kind from that array, then either exits the app, opens the
 * update dialog, reports that no update is needed, or logs an error. StartApp launches an
 * executable elevated and shuts the current application down.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.Net;
using IxmeFen.ViewModels;
using IxmeFen.Views;

namespace IxmeFen.Net
{
    public class NetAutoUpdate
    {
        /// <summary>
        /// This is the hand-off between the reply callback and the waiting CheckUpdateStatus. Null
        /// means no reply yet, so each check resets it first.
        /// </summary>
        private static object[] pArgList;

        /// <summary>
        /// 检查应用程序版本更新
        /// </summary>
        public static void CheckUpdateStatus(object obj)
        {
            pArgList = null;
            // Entry kind is 1 by default, 2 when called with a CheckUpdateVersionCtl, and 3 when
            // obj's text is "btnCheckUpdateStatus". It decides which messages appear and whether a
            // failure ends the program.
            int enterControl = 1;

            if (obj != null && obj is CheckUpdateVersionCtl)
            {
                enterControl = 2;
            }
            else if (obj != null && obj.ToString() == "btnCheckUpdateStatus")
            {
                enterControl = 3;
            }

            // The listener is added before the post so the reply event can set pArgList.
            EventMgr.AddListener(S_JudgeOnline._ID, CallBackJudgeOnline);

            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("code", System.Configuration.ConfigurationManager.AppSettings["windowAppVersionID"].ToString());
            keyValues.Add("channel", "1");
            keyValues.Add("type", "3");

            // enterControl travels with the request so JudgeOnline can read it back as the second
            // element of pArgList.
            HttpMgr.SendPost(S_JudgeOnline._ID, S_JudgeOnline._URL, keyValues, new object[] { enterControl });

            // The calling thread waits in 100 ms steps and continues only after
            // CallBackJudgeOnline has run and set pArgList.
            while (pArgList == null)
            {
                Thread.Sleep(100);
            }

            JudgeOnline();

        }

        private static void CallBackJudgeOnline(object pArg)
        {
            // A null or blank reply still yields a non-null array of two nulls, so the wait ends.
            // JudgeOnline then substitutes the -1 placeholder reply and gets entry kind 0.
            if (pArg == null || string.IsNullOrWhiteSpace(pArg.ToString()))
            {
                pArgList = new object[2];
                return;
            }
            pArgList = pArg as object[];
        }


        private static void JudgeOnline()
        {
            try
            {
                // An empty reply is taken as a failed check, which the default branch logs.
                S_JudgeOnline reply = pArgList[0] as S_JudgeOnline ?? new S_JudgeOnline() { code = -1, msg = "空回应" };
                Function.TalleViaLogHelper.AddTalleViaLog(reply, "50000", S_JudgeOnline._URL, "", "", null);
                // Convert.ToInt32(null) returns 0, so a missing second element acts as an entry
                // kind matching no branch below.
                int enterControl = Convert.ToInt32(pArgList[1]);
                // Only the startup check (kind 1) treats a failed connection as fatal. It shows a
                // message, logs the reply, then shuts down on the UI thread and kills the process.
                if (reply.code == -1 && enterControl == 1)//网络连接失败
                {
                    MessageBox_Ext.Show("网络连接失败，请检查网络后重试！");
                    LogHelper.WriteLog($"网络连接失败，请检查网络后重试！\r\n{JsonHelper.JsonSerializerByObj(reply)}", LogType.FileAndStackTrace);

                    Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        Application.Current.Shutdown();
                        Process.GetCurrentProcess().Kill();
                        Environment.Exit(0);
                    }));
                    return;
                }

                // Codes 0 and 1 both lead to the update dialog, 2 and 3 mean the version is
                // current, and any other code is handled as an error.
                switch (reply.code)
                {
                    case 0:
                    case 1://发现新版本
                        vm_UpdateDeviceInfo _UpdateDeviceInfo = new vm_UpdateDeviceInfo();
                        _UpdateDeviceInfo.CurrentVersion = System.Configuration.ConfigurationManager.AppSettings["windowAppVersion"].ToString();
                        _UpdateDeviceInfo.UpdateVersion = reply.version;
                        _UpdateDeviceInfo.ForceFlag = reply.forceFlage;
                        _UpdateDeviceInfo.UpdateReMark = reply.remarks;
                        _UpdateDeviceInfo.UpdateUrl = reply.url;
                        _UpdateDeviceInfo.UrlMd5 = reply.md5;
                        // The dialog is built and shown modally through Dispatcher.Invoke, so this
                        // worker call waits until the user closes it.
                        Application.Current.Dispatcher.Invoke(new Action(delegate
                        {
                            frmUpdateDeviceInfo frm = new frmUpdateDeviceInfo();

                            // A forced update found during the startup check relabels the cancel
                            // button as exiting the program; every other case keeps a plain
                            // cancel.
                            if (_UpdateDeviceInfo.ForceFlag == "1" && enterControl == 1)
                            {
                                frm.uc_AppUpdateCtl.btnCanel.Content = "退出程序";
                            }
                            else
                            {
                                frm.uc_AppUpdateCtl.btnCanel.Content = "取消";
                            }

                            frm.uc_AppUpdateCtl.DataContext = _UpdateDeviceInfo;
                            frm.ShowDialog();
                        }));
                        break;
                    case 2:
                    case 3://最新版本无需更新
                        // Only the explicit button check (kind 3) tells the user the version is
                        // current; other checks stay silent.
                        if (enterControl == 3)
                        {
                            MessageBox_Ext.Show("已是最新线上版本，无需更新！");
                        }
                        break;
                    default:
                        // A message containing "404" is shown to the user as a remote server
                        // error; other failures are only logged.
                        if (reply.msg != null && reply.msg.Contains("404"))
                        {
                            MessageBox_Ext.Show("远程服务器发生错误，请稍后再试！");
                        }
                        else
                        {
                            LogHelper.WriteLog($"检查客户端版本更新发生错误！\r\n{JsonHelper.JsonSerializerByObj(reply)}", LogType.FileAndStackTrace);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception while handling the reply is logged and then ends the application,
                // whatever the entry kind.
                LogHelper.WriteLog($"检查客户端版本更新发生错误！\r\n{ex}", LogType.FileAndStackTrace);
                Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    Application.Current.Shutdown();
                    Process.GetCurrentProcess().Kill();
                    Environment.Exit(0);
                }));
            }
        }
        /// <summary>
        /// 以管理员身份启动程序（默认本程序，更新时为安装包）并退出
        /// </summary>
        public static void StartApp(string pFileName = null)
        {
            // The "runas" verb requests an elevated start. With no argument this relaunches
            // IxmeFen.exe from the application's base directory.
            Process.Start(new ProcessStartInfo()
            {
                FileName = pFileName ?? AppDomain.CurrentDomain.BaseDirectory + "IxmeFen.exe",
                Verb = "runas"
            });
            // The current application is shut down on the UI thread only after Process.Start has
            // returned.
            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                Application.Current.Shutdown();
            }));
        }
    }
}
