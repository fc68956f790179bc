/*
 * Enumerations used by helper code. KeyType names a user-name or password key, LogType names log
 * categories and SectionType has the single value UserInfo. The aliases at the end of LogType take
 * the values of earlier members, so LogType.WARN equals LogType.Warning.
 */
namespace DrareTra.Helpers
{
    public enum KeyType
    {
        UserName,
        Password,
    }
    /// <summary>
    /// 日志类型
    /// </summary>
    public enum LogType
    {
        Debug,
        Warning,
        Error,
        Info,
        InterFace,
        ProgromDebug,
        PlayerDebug,
        PlayerWarning,
        PlayerError,
        PlayerInfo,
        PlayerManMade,
        SensitiveWord,
        PlayerManMadeWithSW,
        VLCPlayer,
        FirstFrame,
        DeviceControl,
        KTDEBUG,
        Normal,
        Device,
        Play,
        FileAndStackTrace,
        Request,
        OperationRe,
        OperationJson,
        LoopLog,
        视频页面记录异常日志,
        多画面播放异常日志,
        LogType_Url,
        /// <summary>
        /// Values count up from Debug = 0, so Exception is 28; adding a member above this line
        /// shifts every later value.
        /// </summary>
        Exception,
        // The same categories under the names that other callers write.
        Warn = Warning,
        WARN = Warning,
        Information = Info,
        INFO = Info,
        ERROR = Error,
        ErrorLog = Error,
        LogType_Err = Error,
        DEBUG = Debug,
        LogType_Debug = Debug,
    }

    public enum SectionType
    {
        UserInfo
    }
}
