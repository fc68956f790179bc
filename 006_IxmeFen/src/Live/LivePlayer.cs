/*
 * Drives live viewing of one device. The constructor stores the view handle, credentials and
 * device code in a LiveData object, picks channel and codec from the device's feature set, and
 * creates reader, listener and connection workers that share that LiveData. Play opens a
 * connection only once a feature set is known; until then it waits in WaitConnect, and
 * OnNetDataFeatureSet resumes it. ConnectCB starts playback on code 5, goes offline on codes 0, 2,
 * 3 or 26, and then forwards every code to livePlayerCB. After OnOutLine drops the workers, Play
 * no longer connects.
 */
using Calnevio.Decoder;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.VideoWriter;
using System;
using DrareTra.Event;
using DrareTra.Helpers;
using IxmeFen.Device;
using IxmeFen.Net;
using IxmeFen.Sdk;

namespace IxmeFen.Live
{
    /// <summary>
    /// 播放器
    /// </summary>
    class LivePlayer
    {
        /// <summary>
        /// 播放器数据
        /// </summary>
        private LiveData m_Data;

        /// <summary>
        /// 播放器读取线程
        /// </summary>
        private LiveReader m_Reader;

        /// <summary>
        /// 链接
        /// </summary>
        private LiveConnect m_Connect;

        /// <summary>
        /// 听
        /// </summary>
        private LiveListen m_Listen;

        /// <summary>
        /// Optional listener that receives every connection code. Exceptions it throws are logged
        /// and swallowed.
        /// </summary>
        public LivePlayerCB livePlayerCB;

        /// <summary>
        /// The view handle is later given to the decoder as the surface it draws into.
        /// </summary>
        public LivePlayer(nint pViewHD, string pUserName, string pPassword, string pDDNS, string pDeviceCode)
        {
            this.m_Data = new LiveData();
            this.m_Data.viewHD = pViewHD;
            this.m_Data.userName = pUserName;
            this.m_Data.password = pPassword;
            this.m_Data.ddns = pDDNS;
            this.m_Data.deviceCode = pDeviceCode;

            // Runs before the workers are created. They read channel and codec from the same
            // LiveData when they start.
            GetNetDataFeatureSet();

            // For LiveReader the second argument is the sleep time passed to SetSleepTime.
            this.m_Reader = new LiveReader(this.m_Data, 10);
            this.m_Listen = new LiveListen(this.m_Data, 10);
            this.m_Connect = new LiveConnect(this.m_Data, 100, new ConnectCallBack(this.ConnectCB));
        }

        /// <summary>
        /// Stays null until a feature set is applied, and Play does not connect while it is null.
        /// </summary>
        IxmeFen.Net.NetDataFeatureSet m_FeatureSet;

        /// <summary>
        /// 获取商开能力集
        /// </summary>
        private void GetNetDataFeatureSet()
        {
            //获取已有的
            var featureSet = DeviceMgr.GetFeatureSet(m_Data.deviceCode);
            // A set that DeviceMgr already holds is applied at once.
            if (featureSet != null)
            {
                SetFeature(featureSet);
            }

            //获取设备的商开能力集
            if (m_FeatureSet == null)
            {
                // Otherwise subscribes to replies and asks for a refresh tagged with this
                // instance's hash code, so OnNetDataFeatureSet can ignore replies meant for other
                // players.
                EventMgr.AddListener(S_GetDeviceAbilitySwitch._ID, OnNetDataFeatureSet);
                DeviceMgr.RefreshDeviceFeatureSet(this.m_Data.deviceCode, GetHashCode());
            }
        }

