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
        ResetState = 19     //重置
    }
}
