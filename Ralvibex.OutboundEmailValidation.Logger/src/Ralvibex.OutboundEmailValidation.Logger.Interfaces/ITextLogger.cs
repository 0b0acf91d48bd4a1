/*
 * Contract for the text-file writer that Logger drives: UserMappedNTPath and IsSharedFilelocation
 * are set before WriteLog and only affect it, while the other three methods pick their own
 * folders.
 */
namespace Ralvibex.OutboundEmailValidation.Logger.Interfaces
{
    public interface ITextLogger
    {
        /// <summary>
        /// Writes the log.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="AgentMail">The AgentMail.</param>
        void WriteLog(string message, string AgentMail);
        string UserMappedNTPath { get; set; }
        bool IsSharedFilelocation { get; set; }

        void WriteLogForWeb(string message, string AgentMail);

        void WriteEvtServicesLog(string message, string AgentMail);

        void WriteLogForCatalogService(string message);
    }
}
