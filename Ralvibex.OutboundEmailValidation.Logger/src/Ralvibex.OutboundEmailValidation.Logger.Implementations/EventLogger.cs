/*
 * Writes a message to Enterprise Library logging under the Event category, creating a new log
 * writer from configuration on every call.
 */
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;

using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Ralvibex.OutboundEmailValidation.Logger.Implementations
{
    public class EventLogger : IEventLogger
    {
        /// <summary>
        /// Writes the log.
        /// </summary>
        /// <param name="message">The message.</param>
        public void WriteLog(string message)
        {
            LogWriterFactory logWriterFactory = new LogWriterFactory();
            LogWriter writer = logWriterFactory.Create();
            // With false, an already registered static writer is replaced instead of causing an
            // exception.
            Microsoft.Practices.EnterpriseLibrary.Logging.Logger.SetLogWriter(writer, false);
            writer.Write(message, Constants.LogTypes.Event.ToString());
        }
    }
}
