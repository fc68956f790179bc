using System.ComponentModel;
using System.Net;

namespace DrareTra.DownLoad
{
    /// <summary>
    /// 异步下载
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="pEvent"></param>
    public delegate void DownLoadProgress(object sender, DownloadProgressChangedEventArgs pEvent);
    /// <summary>
    /// 异步下载完成
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="pEvent"></param>
    public delegate void DownLoadCompleted(object sender, AsyncCompletedEventArgs pEvent);
}
