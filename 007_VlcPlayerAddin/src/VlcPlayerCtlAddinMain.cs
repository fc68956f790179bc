/*
 * Exposes a VLC player control as an add-in: GetUI builds one VlcPlayerItemCtl and caches it, and
 * every other member forwards to that control or to its VLCPlayer. The player is initialised on a
 * background task. So the URL, volume, mute and seek calls each start their own task that polls
 * HadInitPlayer every 100 ms before forwarding, and they return before the command runs. GetUI
 * must run first, because only GetStatus checks _ctl for null.
 */
using System;
using System.AddIn;
using System.Threading.Tasks;
using System.Windows;
using AddinViews;
using DrareTra.Contracts;
using DrareTra.Helpers;

namespace VlcPlayerAddin
{
    [AddIn("VlcPlayerCtlAddinMain")]
    public class VlcPlayerCtlAddinMain : IVlcPlayerCtlAddin
    {
        private VlcPlayerItemCtl _ctl;

        public void Invoke(PlayerBlockCmdModel cmd)
        {
            _ctl.Invoke(cmd);
        }

        /// <summary>
        /// Creates the control only on the first call; later calls return the same control and
        /// ignore id.
        /// </summary>
        public FrameworkElement GetUI(int id)
        {
            if (_ctl == null)
                _ctl = new VlcPlayerItemCtl(id);
            return _ctl;
        }

        public PlayerBlockStatusModel GetStatus()
        {
            if (_ctl == null)
            {
                LogHelper.WriteLog("_ctl=null，VlcPlayerCtlAddinMain.GetStatus()发生异常", LogType.Error);
                return null;
            }
            return _ctl.GetStatus();
        }

        public bool PlayUrl(string url)
        {
            var player = _ctl.VLCPlayer;
            // The player reference is read now, but PlayUrl on it runs only after initialisation,
            // so true is returned before playback starts.
            Task.Run(async () =>
            {
                while (!_ctl.HadInitPlayer)
                {
                    await Task.Delay(100);
                }
                player.PlayUrl(url);
            });
            return true;
        }

        public void Pause()
        {
            _ctl.VLCPlayer.Pause();
        }

        public void Stop()
        {
            // Records NothingSpecial as the state before stopping, so the next GetStatus reports
            // it.
            _ctl.VLCPlayer_PlayerStateChanged(DrareTra.Enums.PlayerStateTypeEnum.NothingSpecial);
            _ctl.VLCPlayer.Stop();
        }

        public void VideoSetAspectRatio(string aRatio)
        {
            _ctl.VLCPlayer.VideoSetAspectRatio(aRatio);
        }

        public void SetVideoVolume(int value)
        {
            Task.Run(async () =>
            {
                while (!_ctl.HadInitPlayer)
                {
                    await Task.Delay(100);
                }
                _ctl.VLCPlayer.SetVideoVolume(value);
            });
        }

        public int GetVideoVolume()
        {
            Task.Run(async () =>
            {
                while (!_ctl.HadInitPlayer)
                {
                    await Task.Delay(100);
                }
                _ctl.VLCPlayer.GetVideoVolume();
            });
            return 0;
        }

        public void SetMute(bool isMute)
        {
            Task.Run(async () =>
            {
                while (!_ctl.HadInitPlayer)
                {
                    await Task.Delay(100);
                }
                _ctl.VLCPlayer.SetMute(isMute);
            });
        }

        public bool VideoTakeSnapShot(string path, string name)
        {
            return _ctl.VLCPlayer.VideoTakeSnapShot(path, name);
        }

        public bool VideoToggleRecord(string path, string name)
        {
            return _ctl.VLCPlayer.VideoToggleRecord(path, name);
        }

        public void setVideoTime(long time)
        {
            Task.Run(async () =>
            {
                while (!_ctl.HadInitPlayer)
                {
                    await Task.Delay(100);
                }
                _ctl.VLCPlayer.setVideoTime(time);
            });
        }
    }
}
