using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows.Input;
using DrareTra.DownLoad;
using DrareTra.Helpers;
using IxmeFen.Net;

namespace IxmeFen.ViewModels
{
    /// <summary>
    /// 客户端更新：版本信息（NetAutoUpdate 填写）与“立即更新”：下载 UpdateUrl，按 UrlMd5 校验后启动安装包
    /// </summary>
    public class vm_UpdateDeviceInfo : ViewModelBase
    {
        private string _currentVersion;
        public string CurrentVersion
        {
            get { return _currentVersion; }
            set { _currentVersion = value; OnPropertyChanged(() => this.CurrentVersion); }
        }

        private string _updateVersion;
        public string UpdateVersion
        {
            get { return _updateVersion; }
            set { _updateVersion = value; OnPropertyChanged(() => this.UpdateVersion); }
        }

        /// <summary>
        /// "1"：强制更新
        /// </summary>
        public string ForceFlag { get; set; }

        private string _updateReMark;
        public string UpdateReMark
        {
            get { return _updateReMark; }
            set { _updateReMark = value; OnPropertyChanged(() => this.UpdateReMark); }
        }

        public string UpdateUrl { get; set; }

        public string UrlMd5 { get; set; }

        private string _downLoadTips;
        /// <summary>
        /// 下载进度与结果
        /// </summary>
        public string DownLoadTips
        {
            get { return _downLoadTips; }
            set { _downLoadTips = value; OnPropertyChanged(() => this.DownLoadTips); }
        }

        private bool m_IsDownLoading = false;

        private int m_DownLoadHandle;

        public ICommand UpdateCommand => new CommandBase(UpdateExcute, o => !m_IsDownLoading);

        private void UpdateExcute(object obj)
        {
            try
            {
                string fileName = Path.GetFileName(new Uri(UpdateUrl).LocalPath);
                string savePath = Path.Combine(Path.GetTempPath(), "IxmeFen", string.IsNullOrEmpty(fileName) ? "IxmeFenSetup.exe" : fileName);
                Directory.CreateDirectory(Path.GetDirectoryName(savePath));
                m_DownLoadHandle = DownLoadMgr.CreateAndStartDownLoad(UpdateUrl, savePath, savePath, DownLoadProgress, DownLoadCompleted);
                if (m_DownLoadHandle > 0)
                {
                    m_IsDownLoading = true;
                    DownLoadTips = "正在下载 0%";
                    return;
                }
                DownLoadTips = "下载失败，请稍后重试！";
            }
            catch (Exception ex)
            {
                DownLoadTips = "下载失败，请稍后重试！";
                LogHelper.WriteLog("下载新版本失败：" + ex, LogType.Error);
            }
        }

        /// <summary>
        /// 关闭对话框时停止下载：下载以取消结束，不再启动安装包
        /// </summary>
        public void CancelDownLoad()
        {
            DownLoadMgr.CancelDownLoad(m_DownLoadHandle);
        }

        private void DownLoadProgress(object sender, DownloadProgressChangedEventArgs pEvent)
        {
            DownLoadTips = "正在下载 " + pEvent.ProgressPercentage + "%";
        }

        private void DownLoadCompleted(object sender, AsyncCompletedEventArgs pEvent)
        {
            m_IsDownLoading = false;
            string savePath = (string)sender;
            try
            {
                if (pEvent.Cancelled || pEvent.Error != null)
                {
                    DownLoadTips = "下载失败，请稍后重试！";
                    LogHelper.WriteLog("下载新版本失败：" + pEvent.Error, LogType.Error);
                    return;
                }
                if (!string.Equals(FileHelper.GetMD5HashFromFile(savePath), UrlMd5, StringComparison.OrdinalIgnoreCase))
                {
                    DownLoadTips = "安装包校验失败，请稍后重试！";
                    File.Delete(savePath);
                    return;
                }
                // 启动安装包并退出；登录窗口的构造还在等这个对话框，所以和强制退出一样结束进程
                NetAutoUpdate.StartApp(savePath);
                Process.GetCurrentProcess().Kill();
            }
            catch (Exception ex)
            {
                DownLoadTips = "安装新版本失败！";
                LogHelper.WriteLog("安装新版本失败：" + ex, LogType.Error);
            }
        }
    }
}
