namespace Ralvibex.OutboundEmailValidation.Logger.Interfaces
{
    /// <summary>
    /// Defines the contract for all logger functionality within the Logging Module
    /// and classes which inherit the <see cref="Ralvibex.OutboundEmailValidation.Logger">Logging</see> module.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Writes the log.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="type">The type.</param>
        /// <param name="AgentMail">The AgentMail.</param>
        void WriteLog(string message, int type, string AgentMail);
    }


}