        private void SetFeature(NetDataFeatureSet pFeatureSet)
        {
            if (pFeatureSet == null)
            {
                return;
            }

            // Storing it is what lets a later Play call connect.
            this.m_FeatureSet = pFeatureSet;

            //图像翻转
            this.m_Data.pictureDirection = m_FeatureSet.imageInversionFlag;

            //1辅码优先
            if (!string.IsNullOrEmpty(m_FeatureSet.subStreamCode))
            {
                // A sub-stream codec takes priority and selects channel 1. The codec is H265 only
                // when the string upper-cases to "H265"; anything else gives H264.
                m_Data.channelNo = 1;
                m_Data.videoCodecType = m_FeatureSet.subStreamCode.ToUpper() == "H265" ? VideoCodecType.H265 : VideoCodecType.H264;
            }
            else if (!string.IsNullOrEmpty(m_FeatureSet.mainStreamCode))
            {
                m_Data.channelNo = 0;
                m_Data.videoCodecType = VideoCodecType.H264;
                //2主码
                m_Data.videoCodecType = m_FeatureSet.mainStreamCode.ToUpper() == "H265" ? VideoCodecType.H265 : VideoCodecType.H264;
            }
            else
            {
                // With no stream information at all, the defaults are channel 1 and H264.
                m_Data.channelNo = 1;
                m_Data.videoCodecType = VideoCodecType.H264;
                //其他默认值
            }

            //指定生效类型
            if (m_FeatureSet.IsHDFlag != 2)
            {
                // Any IsHDFlag other than 2 overrides the channel chosen above. For example, 0
                // forces channel 0 even when a sub-stream codec was given, and the codec choice
                // stays as it was.
                m_Data.channelNo = m_FeatureSet.IsHDFlag;
            }
        }

        private void OnNetDataFeatureSet(object pArg)
        {
            object[] objArray = pArg as object[];

            // Expects an array of [response, requester hash code]. Anything shorter is ignored.
            if (objArray == null || objArray.Length < 2)
            {
                return;
            }

            S_GetDeviceAbilitySwitch zDeviceAbilitySwitch = objArray[0] as S_GetDeviceAbilitySwitch;
            if (zDeviceAbilitySwitch == null)
            {
                return;
            }

            // objArray[1] must be a boxed int. Replies tagged with another player's hash code are
            // dropped.
            if ((int)objArray[1] != this.GetHashCode())
            {
                return;
            }

            SetFeature(zDeviceAbilitySwitch.featureSet);

            // Completes a Play call that was deferred while no feature set was known.
            if (this.m_Data.playState == LivePlayState.WaitConnect)
            {
                Play();
            }
        }

        /// <summary>
        /// 连接 通知回调
        /// </summary>
        private void ConnectCB(int pCode)
        {
            //连接错误
            if (pCode == 0 || pCode == 2 || pCode == 3 || pCode == 26)
            {
                //设备不在线处理
                OnOutLine();
            }

            // Code 5 starts the workers only if Play left the player in Connect. A late 5 in any
            // other state is just forwarded. The flip is applied after OnStart because
            // TrySetPictureDirection needs Play or Pause.
            if (pCode == 5)
            {
                //连接成功
                if (this.m_Data.playState == LivePlayState.Connect)
                {
                    //开始播放
                    OnStart();

                    //设置翻转显示
                    TrySetPictureDirection();
                }
            }

            // Runs for every code after the internal handling, so on an error code the listener
            // already sees OutLine.
            if (this.livePlayerCB != null)
            {
                try
                {
                    this.livePlayerCB(pCode);
                }
                catch (Exception e)
                {
                    LogHelper.WriteLog("LivePlayerCB error:" + e.ToString(), LogType.ERROR);
                }
            }
        }

        /// <summary>
        /// 播放状态
        /// </summary>
        public LivePlayState playState
        {
            get { return this.m_Data.playState; }
        }

        /// <summary>
        /// 播放
        /// </summary>
        public void Play()
        {
            // Connect and Play return without doing anything, and Pause resumes through OnStart
            // without reconnecting. Other states go on to initialize the connection when one still
            // exists.
            if (playState == LivePlayState.Connect)
            {
                return;
            }

            if (playState == LivePlayState.Play)
            {
                return;
            }

            if (playState == LivePlayState.Pause)
            {
                OnStart();
                return;
            }

            if (this.m_Connect != null)
            {
                // Without a feature set the request is recorded as WaitConnect, and
                // OnNetDataFeatureSet finishes it.
                if (m_FeatureSet != null)
                {
                    this.m_Connect.Init();
                    this.m_Data.playState = LivePlayState.Connect;
                }
                else
                {
                    this.m_Data.playState = LivePlayState.WaitConnect;
                }
            }
        }

