namespace Calnevio.Decoder.Enums
{
    /// <summary>
    /// 视频编码
    /// </summary>
    public enum VideoCodecType
    {
        H264,
        H265,
        Hik
    }
}
