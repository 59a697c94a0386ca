namespace Fungus
{
    /// <summary>
    /// Categories of debug log message.
    /// </summary>
    public enum DebugLogType
    {
        /// <summary>
        /// Members are ordered by severity: Info 0, Warning 1, Error 2.
        /// </summary>
        Info,
        Warning,
        Error
    }
}
