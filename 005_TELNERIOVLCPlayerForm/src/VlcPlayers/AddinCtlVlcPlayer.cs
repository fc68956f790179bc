/*
 * Adapts an IVlcPlayerCtlAddin passed in at construction to IVlcPlayer, forwarding each call
 * through InvokeSafe so exceptions from the add-in never reach the caller. Calls without a result
 * bind to the Action overload, which logs failures to the console and the error log. Calls with a
 * result bind to the Func overload, which writes only to the console and returns the type's
 * default. Url is kept locally and set before the add-in is called.
 */
using System;
using DrareTra.Contracts;
using DrareTra.Enums;

namespace TELNERIO.VLCPlayerForm.VlcPlayers
{
    /// <summary>
    /// 插件控件播放器(分插件播放器和插件控件播放器，插件控件播放器仅支持控件功能
    /// </summary>
    public class AddinCtlVlcPlayer : IVlcPlayer
    {
        private AddinViews.IVlcPlayerCtlAddin _ctlAddin;

        /// <summary>
        /// A null add-in is not rejected; each call then throws inside InvokeSafe and is caught, so
        /// PlayUrl returns false and GetVideoVolume returns 0.
        /// </summary>
        public AddinCtlVlcPlayer(AddinViews.IVlcPlayerCtlAddin ctlAddin)
        {
            this._ctlAddin = ctlAddin;

        }
        public int GetVideoVolume()
        {
            return this.InvokeSafe(() => _ctlAddin.GetVideoVolume());
        }

        public void InitVLCPlayer(IntPtr handle, int id, Action<PlayerStateTypeEnum> stateChangedCallback, Action<object, object> callBackTriggerObj)
        {
        }

        public void Pause()
        {
            this.InvokeSafe(() => _ctlAddin.Pause());
        }

        public bool PlayUrl(string url)
        {
            this.Url = url;
            return InvokeSafe(() => _ctlAddin.PlayUrl(url));
        }

        public void SetVideoVolume(int value)
        {
            InvokeSafe(() => _ctlAddin.SetVideoVolume(value));
        }

        public void Stop()
        {
            this.Url = null;
            InvokeSafe(() => _ctlAddin.Stop());
        }

        public void VideoSetAspectRatio(string aRatio)
        {
            InvokeSafe(() => _ctlAddin.VideoSetAspectRatio(aRatio));
        }

        public bool VideoTakeSnapShot(string path, string name)
        {
            return InvokeSafe(() => _ctlAddin.VideoTakeSnapShot(path, name));
        }

        public bool VideoToggleRecord(string path, string name)
        {
            return InvokeSafe(() => _ctlAddin.VideoToggleRecord(path, name));
        }

        public void SetMute(bool isMute)
        {
            this.InvokeSafe(() => _ctlAddin.SetMute(isMute));
        }

        public string Url { get; private set; }

        public void setVideoTime(long time)
        {
            this.InvokeSafe(() =>
            {
            });
        }

        public void Dispose()
        {
        }

        private void InvokeSafe(Action action)
        {
            try
            {
                // A null action is skipped without error.
                action?.Invoke();
            }
            catch (Exception x)
            {
                Console.WriteLine($"InvokeSafe:{x.Message}");
                DrareTra.Helpers.LogHelper.WriteLog(x.Message, DrareTra.Helpers.LogType.ErrorLog);
            }
        }

        /// <summary>
        /// On failure the default is returned: 0 for GetVideoVolume, where AddinVlcPlayer gives -1
        /// for a missing add-in, and false for the bool calls.
        /// </summary>
        private T InvokeSafe<T>(Func<T> func)
        {
            T result = default(T);
            try
            {
                result = func.Invoke();
            }
            catch (Exception x)
            {
                Console.WriteLine($"InvokeSafe:{x.Message}");
            }
            return result;
        }

    }
}
