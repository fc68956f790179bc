using System;
using Calnevio.Decoder.Enums;

namespace Calnevio.Decoder.Interface
{
    /// <summary>
    /// 视频解码器：解码设备送来的帧并绘制到窗口句柄上
    /// </summary>
    public interface IVideoDecoder : IDisposable
    {
        /// <summary>
        /// 初始化视频解码器，绑定绘图窗口
        /// </summary>
        void Init(IntPtr handle, VideoDrawerType drawerType, VideoDrawSizeMode sizeMode);

        /// <summary>
        /// 解码一帧；data 仍归调用者所有，由调用者释放
        /// </summary>
        void DecodeSdFrame(IntPtr data, int length, ConnectType connectType);

        /// <summary>
        /// 截图保存为 jpg
        /// </summary>
        void SnapShot(string path);
    }
}