        /// <summary>
        /// 开始播放
        /// </summary>
        private void OnStart()
        {
            //添加不是连接状态判断
            if (playState != LivePlayState.Pause && playState != LivePlayState.Connect)
            {
                return;
            }

            // Reached only from Connect or Pause, so a repeated success code cannot restart
            // workers that are already playing.
            this.m_Data.playState = LivePlayState.Play;

            if (this.m_Connect != null)
            {
                this.m_Connect.Start();
            }

            if (this.m_Reader != null)
            {
                this.m_Reader.Start();
            }

            if (this.m_Listen != null)
            {
                this.m_Listen.Start();
            }
        }

        /// <summary>
        /// 设备不在线
        /// </summary>
        private void OnOutLine()
        {
            // Stops the workers first, then drops them, so Play, Pause and Stop skip them from
            // then on.
            Stop();

            this.m_Connect = null;
            this.m_Listen = null;
            this.m_Reader = null;

            this.m_Data.playState = LivePlayState.OutLine;
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        public void Pause()
        {
            // Pauses the workers and then calls Stop, which stops them, removes the feature-set
            // listener and leaves playState at Stop rather than Pause.
            if (this.m_Connect != null)
            {
                this.m_Connect.Pause();
            }

            if (this.m_Reader != null)
            {
                this.m_Reader.Pause();
            }

            if (this.m_Listen != null)
            {
                this.m_Listen.Pause();
            }

            this.m_Data.playState = LivePlayState.Pause;

            Stop();
        }

        /// <summary>
        /// 截图
        /// </summary>
        public void SnapShot()
        {
            // Uses the reader directly. The reader returns without showing a dialog when it has no
            // decoder yet.
            m_Reader.SnapShot();
        }

        /// <summary>
        /// 开始录制
        /// </summary>
        public void StartRecord()
        {
            m_Reader.StartRecord();
        }

        /// <summary>
        /// 结束录制
        /// </summary>
        public void StopRecord()
        {
            m_Reader.StopRecord();
        }

        /// <summary>
        /// 开始监听
        /// </summary>
        public void StartListen()
        {
            m_Listen.Start();
        }

        /// <summary>
        /// 结束监听
        /// </summary>
        public void StopListen()
        {
            m_Listen.Stop();
        }

        /// <summary>
        /// 退出播放
        /// </summary>
        public void Stop()
        {
            // The three worker references are logged, and a dropped worker prints as empty text.
            LogHelper.WriteLog($"关闭视频：this.m_Connect：{this.m_Connect?.ToString()} this.m_Listen：{this.m_Listen?.ToString()} this.m_Reader：{this.m_Reader?.ToString()}", LogType.DEBUG);

            if (this.m_Connect != null)
            {
                this.m_Connect.Stop();
            }

            if (this.m_Listen != null)
            {
                this.m_Listen.Stop();
            }

            if (this.m_Reader != null)
            {
                this.m_Reader.Stop();
            }

            this.m_Data.playState = LivePlayState.Stop;

            // A deferred Play is no longer completed by a feature-set reply once this has run.
            EventMgr.RemoveListener(S_GetDeviceAbilitySwitch._ID, OnNetDataFeatureSet);
        }

        /// <summary>
        /// 释放所有资源
        /// </summary>
        public void Dispose()
        {
            Stop();

            // Clears the callback and marks the player OutLine, but unlike OnOutLine it keeps the
            // worker references.
            this.livePlayerCB = null;

            this.m_Data.playState = LivePlayState.OutLine;
        }

        /// <summary>
        /// 音量设置
        /// </summary>
        public int volume
        {
            // Reads and writes the listener's volume directly.
            get { return m_Listen.volume; }
            set { m_Listen.volume = value; }
        }

        /// <summary>
        /// 获取翻转显示
        /// </summary>
        private void TrySetPictureDirection()
        {
            if (playState != LivePlayState.Play && playState != LivePlayState.Pause)
            {
                return;
            }

            // Needs a device handle above 0 and a stored direction of 1 or 2. A direction of 0
            // means no flip was requested.
            if (m_Data.deviceHD <= 0)
            {
                return;
            }

            if (m_Data.pictureDirection == 0)
            {
                return;
            }

            // Direction 2 sends LENS_FLIP, and any other non-zero value sends PEN_LEVEL, both with
            // parameter 0.
            uint zDirection = m_Data.pictureDirection == 2 ? (uint)PTZ_CTRL.TY_DEV_PTZ_CTRL_LENS_FLIP : (uint)PTZ_CTRL.TY_DEV_PTZ_CTRL_PEN_LEVEL;
            try
            {
                RayNetSdk.COM_AVD_DEV_PTZ_Ctrl_Standard(m_Data.deviceHD, zDirection, 0);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.ToString(), LogType.ERROR);
            }
        }

