using System;

namespace DrareTra.Contracts
{
    [Serializable]
    public enum PlayerBlockCmdEnum
    {
        /// <summary>
        /// Select's on/off value travels in PlayerBlockCmdModel.Value.
        /// </summary>
        Select, //选中
        ReOpenPlayer, //重绘播放器
        UpdateRenderRequest = ReOpenPlayer
    }

    /// <summary>
    /// 鼠标动作
    /// </summary>
    [Serializable]
    public enum MouseActionEnum
    {
        /// <summary>
        /// The explicit values keep serialised data stable, so new members must not renumber
        /// existing ones.
        /// </summary>
        None = 0,
        Down = 1,
        Up = 2,
        DoubleClick = 3,
    }

    /// <summary>
    /// 鼠标按键
    /// </summary>
    [Serializable]
    public enum MouseButtonEnum
    {
        /// <summary>
        /// The explicit values keep serialised data stable, so keep them unchanged when adding
        /// buttons.
        /// </summary>
        Left = 0,
        Middle = 1,
        Right = 2,
        XButton1 = 3,
        XButton2 = 4,
    }
}
