using System;
using System.Runtime.InteropServices;
using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Interface;
using Calnevio.Decoder.StreamNormalized;
using VideoRender;

namespace Calnevio.Decoder
{
    /// <summary>
    /// 一路码流的解码器：每帧先标准化（参数集放到关键帧前面），再把整帧交给解码绘图库
    /// (stubs/VideoRender 的 Renderer 代替 FFmpeg/厂商播放库 与 Direct2D/GDI)
    /// </summary>
    internal class VideoDecoder : IVideoDecoder
    {
        private readonly VideoCodecType _codecType;
        /// <summary>
        /// 标准化器缓存参数集，所以每路码流一个；Hik 码流由厂商播放库自己解析，不做标准化
        /// </summary>
        private readonly IStreamNormalized _normalized;
        private Renderer _renderer;

        public VideoDecoder(VideoCodecType codecType)
        {
            _codecType = codecType;
            if (codecType == VideoCodecType.H264)
            {
                _normalized = new H264Normalized();
            }
            else if (codecType == VideoCodecType.H265)
            {
                _normalized = new H265Normalized();
            }
        }

        public void Init(IntPtr handle, VideoDrawerType drawerType, VideoDrawSizeMode sizeMode)
        {
            _renderer = new Renderer(_codecType.ToString(), handle, drawerType.ToString(), sizeMode.ToString());
        }

        /// <summary>
        /// connectType 所指的帧头格式不在代码中，帧按 Annex-B 码流处理
        /// </summary>
        public void DecodeSdFrame(IntPtr data, int length, ConnectType connectType)
        {
            // 拷贝到自己的缓冲区：IsNeedDecode 可能释放并替换传入的指针，而 data 由调用者释放
            var bytes = new byte[length];
            Marshal.Copy(data, bytes, 0, length);
            IntPtr frame = Marshal.AllocHGlobal(length);
            try
            {
                Marshal.Copy(bytes, 0, frame, length);
                if (_normalized != null)
                {
                    // -1: 只有参数集或 SEI，已缓存，无需解码
                    length = _normalized.IsNeedDecode(ref frame, length);
                }
                if (length >= 0)
                {
                    _renderer.Decode(frame, length);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(frame);
            }
        }

        public void SnapShot(string path)
        {
            _renderer.SnapShot(path);
        }

        public void Dispose()
        {
            _renderer?.Dispose();
            _renderer = null;
        }
    }
}
