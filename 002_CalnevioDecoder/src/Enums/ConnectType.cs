namespace Calnevio.Decoder.Enums
{
    /// <summary>
    /// 设备连接方式
    /// </summary>
    public enum ConnectType
    {
        Sentinel
    }
}
