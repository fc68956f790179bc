namespace DrareTra.Event
{
    /// <summary>
    /// 事件回调
    /// </summary>
    /// <param name="pArgs">参数</param>
    public delegate void EventCallBack(object pArgs);
}
