namespace Calnevio.Decoder.Enums
{
    /// <summary>
    /// 解码方式
    /// </summary>
    public enum VideoDecoderType
    {
        UsingGdi
    }
}
