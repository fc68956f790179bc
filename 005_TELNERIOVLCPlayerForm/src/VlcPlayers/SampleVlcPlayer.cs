/*
 * Wraps a TELNERIO.VLC.VLCPlayer behind IVlcPlayer, with the caller's id and its two callbacks.
 * InitVLCPlayer must run first: it builds the VLC arguments, creates the native player and
 * subscribes to its state and callback events. The last reported state is kept in _playerState,
 * and Stop uses it to choose between Stop, release and OtherStop. Dispose unsubscribes and removes
 * this player from the static VLCPlayer._vlcPlayerDict.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DrareTra.Enums;
using DrareTra.Contracts;
using TELNERIO.VLC;
using DrareTra.Helpers;

namespace TELNERIO.VLCPlayerForm.VlcPlayers
{
    public class SampleVlcPlayer : IVlcPlayer
    {
        public void InitVLCPlayer(IntPtr handle,int id, Action<PlayerStateTypeEnum> stateChangedCallback,Action<object,object> callBackTriggerObj)
        {
            VLCPlayer = new VLCPlayer();
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;

            // Default when running from the host: base "C:\App\" gives
            // "C:\App\\AddIns\VlcPlayerAddin\plugins\".
            string pluginsPath = baseDirectory + @"\AddIns\VlcPlayerAddin\plugins\";
            // When the add-in folder itself is the base directory, the plugins folder sits
            // directly under it instead.
            if (AppDomain.CurrentDomain.BaseDirectory.Contains(@"\AddIns\VlcPlayerAddin"))
                pluginsPath = AppDomain.CurrentDomain.BaseDirectory + @"\plugins\";
            string plugin = "--plugin-path=" + pluginsPath;

            string[] vlcParams =
            {
                plugin,//改成自已的目录
            };

            // The plugin path stays first in the argument list because vlcParams[0] is logged as
            // that path.
            List<string> ps = new List<string>(vlcParams);

            LogHelper.WriteLog("InitVLCPlayer--参数1：" + vlcParams[0]);
            ps.Add("--rtsp-tcp");
            ps.Add("--no-osd");
            ps.Add("--no-snapshot-preview");
            ps.Add("--swscale-mode=0");
            vlcParams = ps.ToArray();

            // Unlike SampleVlcPlayerV1, the id given by the caller is passed straight through to
            // createPlayer.
            VLCPlayer.createPlayer(handle, vlcParams, id);
            LogHelper.WriteLog($"InitVLCPlayer--标识：{id}");

            // The callbacks are stored before the events are wired, so the handlers have a target
            // once the player starts reporting.
            _stateChanged = stateChangedCallback;
            VLCPlayer.PlayerStateChanged += VLCPlayer_PlayerStateChanged;
            _callBackTriggerObj = callBackTriggerObj;
            VLCPlayer.CallBackTrigger += VLCPlayer_CallBackTrigger;
        }

        public void setNetworkcaching(int time)
        {
            // Hands the value to the media as the :rtsp-frame-buffer-size option through
            // mediaAddOption.
            VLCPlayer.mediaAddOption($@":rtsp-frame-buffer-size={time}");
        }

        Action<PlayerStateTypeEnum> _stateChanged;
        Action<object, object> _callBackTriggerObj;
        /// <summary>
        /// Last state seen, either reported by VLCPlayer or written by PlayUrl and Stop; Stop
        /// branches on it.
        /// </summary>
        PlayerStateTypeEnum _playerState;

        private void VLCPlayer_PlayerStateChanged(PlayerStateTypeEnum obj)
        {
            Console.WriteLine($"VLCPlayer_PlayerStateChanged：{obj}");
            // The state is recorded before the outer callback runs, so a Stop called from inside
            // that callback sees the new state.
            _playerState = obj;
            _stateChanged?.Invoke(obj);
        }
        private void VLCPlayer_CallBackTrigger(object arg1, object arg2)
        {
            // Forwards both arguments unchanged to the callback captured in InitVLCPlayer.
            _callBackTriggerObj.Invoke(arg1, arg2);
        }

        public TELNERIO.VLC.VLCPlayer VLCPlayer
        {
            get;
            private set;
        }

        public string Url
        {
            get;
            private set;
        }

        public int GetVideoVolume()
        {
            return VLCPlayer.getVideoVolume();
        }

        public void Pause()
        {
            // The null-conditional makes this a no-op when InitVLCPlayer has not run.
            VLCPlayer?.Pause();
        }

        public bool PlayUrl(string url)
        {
            // Marking opening before any event arrives sends a Stop issued during the open to the
            // release branch.
            _playerState = PlayerStateTypeEnum.opening;
            Url = url;
            return VLCPlayer.playUrl(url);
        }

        public void SetVideoVolume(int value)
        {
            VLCPlayer?.setVideoVolume(value);
        }

        /// <summary>
        /// Picks the teardown call from the last state: active or streaming states use Stop,
        /// opening or Stopped use release, error uses OtherStop. Any other state, such as ended or
        /// closed, makes no native call; only Url is cleared.
        /// </summary>
        public void Stop()
        {
            if ( _playerState == PlayerStateTypeEnum.playing 
                || _playerState == PlayerStateTypeEnum.stopping || _playerState == PlayerStateTypeEnum.paused || ( _playerState == PlayerStateTypeEnum.registering || _playerState == PlayerStateTypeEnum.unknown)||
                 _playerState == PlayerStateTypeEnum.buffering
                 // VLCPlayer 在流打开后报的状态
                 || _playerState == PlayerStateTypeEnum.MediaParsedChanged || _playerState == PlayerStateTypeEnum.Living || _playerState == PlayerStateTypeEnum.VLCFrameLost || _playerState == PlayerStateTypeEnum.Lost || _playerState == PlayerStateTypeEnum.Cantdecode)
            {
                _playerState = PlayerStateTypeEnum.stopping;
                VLCPlayer?.Stop();
                _playerState = PlayerStateTypeEnum.Stopped;
            }
            else if (_playerState == PlayerStateTypeEnum.opening || _playerState == PlayerStateTypeEnum.Stopped)
            {
                // Nothing is playing yet, so the player is released instead of stopped.
                _playerState = PlayerStateTypeEnum.stopping;
                VLCPlayer?.release();
                _playerState = PlayerStateTypeEnum.Stopped;
            }
            else if (_playerState == PlayerStateTypeEnum.error)
            {
                // After an error the player is torn down through OtherStop.
                _playerState = PlayerStateTypeEnum.stopping;
                VLCPlayer?.OtherStop();
                _playerState = PlayerStateTypeEnum.Stopped;
            }
            // Url is cleared on every path, including the states that make no native call.
            Url = null;
        }

        public void VideoSetAspectRatio(string aRatio)
        {
            VLCPlayer.videoSetAspectRatio(aRatio);
        }

        public bool VideoIsOpen()
        {
            return VLCPlayer.VideoIsOpen();
        }

        public bool IsPlaying()
        {
            return VLCPlayer.IsPlaying();
        }

        public bool VideoTakeSnapShot(string path, string name)
        {
            return VLCPlayer.videoTakeSnapShot(path, name);
        }

        public bool VideoToggleRecord(string path, string name)
        {
            return VLCPlayer.videoToggleRecord(path, name);
        }

        public void Dispose()
        {
            // Searches the static dictionary by value, since the key this player was stored under
            // is not kept here.
            var item = TELNERIO.VLC.VLCPlayer._vlcPlayerDict.FirstOrDefault(p => p.Value == VLCPlayer);
            // When an entry holding this player is found, both event subscriptions are removed
            // along with the entry.
            if (item.Value == VLCPlayer)
            {
                VLCPlayer.PlayerStateChanged -= VLCPlayer_PlayerStateChanged;
                TELNERIO.VLC.VLCPlayer._vlcPlayerDict.Remove(item.Key);
                VLCPlayer.CallBackTrigger -= VLCPlayer_CallBackTrigger;
            }
        }

        public void SetMute(bool isMute)
        {
            // Convert.ToInt32 maps true to 1 and false to 0.
            VLCPlayer?.setMute(Convert.ToInt32(isMute));
        }

        public void setVideoTime(long time)
        {
            VLCPlayer?.setVideoTime(time);
        }
    }
}
