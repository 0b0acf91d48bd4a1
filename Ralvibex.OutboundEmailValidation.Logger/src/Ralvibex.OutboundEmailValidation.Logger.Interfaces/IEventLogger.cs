namespace Ralvibex.OutboundEmailValidation.Logger.Interfaces
{
    /// <summary>
    /// Single-message logger; unlike ILogger, it takes no type or agent mail.
    /// </summary>
    public interface IEventLogger
    {
        /// <summary>
        /// Writes the log.
        /// </summary>
        /// <param name="message">The message.</param>
        void WriteLog(string message);
    }
}
