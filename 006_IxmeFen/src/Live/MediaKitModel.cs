#pragma warning disable 0649

namespace IxmeFen.Live
{
    /// <summary> 播放状态 </summary>
    public enum LivePlayState
    {
        /// <summary> 开始 </summary>
        None,
        /// <summary> 等待连接 </summary>
        WaitConnect,
        /// <summary> 正在连接 </summary>
        Connect,
        /// <summary> 播放中 </summary>
        Play,
        /// <summary> 暂停 </summary>
        Pause,
        /// <summary> 停止 </summary>
        Stop,
        /// <summary> 离线 </summary>
        OutLine
    }

    /// <summary> 设备转动方向 </summary>
    public enum DeviceActionType
    {
        /// <summary> 向下 </summary>
        TurnDown = 0,
        /// <summary> 向右 </summary>
        TurnRight = 4,
        /// <summary> 向上</summary>
        TurnUp = 2,
        /// <summary> 向左 </summary>
        TurnLeft = 6,
        /// <summary> 停止 </summary>
        StopTurn = -1
    }

    /// <summary> 播放连接回调 </summary>
    public delegate void LivePlayerCB(int pCode);

    /// <summary> 播放器连接回调 </summary>
    public delegate void ConnectCallBack(int pCode);
}
