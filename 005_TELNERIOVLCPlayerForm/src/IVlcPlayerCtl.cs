using System;
using DrareTra.Enums;
using DrareTra.Contracts;

namespace TELNERIO.VLCPlayerForm
{
    /// <summary>
    /// Control that hosts a player and republishes its state changes and callbacks to the UI.
    /// </summary>
    public interface IVlcPlayerCtl
    {
        /// <summary>
        /// Raised through InvokePlayerStateChanged so the host can report state changes that it
        /// forwards.
        /// </summary>
        event Action<PlayerStateTypeEnum> PlayerStateChanged;
        event Action<object, object> CallBackTrigger;
        /// <summary>
        /// Identifies the control; the SampleVlcPlayer wrapper passes its id to createPlayer, while
        /// SampleVlcPlayerV1 assigns its own.
        /// </summary>
        int Id { get; set; }
        bool IsPictureShow { get; set; }//图片是否显示
        bool IsSelected { get; set; }
        int PictureWidth { get; }
        int PictureHeight { get; }
        /// <summary>
        /// 播放器状态
        /// </summary>
        PlayerStateTypeEnum PlayerStateType { get; }
        /// <summary>
        /// 播放器
        /// </summary>
        IVlcPlayer VlcPlayer { get; }
        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        bool PlayUrl(string url);
        /// <summary>
        /// 停止
        /// </summary>
        void Stop();
        /// <summary>
        /// 触发播放器状态改变
        /// </summary>
        /// <param name="playerState"></param>
        void InvokePlayerStateChanged(PlayerStateTypeEnum playerState);
        /// <summary>
        /// 触发回调
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        void InvokeCallBackTrigger(object arg1, object arg2);
    }
}
