namespace DrareTra.Enums
{
    /// <summary>
    /// 播放器状态
    /// </summary>
    public enum PlayerStateTypeEnum
    {
        /// <summary>
        /// The values are explicit, so stored or logged numbers stay meaningful. Add new states at
        /// the end.
        /// </summary>
        None = 0,
        Requesting = 1,    //请求
        Connecting = 2,    //连接中
        ReConnecting = 3,  //重连中
        RequestError = 4,  //请求报错
        Offline = 5,       //设备离线
        MediaParsed = 6,   //媒体已解析
        /// <summary>
        /// Play covers ordinary playback, while Living marks a live stream.
        /// </summary>
        Play = 7,          //播放中
        Living = 8,        //播放中（直播）
        PlayPaused = 9,    //播放暂停
        PlayEnd = 10,       //播放结束
        PlayError = 11,     //播放失败
        Stopping = 12,      //停止中
        StopError = 13,     //停止失败
        OpenUrlFail =14,    //打开URL失败
        MediaTimeOut = 15,  //媒体连接超时
        DecoderError = 16,  //解码错误
        NoVideoFrame = 17,  //无视频帧
        FrameLostALot =18,  //大量视频帧丢失
        /// <summary>
        /// Used to return a player to its initial state.
        /// </summary>
        ResetState = 19,    //重置
        Stopped = 20,       //已停止
        Opening = 21,       //打开中
        Buffering = 22,     //缓冲中
        registering = 23,
        unknown = 24,
        closed = 25,
        ready = 26,
        open_mediaJsonCover = 27,
        Record = 28,        //录像中
        Replay = 29,        //重新播放
        Prepare = 30,       //准备播放
        NotPlay = 31,       //无法播放
        Normal = 32,
        NullionVideo = 33,  //无视频
        NullionAudio = 34,  //无音频
        Disposed = 35,      //已释放
        NoPackageErr = 36,
        Playing_NoData = 37,
        Has_Video_ToBeShown = 38,
        Hide = 39,

        // The same states under the names that the players raise and the views test, so that a
        // handler sees what is raised.
        Default = None,
        NothingSpecial = None,
        GetUrlErr = RequestError,       //获取视频地址失败
        PlayOpenFail = RequestError,
        OffLine = Offline,
        MediaParsedChanged = MediaParsed,
        Open = Play,                    //libvlc 开始播放
        Playing = Play,
        playing = Play,
        MediaPlayerPaused = PlayPaused,
        paused = PlayPaused,
        MediaPlayerEnd = PlayEnd,
        ended = PlayEnd,
        MediaPlayerError = PlayError,
        EncounteredError = PlayError,
        EvtEncounteredError = PlayError,
        Error = PlayError,
        error = PlayError,
        stopping = Stopping,
        EvtStopping = Stopping,
        UnableOpenMRL = OpenUrlFail,    //无法打开URL
        StreamErr = OpenUrlFail,
        Lost = MediaTimeOut,            //10s没收到新的数据
        NoDataReceived = MediaTimeOut,
        Not_Have_VideoData = MediaTimeOut,
        Cantdecode = DecoderError,
        FailedOpenDecoder = DecoderError,
        Parse_ErrorOrUnsupported = DecoderError,
        MediaPlayerRefuseData = NoVideoFrame,
        VLCFrameLost = FrameLostALot,
        NetUnstable = FrameLostALot,
        MediaPlayerStopped = Stopped,
        Stop = Stopped,
        opening = Connecting,           //VLCPlayerV1 报 Connecting（libvlc 打开中）
        buffering = Buffering,
    }
}
