/*
 * Drives one cell of a multi-view live grid: it keeps the device shown in the cell, asks for that
 * device's stream URL and hands the URL to the wrapped VLC player control. Opening goes from
 * OpenDevice(UserInfor) to the private OpenDevice(string), which raises Opening and passes the
 * request to DeviceRequesterAddin. The answer arrives later through CallBackMediaUrl, an EventMgr
 * listener that each cell registers, so each cell filters answers by Id and device code before
 * starting playback. Player state changes go on to the layer item and to the static
 * ItemPlayerStateTypeChanged event, and a muted cell is muted again once it plays. CloseView
 * clears the cell, CloseViewTemp suspends it, and CreateTaskToRunReconnect reopens the same device
 * on a timer while the cell still shows it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DrareTra.Contracts;
using DrareTra.Enums;
using DrareTra.Event;
using DrareTra.Helpers;
using DrareTra.UserInfors;
using TELNERIO.VLCPlayerForm;
using IxmeFen.Event;
using IxmeFen.Function;
using IxmeFen.Net;
using IxmeFen.RunData;
using IxmeFen.SaveData;
using IxmeFen.Views.MultiLivePlay.Addins;

namespace IxmeFen.Views.MultiLivePlay
{
    public class VlcPlayerBlockItemVM
    {

        /// <summary>
        /// Static, so all cells share it; it is true only while the state handler reapplies a mute.
        /// </summary>
        public static bool ScreenTalleViaLog { get; set; } = false;

        /// <summary>
        /// Device shown in the cell; its uid ties URL answers and reconnect loops to the current
        /// device. OpenDevice(UserInfor) replaces it, and CloseView blanks its fields but keeps the
        /// object.
        /// </summary>
        public UserInfor PlayInfo { get; private set; }

        /// <summary>
        /// Stored volume, default 50; it is kept while muted so that unmuting restores it.
        /// </summary>
        private int _videoVolume = 50;
        public int VideoVolume
        {
            get => _videoVolume;
            set
            {
                _videoVolume = value;
                // Any positive value unmutes first. Example: muted at 50, setting 30 stores 30 and
                // sets IsVolumeEnable to true, which pushes 30 to the player; then 30 is pushed
                // once more below. Setting 0 while muted leaves the cell muted.
                if (value > 0 && !IsVolumeEnable)
                {
                    IsVolumeEnable = true;
                }
                VlcPlayerCtl.VlcPlayer?.SetVideoVolume(value);
            }
        }

        private bool _isVolumeEnable = true;

        public bool IsVolumeEnable
        {
            get => _isVolumeEnable;
            set
            {
                // Both branches push the same volume, the stored one when enabling and 0 when
                // disabling. Only the else branch stores the flag, because the first branch is
                // reached only when the flag is already true and stays true.
                if(_isVolumeEnable && value != false)
                {
                    VlcPlayerCtl.VlcPlayer?.SetVideoVolume(value ? _videoVolume : 0);
                }
                else
                {
                    _isVolumeEnable = value;
                    VlcPlayerCtl.VlcPlayer?.SetVideoVolume(value ? _videoVolume : 0);
                }
                // Setting true goes through VideoVolume, which sets the player volume again from
                // the stored volume. Setting false leaves the stored volume as it is, so that
                // turning sound back on restores it.
                if (value)
                    VideoVolume = _videoVolume;
                // Raised on every set, even when the value did not change.
                PropertyChanged?.Invoke(this, nameof(IsVolumeEnable));
                // ScreenTalleViaLog is raised by the state handler so its automatic mute reapply is
                // not logged as a user sound action.
                if (ScreenTalleViaLog==false)
                {
                    TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_sound", RunDataMgr.CurrentDeviceCode);
                }
            }
        }
                
        /// <summary>
        /// Grid slot number taken from the control; it matches URL answers to this cell and names
        /// the saved-device slot.
        /// </summary>
        public int Id => VlcPlayerCtl.Id;

        /// <summary>
        /// Used only when the private OpenDevice has to build PlayInfo itself.
        /// </summary>
        public static ResolutionTypeEnum DefaultSettingResolution { get; set; } = ResolutionTypeEnum.BD;

        public IVlcPlayerCtl VlcPlayerCtl { get; private set; }

        /// <summary>
        /// Replay and Prepare do not count as playing.
        /// </summary>
        public bool IsPlaying => VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.Playing || VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.Living || VlcPlayerCtl.PlayerStateType == PlayerStateTypeEnum.Record;

        public VlcPlayerLayerItem LayerItem { get; private set; }

        /// <summary>
        /// Static, so one subscriber sees the state changes of every cell, told apart by the first
        /// argument.
        /// </summary>
        public static event Action<VlcPlayerBlockItemVM, PlayerStateTypeEnum> ItemPlayerStateTypeChanged;

        /// <summary>
        /// Static as well; the string is the name of the changed property.
        /// </summary>
        public static event Action<VlcPlayerBlockItemVM,string> PropertyChanged;

        /// <summary>
        /// Source for the current reconnect loop; it is cancelled before each new loop and by every
        /// OpenDevice(UserInfor) call.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private bool IsCloseViewTemp;
        private bool _isVideoRecordTemp;

        /// <summary>
        /// Set by CloseViewTemp and cleared by OpenDevice(UserInfor); while it is set, reconnect
        /// requests are ignored.
        /// </summary>
        public bool IsSuspend { get; private set; }

        // AddIn加载项
        private DeviceRequesterAddin _deviceRequesterAddin;
        private VideoToolAddin _videoToolAddin;

        //变量-----------------------------
        public static Dictionary<string, double> tdi = new Dictionary<string, double>();
        public static Dictionary<string, double> td = new Dictionary<string, double>();
        /// <summary>
        /// Time each uid was last opened, written by OpenDevice(UserInfor). It is static, so all
        /// cells share it and it is keyed by uid alone.
        /// </summary>
        public static Dictionary<string, DateTime> dtBegin = new Dictionary<string, DateTime>();
        public static Dictionary<string, DateTime> dtEnd = new Dictionary<string, DateTime>();

        /// <summary>
        /// Moment the last non-empty play URL arrived and was handed to the player.
        /// </summary>
        public DateTime GetPlayUrlTime;
       
        //构造函数--------------------------
        public VlcPlayerBlockItemVM()
        {

        }

        /// <summary>
        /// Both add-ins receive this instance, and the URL listener is registered last, after the
        /// add-in that sends URL requests exists.
        /// </summary>
        public VlcPlayerBlockItemVM(IVlcPlayerCtl vlcCtl, VlcPlayerLayerItem layer)
        {
            VlcPlayerCtl = vlcCtl;
            LayerItem = layer;
            VlcPlayerCtl.PlayerStateChanged += VlcPlayerCtl_PlayerStateChanged;
            VlcPlayerCtl.CallBackTrigger += VlcPlayerCtrl_CallBackTrigger;

            _deviceRequesterAddin = new DeviceRequesterAddin(this);
            _videoToolAddin = new VideoToolAddin(this);

            InitCmds();

            EventMgr.AddListener(S_GetDeviceMediaUrl._ID, CallBackMediaUrl);
        }

        /// <summary>
        /// Releases the requester add-in and removes the URL listener that the constructor added.
        /// </summary>
        ~VlcPlayerBlockItemVM()
        {
            if (_deviceRequesterAddin != null)
            {
                _deviceRequesterAddin.Disposed();
                EventMgr.RemoveListener(S_GetDeviceMediaUrl._ID, CallBackMediaUrl);
            }
        }

        private void VlcPlayerCtl_PlayerStateChanged(PlayerStateTypeEnum playerStateType)
        {
            // The layer gets the new state first, then the static subscribers, and both see it
            // before any mute is reapplied.
            LayerItem?.PlayerStateChangedHandle(playerStateType);

            ItemPlayerStateTypeChanged?.Invoke(this, playerStateType);
            
            if (!IsVolumeEnable)
            {
                //需求 直播时 视频正常播放 音频没有声音 开场放歌后 需要把音量调消。也就是播放（8）/录像（18），静音
                if (playerStateType == PlayerStateTypeEnum.Playing || playerStateType == PlayerStateTypeEnum.Record || playerStateType==PlayerStateTypeEnum.Replay)
                {
                    ScreenTalleViaLog = true;
                    // Assigning the stored false goes through the setter's disabling branch, which
                    // sets the player volume to 0.
                    this.IsVolumeEnable = _isVolumeEnable;
                    ScreenTalleViaLog = false;
                }
            }
        }


        private void VlcPlayerCtrl_CallBackTrigger(object arg1, object arg2)
        {
            var backFunc = arg1?.ToString();


            var state = arg2?.ToString();

            switch (backFunc)
            {
                case "CloseAgain":
                    break;
                default:
                    break;
            }
        }

        //事件---------

        public async Task OpenDevice(UserInfor deviceUserInfo)
        {
            // A null or blank uid only writes a log entry; PlayInfo, IsSuspend and the player stay
            // as they were.
            if (string.IsNullOrWhiteSpace(deviceUserInfo?.uid))
            {
                LogHelper.WriteLog($"if (string.IsNullOrWhiteSpace(deviceUserInfo?.uid))直接返回了.....", LogType.Normal);
                return;
            }
            else
            {
                // Overwritten on each open, so the entry holds the latest open of that uid.
                if (!dtBegin.ContainsKey(deviceUserInfo?.uid))
                {
                    dtBegin.Add(deviceUserInfo?.uid, DateTime.Now);
                }
                else
                {
                    dtBegin[deviceUserInfo?.uid] = DateTime.Now;
                }
            }
            LogHelper.WriteLog($"打开设备{ deviceUserInfo?.uid}", LogType.Device);
            // Clearing this lets reconnects run again after a CloseViewTemp.
            IsSuspend = false;

            PlayInfo = deviceUserInfo;
            LogHelper.WriteLog($"设置PlayInfo 完成{ PlayInfo?.uid}", LogType.Device);
            LogHelper.WriteLog($"开始设置了标题.....", LogType.Device);
            // Stops a pending reconnect loop. When the loop itself made this call, this also ends
            // that loop at its next check.
            _cancellationTokenSource?.Cancel();

            // The callee has no await inside, so by this point Opening has been raised and the URL
            // request sent, but the URL has not arrived yet.
            await OpenDevice(deviceUserInfo.uid);
            LogHelper.WriteLog($"打开设备{ deviceUserInfo?.uid}完成", LogType.Device);
        }

        public void SetVolume(int volume)
        {
            // Sets the player directly and bypasses both the stored volume and the mute flag.
            VlcPlayerCtl.VlcPlayer?.SetVideoVolume(volume);
        }

        public void SetResolution(ResolutionTypeEnum resolutionType)
        {
            // Needs PlayInfo to be set. The resolution goes into it before reopening, because the
            // URL request reads it from there. The reopen is not awaited.
            PlayInfo.resolution = (int)resolutionType;
            OpenDevice(PlayInfo);
            if (resolutionType == ResolutionTypeEnum.HD)
            {
                TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_HD_definition", RunDataMgr.CurrentDeviceCode);
            }
            else
            {
                TalleViaLogHelper.AddTalleViaLog(null, "30000", "", "pc_live_SD_definition", RunDataMgr.CurrentDeviceCode);

            }
        }
        /// <summary>
        /// 切换高低分辨率，并返回当前设置分辨率
        /// </summary>
        /// <returns></returns>
        public ResolutionTypeEnum SwitchResolution()
        {
            // HD becomes BD, and anything else, including BD, becomes HD. Example: a stored HD
            // gives BD, and the cell reopens at BD.
            ResolutionTypeEnum resolutionType = ResolutionTypeEnum.HD;
            var resolution = PlayInfo.resolution;
            if (resolution==(int)ResolutionTypeEnum.HD)
            {
                resolutionType = ResolutionTypeEnum.BD;
            }
            SetResolution(resolutionType);
            return resolutionType;
        }

        /// <summary>
        /// 关闭视窗
        /// </summary>
        public void CloseView()
        {
            LogHelper.WriteLog("关闭视窗" + Id.ToString(), LogType.Normal);
            if (PlayInfo == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(PlayInfo?.uid))
            {
                // Tells other listeners that the device stopped before the cell state is reset.
                EventMgr.TriggerEvent(EventId.StopPlayDevice, PlayInfo?.uid);
            }
    
            if (VlcPlayerCtl == null || LayerItem == null)
            {
                LogHelper.WriteLog($"宫格Id{Id}控件居然为空，诡异！,VlcPlayerCtl-{VlcPlayerCtl};LayerItem-{LayerItem}", LogType.Normal);
            }
            //如果视窗中有播放视频，停掉播放
            _isVideoRecordTemp = false;
            LayerItem?.ReSetStatus();
            // Empties this slot in the saved data and writes it out, so the saved layout no longer
            // lists a device for it.
            SaveMgr.data.playDevice.SetPlayDevice(Id, string.Empty);
            SaveMgr.Save();
            // Blanking uid makes late URL answers and any running reconnect loop for this cell
            // stop, since both compare against it.
            PlayInfo.uid = string.Empty;
            PlayInfo.url = string.Empty;
            PlayInfo.currentDevice = string.Empty;
            VlcPlayerCtl?.Stop();

        }

        /// <summary>
        /// 关闭视窗（临时关闭，为了最大化）
        /// </summary>
        public void CloseViewTemp(bool isStopPlayer = true)
        {
            if (PlayInfo == null)
            {
                return;
            }
            _isVideoRecordTemp = false;
            // Only the field is cleared and the player volume is untouched, so after the cell
            // reopens the state handler mutes it on Playing, Record or Replay.
            _isVolumeEnable = false;

            // Reconnect requests are ignored until OpenDevice(UserInfor) runs again. Unlike
            // CloseView, this keeps PlayInfo and the saved slot.
            IsSuspend = true;
            VlcPlayerCtl.Stop();
            LayerItem.ReSetStatusTemp();
        }
        public void SetAspectRatio(int width, int height)
        {
            // The ratio is passed as text: width 16 and height 9 give "16:9".
            VlcPlayerCtl.VlcPlayer?.VideoSetAspectRatio(Convert.ToString(width) + ":" + Convert.ToString(height));

        }

        public void CreateTaskToRunReconnect(int waitSeconds = 3)
        {
            LogHelper.WriteLog("发生重连请求", LogType.Info);
            if (IsSuspend == true)
            {
                return;
            }
            if (string.IsNullOrEmpty(PlayInfo?.uid))
            {
                LogHelper.WriteLog($"宫格[{Id}]关闭,但发生重连请求", LogType.Info);
                return;
            }
            // The old loop ends at its next check. The device code is captured now, so the new
            // loop stops once the cell shows something else.
            _cancellationTokenSource?.Cancel();
            var deviceCode = PlayInfo.uid;
            _cancellationTokenSource = new CancellationTokenSource();
            // The token is also passed to Task.Run, so a cancel that comes before the task starts
            // skips the task.
            Task.Run(() => ReconnectTask(_cancellationTokenSource.Token, deviceCode, waitSeconds), _cancellationTokenSource.Token);
        }

        //private----------------------
        private async Task OpenDevice(string deviceCode)
        {
            // PlayInfo is null only if no device was set before; it is then built with
            // DefaultSettingResolution.
            if (PlayInfo == null)
            {
                PlayInfo = new UserInfor() { uid = deviceCode ,resolution= (int)DefaultSettingResolution };
            }
            else
            {
                PlayInfo.uid = deviceCode;
            }

            VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.Opening);
            // The answer comes back later through CallBackMediaUrl.
            _deviceRequesterAddin.GetLiveUrl(deviceCode,(ResolutionTypeEnum)PlayInfo.resolution);
        }

        private void CallBackMediaUrl(object pArgs)
        {
            if (pArgs == null)
            {
                return;
            }
            // The code reads [0] as the S_GetDeviceMediaUrl reply, [1] as the cell Id in string
            // form and [2] as the device code.
            var arr = pArgs as object[];
            if (arr == null)
            {
                return;
            }

            var id = arr[1] as string;
            var deviceCode = arr[2] as string;

            // Every cell registered this listener, so answers meant for other cells are dropped
            // here.
            if (Convert.ToInt32(id) == Id)
            {
                // Drops an answer for a device the cell no longer shows, such as after CloseView
                // blanked the uid or after another device was opened.
                if (this.PlayInfo?.uid != deviceCode)
                {
                    LogHelper.WriteLog("当前窗口已关闭，返回状态也不管了CallBackMediaUrl:" + deviceCode, LogType.Info);
                    return;
                }
                var getCameraUrlArg = arr[0] as S_GetDeviceMediaUrl;
                if(DeviceRequesterAddin.dtBegin.ContainsKey(deviceCode))
                {
                    // Whole seconds since DeviceRequesterAddin's start time for this device;
                    // Convert.ToInt64 rounds, so 2.6 s becomes 3.
                    getCameraUrlArg.requestTime = Convert.ToInt64(DateTime.Now.Subtract(DeviceRequesterAddin.dtBegin[deviceCode]).TotalSeconds);
                }
                string playUrl = "";
                if (getCameraUrlArg.code!=0)
                {
                    TalleViaLogHelper.AddTalleViaLog(getCameraUrlArg, "30000", S_GetDeviceMediaUrl._URL, "pc_live_getPlayUrl_fail",deviceCode);
                    // An offline device ends here in the OffLine state. Any other error code
                    // leaves playUrl empty and ends in PlayOpenFail below.
                    if (getCameraUrlArg.code== 20004) // 设备不在线
                    {
                        VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.OffLine);
                        LogHelper.WriteLog($"{deviceCode}设备离线", LogType.Info);
                        return;
                    }
                    else
                    {
                        PlayInfo.url = playUrl = "";
                    }
                    
                }
                else
                {
                    TalleViaLogHelper.AddTalleViaLog(getCameraUrlArg, "30000", S_GetDeviceMediaUrl._URL, "pc_live_getPlayUrl_success",deviceCode);
                    var tempPlayUrl = getCameraUrlArg.url;
                    if (getCameraUrlArg.url!=null)
                    {
                        LogHelper.WriteLog("url:" + tempPlayUrl + "----preiview playUrl:" + DateTime.Now.ToString("yyy-MM-dd hh:mm:ss:zzz"), LogType.Play);
                    }

                    // A success reply with a null or blank URL also ends in PlayOpenFail.
                    PlayInfo.url = playUrl = tempPlayUrl;
                }
                if (!string.IsNullOrWhiteSpace(playUrl))
                {
                    GetPlayUrlTime = DateTime.Now;
                    // Kept so it can be compared with the new URL after the attempt.
                    var  originUrl= VlcPlayerCtl.VlcPlayer?.Url;
                    var isSuccess =VlcPlayerCtl.PlayUrl(playUrl);
                    // Prepare is raised whether or not PlayUrl succeeded.
                    VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.Prepare);
                    var play = isSuccess ? "成功" : "失败";
                    LogHelper.WriteLog($"Block{Id}--VlcPlayerCtl.PlayUrl打开设备{playUrl}---{play}", LogType.Play);
                    // A failed start whose URL differs from the player's previous one ends in
                    // NotPlay, raised after Prepare.
                    if (!isSuccess && originUrl != playUrl)
                    {
                        if (originUrl == playUrl)
                        {
                            OpenDevice(deviceCode);//这里会导致死循环
                        }
                        else
                        {
                            VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.NotPlay);
                        }
                    }

                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(this.PlayInfo?.uid))
                    {
                        // Reported only while the cell still has a device.
                        VlcPlayerCtl.InvokePlayerStateChanged(PlayerStateTypeEnum.PlayOpenFail);
                    }
                }
            }
        }

        private async void ReconnectTask(CancellationToken token, string deviceCode, int waitSeconds)
        {
            while (true)
            {
                // The loop waits before each attempt: with waitSeconds 3, the first reopen comes
                // after 3000 ms.
                await Task.Delay(waitSeconds * 1000);

                // Each reopen calls OpenDevice(UserInfor), which cancels the current source.
                // Unless a newer loop replaced it, that is the source this token came from, so
                // this check ends the loop after one reopen.
                if (token.IsCancellationRequested)
                {
                    return;
                }
                // Stops once the cell was closed (uid blanked) or switched to another device.
                if (deviceCode != PlayInfo.uid)
                {
                    return;
                }
                // Not awaited.
                OpenDevice(PlayInfo);
            }
        }

        private void InitCmds()
        {
        }
    }
}
