namespace Calnevio.Decoder.Enums
{
    /// <summary>
    /// 绘图区域大小模式
    /// </summary>
    public enum VideoDrawSizeMode
    {
        Fill
    }
}
