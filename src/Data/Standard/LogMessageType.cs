namespace Quarovan.WTIStability.Data.Standard.Logging
{
    /// <summary>
    /// The kind of a log message.
    /// </summary>
    public enum LogMessageType
    {
        Info,
        Warning,
        Error
    }
}
