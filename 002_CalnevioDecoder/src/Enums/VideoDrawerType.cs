namespace Calnevio.Decoder.Enums
{
    /// <summary>
    /// 绘图方式
    /// </summary>
    public enum VideoDrawerType
    {
        Direct2D
    }
}
