namespace Ralvibex.OutboundEmailValidation.Logger.Models
{
    /// <summary>
    /// Log types passed to ILogger.WriteLog as int
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Written to the event log (Logger.WriteLog, type 2)
        /// </summary>
        Error = 2
    }
}
