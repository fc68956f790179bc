/*
 * Wraps a VLCPlayerV1 behind IVlcPlayer and serialises opening against stopping. Stop sets
 * _isStoped to false until the native stop finishes, which may happen on a background task when
 * the player was still opening. While that flag is false, PlayUrl defers the open to one polling
 * task that plays the most recent requested URL, and the state handler drops ended, closed and
 * error events.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DrareTra.Enums;
using DrareTra.Contracts;
using TELNERIO.VLC;
using DrareTra.Helpers;

namespace TELNERIO.VLCPlayerForm.VlcPlayers
{
    public class SampleVlcPlayerV1 : IVlcPlayer
    {

        public VLCPlayerV1 VLCPlayer
        {
            get;
            private set;
        }


        public string Url
        {
            get;
            private set;
        }

        /// <summary>
        /// Static, so ids are shared by every instance: the first InitVLCPlayer gets 1, the next 2,
        /// and so on.
        /// </summary>
        private static int _idCount;
        public void InitVLCPlayer(IntPtr handle, int id,Action<PlayerStateTypeEnum> stateChangedCallback, Action<object, object> callBackTriggerObj)
        {
            VLCPlayer = new VLCPlayerV1();
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;

            string pluginsPath = baseDirectory + @"\AddIns\VlcPlayerAddin\plugins\";
            string plugin = "--plugin-path=" + pluginsPath;

            string[] vlcParams =
            {
                "--no-osd",
                "--no-snapshot-preview",        // Hide the snapshot image preview  隐藏截取视频时的预览提示    
                "--high-priority",              // 优先级提高， 但会导致无法拖动边框改变窗体大小  
                plugin,//改到最下面
            };
            LogHelper.WriteLog("InitVLCPlayer--参数：" + vlcParams[0]);
            // The id argument is ignored; the incremented counter is used instead.
            VLCPlayer.createPlayer(handle, vlcParams, ++_idCount);
            LogHelper.WriteLog($"InitVLCPlayer--标识：{_idCount}");
            _stateChanged = stateChangedCallback;
            VLCPlayer.PlayerStateChanged += VLCPlayer_PlayerStateChanged;
            _callBackTriggerObj = callBackTriggerObj;
            VLCPlayer.CallBackTrigger += VLCPlayer_CallBackTrigger;
        }
        Action<PlayerStateTypeEnum> _stateChanged;
        Action<object, object> _callBackTriggerObj;
        PlayerStateTypeEnum _playerState;

        private void VLCPlayer_PlayerStateChanged(PlayerStateTypeEnum obj)
        {
            // Swallows ended, closed and error events while opening or while a stop is pending;
            // these are neither recorded nor forwarded.
            if ((_playerState== PlayerStateTypeEnum.opening ||!_isStoped) && (obj == PlayerStateTypeEnum.ended||obj == PlayerStateTypeEnum.closed||obj == PlayerStateTypeEnum.error))
            {
                Console.WriteLine($"VLCPlayer_PlayerStateChanged-{obj}：给它一次重试机会，然后直接返回了");
                return;
            }
            Console.WriteLine($"VLCPlayer_PlayerStateChanged：{obj}");
            _playerState = obj;
            _stateChanged?.Invoke(obj);
        }
        private void VLCPlayer_CallBackTrigger(object arg1, object arg2)
        {
            _callBackTriggerObj.Invoke(arg1, arg2);
        }


        public int GetVideoVolume()
        {
            return VLCPlayer.getVideoVolume();
        }

        public void Pause()
        {
            VLCPlayer?.Pause();
        }

        /// <summary>
        /// Starts true so the first PlayUrl opens directly. Stop clears it and sets it again once
        /// the native stop completes.
        /// </summary>
        bool _isStoped=true;
        /// <summary>
        /// Latest URL asked for; Stop sets it to null, which cancels a deferred open.
        /// </summary>
        string _openingUrl;
        // True while one deferred open waits for the stop; further calls only update _openingUrl.
        bool _isOpenWaiting;
        /// <summary>
        /// When a stop is pending the call returns false at once and any play happens later.
        /// Example: PlayUrl("a") then PlayUrl("b") during a stop start one task, and once the stop
        /// ends that task plays "b".
        /// </summary>
        public bool PlayUrl(string url)
        {
            _openingUrl = url;
            if (!_isStoped)
            {
                bool res = false;
                // A second caller only updates _openingUrl, so just one polling task runs.
                if (_isOpenWaiting) return res;
                _isOpenWaiting = true;
                // Polls every 10 ms until Stop's work finishes, holding the state at stopping
                // meanwhile.
                Task.Run(() =>{
                    while (!_isStoped)
                    {
                        _playerState = PlayerStateTypeEnum.stopping;
                        Console.WriteLine("PlayUrl-不是我不想打开，我是在等上一个视频关闭吖！！！！-"+url);
                        System.Threading.Thread.Sleep(10);
                    }
                    _isOpenWaiting = false;
                    // Reads the field rather than the captured url, so the newest request wins and
                    // a Stop during the wait cancels the open.
                    if (!string.IsNullOrEmpty(_openingUrl))
                    {
                       res= PlayUrl(_openingUrl);
                    }
                } );
                // Returned before the task runs, so this is always false; the deferred result is
                // not reported.
                return res;
            }
            // Sets opening before the native call, so Stop will handle this open on a background
            // task and the handler will drop failure events.
            _playerState = PlayerStateTypeEnum.opening;
            Url = _openingUrl;
            return VLCPlayer.playUrl(url);
        }

        public void SetVideoVolume(int value)
        {
            VLCPlayer?.setVideoVolume(value);
        }

        public void Stop()
        {
            // Cleared first so the state handler ignores failure events and PlayUrl defers until
            // the branch below finishes.
            _isStoped = false;
            _openingUrl = null;
            Url = null;
            
            //设置成等待释放
            if ((_playerState == PlayerStateTypeEnum.playing 
                || _playerState == PlayerStateTypeEnum.paused) || _playerState== PlayerStateTypeEnum.registering || _playerState == PlayerStateTypeEnum.buffering)
            {
                // An active stream is stopped synchronously, and _isStoped is back to true before
                // Stop returns.
                _playerState =PlayerStateTypeEnum.stopping;
                VLCPlayer?.Stop();
                _isStoped = true;
                _playerState = PlayerStateTypeEnum.Stopped;
            }
            else if(_playerState == PlayerStateTypeEnum.opening)
            {
                // During opening the native stop runs on a background task, so Stop returns while
                // _isStoped is still false.
                Task.Run(()=>{
                    _playerState = PlayerStateTypeEnum.stopping;
                    VLCPlayer?.Stop();
                    _isStoped = true;
                    _playerState = PlayerStateTypeEnum.Stopped;
                });
            }
            else
            {
                // Nothing to stop in any other state; the flag is simply restored.
                _isStoped = true;
            }
        }

        public void VideoSetAspectRatio(string aRatio)
        {
            // Runs on a background task, so the ratio may not be applied yet when this returns.
            Task.Run(()=>{
                VLCPlayer.videoSetAspectRatio(aRatio);
            });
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
            var item = VLCPlayerV1._vlcPlayerDict.FirstOrDefault(p => p.Value == VLCPlayer);
            if (item.Value == VLCPlayer)
            {
                VLCPlayer.PlayerStateChanged -= VLCPlayer_PlayerStateChanged;
                VLCPlayerV1._vlcPlayerDict.Remove(item.Key);
                VLCPlayer.CallBackTrigger -= VLCPlayer_CallBackTrigger;
            }
        }

        public void SetMute(bool isMute)
        {
            VLCPlayer?.setMute(Convert.ToInt32(isMute));
        }

        public void setVideoTime(long time)
        {
            VLCPlayer?.setVideoTime(time);
        }
    }
}
