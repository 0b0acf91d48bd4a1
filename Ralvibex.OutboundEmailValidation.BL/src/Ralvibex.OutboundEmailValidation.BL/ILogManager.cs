/*
 * Logging contract for user choices, validation start, initial results, cancel or send, whitelist
 * hits, select-all toggles and four-eye-check verification. Two methods take a DisablePIIlog flag
 * beside a PIIString.
 */
using Ralvibex.OutboundEmailValidation.BL.Entities;
using System.Text;

namespace Ralvibex.OutboundEmailValidation.BL
{
    public interface ILogManager
    {
        void LogUserValidation(bool isChecked, string category, string AgentProcessorEmail, bool isEnabled);

        /// <summary>
        /// sb is passed by ref, so an implementation may replace the caller's StringBuilder instead
        /// of only appending to it.
        /// </summary>
        void LogInitialValidation(LogItem logItem, string AgentProcessorEmail, bool isbypassed, ref StringBuilder sb);

        void LogCancelSend(bool Cancel, string emailIdentifier, string AgentProcessorEmail, LogItem logItem);

        void LogStartValidationEvent(string EmailIdentifier, string ClientAccountName, string ToolVersion, string AgentProcessorEmail, bool DisablePIIlog, string PIIString);

        void logWhiteList(string emailIdentifier, string AgentProcessorEmail, LogItem logItem);

        void SelectAllChecked(bool Status, string AgentProcessorEmail);

        void FourEyeCheckLog(string sections, string supervisor, bool VerificationStatus, string sender, bool DisablePIIlog, string PIIString);
    }
}
