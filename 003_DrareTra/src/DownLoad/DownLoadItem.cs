using System;
using System.ComponentModel;
using System.Net;

namespace DrareTra.DownLoad
{
    /// <summary>
    /// 下载条目：one download of DownLoadMgr, through a WebClient.
    /// </summary>
    public class DownLoadItem
    {
        public WebClient m_WebClient;

        private readonly int m_Handle;
        private readonly string m_URL;
        private readonly string m_SavePath;
        private readonly object m_UserToken;

        public DownLoadItem(int pHandle, string pURL, string pSavePath, object pUserToken, DownLoadProgress pProgressCB, DownLoadCompleted pCompletedCB)
        {
            m_Handle = pHandle;
            m_URL = pURL;
            m_SavePath = pSavePath;
            m_UserToken = pUserToken;
            m_WebClient = new WebClient();
            // The callbacks get the caller's token as sender, so the caller finds its own row.
            m_WebClient.DownloadProgressChanged += (s, e) => pProgressCB?.Invoke(m_UserToken, e);
            m_WebClient.DownloadFileCompleted += (s, e) =>
            {
                // A finished or cancelled download frees its slot.
                DownLoadMgr._DeleteDownLoad(m_Handle);
                pCompletedCB?.Invoke(m_UserToken, e);
            };
        }

        public void StartDownLoad()
        {
            m_WebClient.DownloadFileAsync(new Uri(m_URL), m_SavePath);
        }

        public void Cancel()
        {
            m_WebClient?.CancelAsync();
        }
    }
}
