using Calnevio.Decoder.Enums;
using Calnevio.Decoder.Interface;

namespace Calnevio.Decoder
{
    /// <summary>
    /// 视频解码器工厂
    /// </summary>
    public static class DecoderFactory
    {
        /// <summary>
        /// VideoDecoderType 只有 UsingGdi 一种，所以不影响所建的解码器
        /// </summary>
        public static IVideoDecoder CreateVideoDecoder(VideoDecoderType decoderType, VideoCodecType codecType)
        {
            return new VideoDecoder(codecType);
        }
    }
}