        /// <summary>
        /// 设置画面翻转
        /// </summary>
        public void SetPictureDirection(int pDirection)
        {
            // Accepts only 1 or 2, and only when the value differs from the current one. The value
            // is also written into the cached feature set, so players created later for this
            // device start with it.
            if (pDirection == 0)
            {
                return;
            }

            if (this.m_Data.pictureDirection == pDirection)
            {
                return;
            }

            if (pDirection != 1 && pDirection != 2)
            {
                return;
            }

            //记住更改
            m_Data.pictureDirection = pDirection;

            var featureSet = DeviceMgr.GetFeatureSet(m_Data.deviceCode);
            if (featureSet != null)
            {
                featureSet.imageInversionFlag = m_Data.pictureDirection;
            }

            this.TrySetPictureDirection();
        }

        /// <summary>
        /// 设置通道号
        /// </summary>
        public void SetChannelNo(uint channelNo)
        {
            // Updates only the cached feature set's IsHDFlag and leaves m_Data.channelNo as it is,
            // which is why SetHD sets both.
            var featureSet = DeviceMgr.GetFeatureSet(m_Data.deviceCode);
            if (featureSet != null)
            {
                featureSet.IsHDFlag = channelNo;
            }
        }

        /// <summary>
        /// 获取相反的图像方向
        /// </summary>
        public int GetOppositeDirection()
        {
            if (this.m_Data.pictureDirection == 0)
            {
                return this.m_Data.pictureDirection;
            }

            // Swaps 1 and 2 and keeps 0 as 0. For example, 2 gives 1, and any other non-zero value
            // gives 2.
            return this.m_Data.pictureDirection == 2 ? 1 : 2;
        }

        /// <summary>
        /// 是否高清
        /// </summary>
        public bool isHD
        {
            // Channel 0 counts as HD, and the setter writes 1 for standard. It does not reconnect,
            // unlike SetHD.
            get { return this.m_Data.channelNo == 0; }
            set { this.m_Data.channelNo = (uint)(value ? 0 : 1); }
        }

        /// <summary>
        /// 设置成高清或者标清
        /// </summary>
        public void SetHD(bool pIsHD)
        {
            // The channel, 0 or 1, is also stored as the cached IsHDFlag, so SetFeature uses it
            // for later players of this device. RePlay then restarts the stream.
            this.m_Data.channelNo = (uint)(pIsHD ? 0 : 1);

            SetChannelNo(this.m_Data.channelNo);

            RePlay();
        }

        /// <summary>
        /// 重新播放
        /// </summary>
        public void RePlay()
        {
            // Stop leaves playState at Stop, which Play treats as needing a fresh connection Init.
            Stop();
            Play();
        }

        /// <summary>
        /// 设置静音
        /// </summary>
        public bool mute
        {
            get { return this.m_Data.mute; }
            set { this.m_Data.mute = value; }
        }

        /// <summary>
        /// 云台控制
        /// </summary>
        public void DeviceDoAction(DeviceActionType pActionType)
        {
            try
            {
                // Passes the action value straight to the SDK as the PTZ command with parameter 0.
                // SDK exceptions are logged, not rethrown.
                RayNetSdk.COM_AVD_DEV_PTZ_Ctrl_Standard(m_Data.deviceHD, (uint)pActionType, 0);
            }
            catch (Exception e)
            {
                LogHelper.WriteLog(e.ToString(), LogType.ERROR);
            }
        }
    }
}
