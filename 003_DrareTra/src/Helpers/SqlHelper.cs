namespace DrareTra.Helpers
{
    /// <summary>
    /// Distinguishes the user name from the password when reading stored keys.
    /// </summary>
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
        /// <summary>
        /// Members have no explicit values, so inserting one shifts the numbers of everything after
        /// it.
        /// </summary>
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
    }

    public enum SectionType
    {
        UserInfo
    }
}
