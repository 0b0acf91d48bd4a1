/*
 * Writes the text audit trail of one outbound email's validation: a start block when the dialog
 * opens, a summary of the initial checks, each confirm or unconfirm action by the agent, four-eye
 * and timer events, and a closing block with the send or cancel outcome. A single lazily created
 * instance holds one Logger, and every entry goes through the private log method to
 * Logger.WriteLog as a text entry, tagged with the agent email passed in. The userActionTime field
 * is shared between calls: the first user action or closing block written while it is empty also
 * writes a ##UserActionsStart header, and only the bypassed branch of LogInitialValidation clears
 * it again. Timestamps come from GetDateTime in UTC, formatted month first.
 */
using System;
using System.Text;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.Logger.Implementations;
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;
using System.Linq;

namespace Ralvibex.OutboundEmailValidation.BL
{
    /// <summary>
    /// This class is Singleton, this is the manager class responsible for Logging Validation
    /// and User Actions
    /// </summary>
    public class LogManager : ILogManager
    {
        /// <summary>
        /// This Logger is forget type object used to Log File
        /// </summary>
        private readonly ILogger Logger;

        /// <summary>
        /// Holds the one instance; stays null until Instance is first read.
        /// </summary>
        private static LogManager _instance;

        /// <summary>
        /// Creates the instance on first access; because the constructor is private, this property
        /// is the only way to get a LogManager, so every caller shares the same Logger and the same
        /// userActionTime.
        /// </summary>
        public static LogManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LogManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Suffixes added after the category name in LogUserValidation, e.g. category Subject with
        /// isChecked true gives '#Subject was confirmed by agent'.
        /// </summary>
        private readonly string confirmedMessage = " was confirmed by agent";
        private readonly string unconfirmedMessage = " was unconfirmed by agent";
        /// <summary>
        /// Timestamp of the first logged user action; empty means the ##UserActionsStart header has
        /// not been written yet, so LogUserValidation and LogCancelSend write it and set this
        /// field, and the bypassed branch of LogInitialValidation resets it to empty.
        /// </summary>
        private string userActionTime = string.Empty;

        private LogManager()
        {
            // Created once here and reused by every log call for the life of the singleton.
            Logger = new Ralvibex.OutboundEmailValidation.Logger.Implementations.Logger();
        }

        /// <summary>
        /// Log's User Confirmed or Unconfirmed against the Sections
        /// </summary>
        /// <param name="isChecked"></param>
        /// <param name="category"></param>
        /// <param name="AgentProcessorEmail"></param>
        /// <param name="isEnabled"></param>
        public void LogUserValidation(bool isChecked, string category, string AgentProcessorEmail, bool isEnabled)
        {
            // When isEnabled is false nothing is written, not even the user-actions header, and
            // userActionTime is left unchanged.
            if (isEnabled)
            {
                // Only the first action since the last reset writes the header; later actions see
                // the stored time and skip it.
                if (string.IsNullOrEmpty(userActionTime))
                {
                    userActionTime = GetDateTime().ToString();
                    log("##UserActionsStart:" + userActionTime, AgentProcessorEmail);
                }

                StringBuilder logBuilder = new StringBuilder();
                // Produces one line per action, for example category Body with isChecked false
                // gives '#Body was unconfirmed by agent'.
                logBuilder.Append("#" + category + (isChecked ? confirmedMessage : unconfirmedMessage));

                log(logBuilder.ToString(), AgentProcessorEmail);
            }
        }

        /// <summary>
        /// This Method Logs the Inintial Validation part, before Dialog box publishes.
        /// </summary>
        /// <param name="logItem"></param>
        /// <param name="AgentProcessorEmail"></param>
        /// <param name="isbypassed"></param>
        /// <param name="sb"></param>
        public void LogInitialValidation(LogItem logItem, string AgentProcessorEmail, bool isbypassed, ref StringBuilder sb)
        {
            // sbLog only collects the bypass flags; in the non-bypassed branch it stays empty and
            // unused.
            StringBuilder sbLog = new StringBuilder();
            // Not bypassed: the full validation summary is appended to the caller's sb and the
            // method returns early, so nothing is written to the log and userActionTime is not
            // reset here; the built text reaches the caller through the ref parameter.
            if (isbypassed == false)
            {
                sb.Append(Environment.NewLine + "##ValidationCheckInvoked:Y" + Environment.NewLine);

                sb.Append("##SummaryStart:" + GetDateTime() + Environment.NewLine);
                sb.Append("#AdvanceSearchEnabled:" + logItem.AdvanceSearchEnabled + Environment.NewLine);
                sb.Append("##AdvanceSearch Key Identifier:" + logItem.KeyIdentifier + Environment.NewLine);
                sb.Append("##Total number of recipients:" + logItem.RecipientList.Count.ToString() + Environment.NewLine);
                sb.Append("##Total Recipients found in catalog:" + logItem.recipientPassedCount.ToString() + Environment.NewLine);
                // Counts distinct domains across all recipients, including an empty domain if one
                // is present; domains a.com, a.com and an empty one give 2.
                sb.Append("#Total Number of Recipient Domains:" + logItem.RecipientList.Select(o => o.Domain).Distinct().Count() + Environment.NewLine);

                // With the capture flag exactly 'Y' the real domains are listed; any other value,
                // including null or lower-case 'y', logs DefaultRecipientvalue instead.
                if (logItem.IsCaptureRecipientDomain == "Y")
                {
                    // With capture on but no recipients, no #RecipientDomain line is written at
                    // all.
                    if (logItem.RecipientList.Count > 0)
                    {
                        sb.Append("#RecipientDomain:");
                        foreach (string item in logItem.RecipientList.Select(o => o.Domain).Distinct())
                        {
                            // Empty domains are skipped so they add no stray separators.
                            if (item != "")
                            {
                                sb.Append(item + ";");
                            }
                        }
                        // Drops the trailing separator: domains a.com and b.com give
                        // '#RecipientDomain:a.com;b.com'. If every domain was empty, sb ends with
                        // the colon and nothing is removed.
                        if (sb.ToString().EndsWith(";"))
                        {
                            sb.Remove(sb.Length - 1, 1);
                        }
                        sb.Append(Environment.NewLine);
                    }
                }
                else
                {
                    sb.Append("#RecipientDomain:" + logItem.DefaultRecipientvalue + Environment.NewLine);
                }

                sb.Append("#TotalWarnings:" + logItem.ToalWarning.ToString() + Environment.NewLine);
                sb.Append("#TotalErrors:" + logItem.TotalError.ToString() + Environment.NewLine);
                sb.Append("#TotalInspectManual:" + logItem.TotalInspectManual.ToString() + Environment.NewLine);
                sb.Append("#FromDomain:" + logItem.FromDomainErrorOrWarning + Environment.NewLine);
                sb.Append("#EmailOrigin:" + logItem.EmailOrigin + Environment.NewLine);
                sb.Append("#TotalNumberTOCCDomainsEntered:" + logItem.ToCcDomainCount.ToString() + Environment.NewLine);
                sb.Append("#TotalNumberBCCDomainsEntered:" + logItem.BccDomainCount.ToString() + Environment.NewLine);
                sb.Append("#WhiteListedDomainsEntered:" + logItem.UniqueNoOfWhiteListedDomains.ToString() + Environment.NewLine);
                sb.Append("#BlackListedDomainsEntered:" + logItem.UniqueNoOfBlackListedDomains.ToString() + Environment.NewLine);
                sb.Append("#DistributionListsEntered:" + logItem.NoOfDistributionList.ToString() + Environment.NewLine);
                sb.Append("#WhiteListedRecipientCount:" + logItem.TotalNoOfWhiteListedDomains.ToString() + Environment.NewLine);
                sb.Append("#BlackListedRecipientCount:" + logItem.TotalNoOfBlackListedDomains.ToString() + Environment.NewLine);
                sb.Append("#MultipleDomainsinToCc:" + logItem.MultipleDomainsInToCC + Environment.NewLine);
                sb.Append("#AttachmentsCount:" + logItem.NoOfAttachments.ToString() + Environment.NewLine);
                sb.Append("#CalendarInvite:" + logItem.CalendarInvite + Environment.NewLine);
                sb.Append("#DelaySend:" + logItem.DelaySend + Environment.NewLine);
                // The section header is written even when SubjectLogItem is null, leaving an empty
                // section.
                sb.Append("##SubjectValidation" + Environment.NewLine);
                if (logItem.SubjectLogItem != null)
                {
                    // Each list line joins its entries with ';' or writes 'None' when the list is
                    // empty; a warning list of W1 and W2 gives '$SubjectValidation
                    // Warnings:W1;W2'.
                    sb.Append("$SubjectValidation Success:" + (logItem.SubjectLogItem.SuccessList.Count > 0 ? string.Join(";", logItem.SubjectLogItem.SuccessList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                    sb.Append("$SubjectValidation Warnings:" + (logItem.SubjectLogItem.WarningList.Count > 0 ? string.Join(";", logItem.SubjectLogItem.WarningList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                    sb.Append("$SubjectValidation Errors:" + (logItem.SubjectLogItem.ErrorList.Count > 0 ? string.Join(";", logItem.SubjectLogItem.ErrorList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                    sb.Append("$SubjectValidation FourEyeCheck:" + (logItem.SubjectLogItem.FourEyeCheckList.Count > 0 ? string.Join(";", logItem.SubjectLogItem.FourEyeCheckList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                    sb.Append("$SubjectValidation Inspect Manually:" + (logItem.SubjectLogItem.InspectManuallyList.Count > 0 ? string.Join(";", logItem.SubjectLogItem.InspectManuallyList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                    sb.Append("#Unique Reference Value Count in catalog:" + logItem.SubjectLogItem.CountLookUpValues.ToString() + Environment.NewLine);
                    sb.Append("#Unique Reference Value:" + logItem.SubjectLogItem.UniqueReferenceValues.ToString() + Environment.NewLine);
                    // Reference values are numbered from 1 in list order, so the second entry
                    // becomes '#Reference Value2 Occurrence:...'; a null or empty list writes no
                    // such lines.
                    if (logItem.SubjectLogItem.ReferenceValues != null && logItem.SubjectLogItem.ReferenceValues.Count > 0)
                    {
                        for (int i = 0; i < logItem.SubjectLogItem.ReferenceValues.Count; i++)
                        {
                            sb.Append("#Reference Value" + (i + 1).ToString() + " Occurrence:" + logItem.SubjectLogItem.ReferenceValues[i] + Environment.NewLine);
                        }
                    }

                    sb.Append("#Total Reference Value occurrence:" + logItem.SubjectLogItem.OccuranceOfLookUpValues.ToString() + Environment.NewLine);
                    // Compared with true, so any value other than true logs 'N'.
                    sb.Append("$SubjectValidation IsPreChecked:" + (logItem.SubjectLogItem.IsPreChecked == true ? "Y" + Environment.NewLine : "N" + Environment.NewLine));
                }
                // Same layout as the subject section, built from BodyLogItem; the header is
                // written even when BodyLogItem is null.
                sb.Append("##BodyValidation" + Environment.NewLine);
                if (logItem.BodyLogItem != null)
                {
                    sb.Append("$BodyValidation Success:" + (logItem.BodyLogItem.SuccessList.Count > 0 ? string.Join(";", logItem.BodyLogItem.SuccessList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                    sb.Append("$BodyValidation Warnings:" + (logItem.BodyLogItem.WarningList.Count > 0 ? string.Join(";", logItem.BodyLogItem.WarningList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                    sb.Append("$BodyValidation Errors:" + (logItem.BodyLogItem.ErrorList.Count > 0 ? string.Join(";", logItem.BodyLogItem.ErrorList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                    sb.Append("$BodyValidation FourEyeCheck:" + (logItem.BodyLogItem.FourEyeCheckList.Count > 0 ? string.Join(";", logItem.BodyLogItem.FourEyeCheckList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                    sb.Append("$BodyValidation Inspect Manually:" + (logItem.BodyLogItem.InspectManuallyList.Count > 0 ? string.Join(";", logItem.BodyLogItem.InspectManuallyList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                    sb.Append("#Unique Reference Value Count in catalog:" + logItem.BodyLogItem.CountLookUpValues.ToString() + Environment.NewLine);
                    sb.Append("#Unique Reference Value:" + logItem.BodyLogItem.UniqueReferenceValues.ToString() + Environment.NewLine);
                    if (logItem.BodyLogItem.ReferenceValues != null && logItem.BodyLogItem.ReferenceValues.Count > 0)
                    {
                        for (int i = 0; i < logItem.BodyLogItem.ReferenceValues.Count; i++)
                        {
                            sb.Append("#Reference Value" + (i + 1).ToString() + " Occurrence:" + logItem.BodyLogItem.ReferenceValues[i] + Environment.NewLine);
                        }
                    }
                    sb.Append("#Total Reference Value occurrence:" + logItem.BodyLogItem.OccuranceOfLookUpValues.ToString() + Environment.NewLine);
                    sb.Append("$BodyValidation IsPreChecked:" + (logItem.BodyLogItem.IsPreChecked == true ? "Y" + Environment.NewLine : "N" + Environment.NewLine));
                }
                // The attachment section needs a positive NoOfAttachments and a non-empty
                // AttachmentList for entries; with a count above zero but an empty list only the
                // header is written.
                if (logItem.NoOfAttachments > 0)
                {
                    sb.Append("##AttachmentsValidation" + Environment.NewLine);
                    if (logItem.AttachmentList.Count > 0)
                    {
                        // Numbering starts at 1 and advances only after an entry is fully written,
                        // so null entries are skipped without using a number.
                        int indexAttachment = 1;
                        foreach (AttachmentLogItem attachmentLog in logItem.AttachmentList)
                        {
                            if (attachmentLog != null)
                            {
                                // A failure partway through keeps the lines already appended, adds
                                // a marker text without a line break, and leaves the index
                                // unchanged, so the next entry gets the same number.
                                try
                                {
                                    sb.Append("#Attachment" + indexAttachment.ToString() + Environment.NewLine);
                                    sb.Append("$Attachment" + indexAttachment.ToString() + " Type:" + attachmentLog.Type + Environment.NewLine);
                                    sb.Append("$Attachment" + indexAttachment.ToString() + " Success:" + (attachmentLog.SuccessList.Count > 0 ? string.Join(";", attachmentLog.SuccessList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                                    sb.Append("$Attachment" + indexAttachment.ToString() + " Warnings:" + (attachmentLog.WarningList.Count > 0 ? string.Join(";", attachmentLog.WarningList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                                    sb.Append("$Attachment" + indexAttachment.ToString() + " Errors:" + (attachmentLog.ErrorList.Count > 0 ? string.Join(";", attachmentLog.ErrorList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                                    sb.Append("$Attachment" + indexAttachment.ToString() + " FourEyeCheck:" + (attachmentLog.FourEyeCheckList.Count > 0 ? string.Join(";", attachmentLog.FourEyeCheckList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                                    sb.Append("$Attachment" + indexAttachment.ToString() + " Inspect Manually:" + (attachmentLog.InspectManuallyList.Count > 0 ? string.Join(";", attachmentLog.InspectManuallyList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                                    sb.Append("#Unique Reference Value Count in catalog:" + attachmentLog.CountLookUpValues.ToString() + Environment.NewLine);
                                    sb.Append("#Unique Reference Value:" + attachmentLog.UniqueReferenceValues.ToString() + Environment.NewLine);
                                    if (attachmentLog.ReferenceValues != null && attachmentLog.ReferenceValues.Count > 0)
                                    {
                                        for (int i = 0; i < attachmentLog.ReferenceValues.Count; i++)
                                        {
                                            sb.Append("#Reference Value" + (i + 1).ToString() + " Occurrence:" + attachmentLog.ReferenceValues[i] + Environment.NewLine);
                                        }
                                    }
                                    sb.Append("#Total Reference Value occurrence:" + attachmentLog.OccuranceOfLookUpValues.ToString() + Environment.NewLine);
                                    sb.Append("$Attachment" + indexAttachment.ToString()+ " IsPreChecked:" + (attachmentLog.IsPreChecked == true ? "Y" + Environment.NewLine : "N" + Environment.NewLine));
                                    indexAttachment++;
                                }
                                catch (Exception)
                                {
                                    sb.Append("Log Attachment Section Exception");
                                }
                            }
                        }
                    }
                }
                // Recipient details are written only when there is at least one recipient.
                if (logItem.RecipientList.Count > 0)
                {
                    sb.Append("##RecipientsValidation" + Environment.NewLine);
                    // A null overall status is logged as 'NA'.
                    sb.Append("#AdvanceSearchOverallStatus:" + (logItem.AdvanceSearchOverallStatus != null ? logItem.AdvanceSearchOverallStatus : "NA") + Environment.NewLine);
                    int indexRecipient = 1;

                    foreach (RecipientLogItem recipientLog in logItem.RecipientList)
                    {
                        if (recipientLog != null)
                        {
                            try
                            {
                                sb.Append("#Recipient" + indexRecipient.ToString() + Environment.NewLine);
                                // An empty domain writes the label with no value; otherwise the
                                // real domain is shown only when capture is 'Y', and
                                // DefaultRecipientvalue is shown in its place otherwise.
                                if (recipientLog.Domain.Length == 0)
                                {
                                    sb.Append("$Recipient" + indexRecipient.ToString() + " Recipient Domain:" + Environment.NewLine);
                                }
                                else
                                {
                                    sb.Append("$Recipient" + indexRecipient.ToString() + " Recipient Domain:" + ((recipientLog.Domain.Length > 0 && logItem.IsCaptureRecipientDomain == "Y") ? recipientLog.Domain.ToString() + Environment.NewLine : logItem.DefaultRecipientvalue + Environment.NewLine));
                                }
                                sb.Append("$Recipient" + indexRecipient.ToString() + " Warnings:" + (recipientLog.WarningList.Count > 0 ? string.Join(";", recipientLog.WarningList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                                sb.Append("$Recipient" + indexRecipient.ToString() + " Errors:" + (recipientLog.ErrorList.Count > 0 ? string.Join(";", recipientLog.ErrorList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                                sb.Append("$Recipient" + indexRecipient.ToString() + " FourEyeCheck:" + (recipientLog.FourEyeCheckList.Count > 0 ? string.Join(";", recipientLog.FourEyeCheckList.ToArray()) + Environment.NewLine : "None" + Environment.NewLine));
                                // Catalog, exact-match and pre-checked flags are each logged as Y
                                // or N.
                                sb.Append("$Recipient" + indexRecipient.ToString() + " Found in Catalog:" + (recipientLog.IsRecipientFoundInCatalog ? "Y" + Environment.NewLine : "N" + Environment.NewLine));
                                sb.Append("$Recipient" + indexRecipient.ToString() + " Exact Match:" + (recipientLog.ExactMatch ? "Y" + Environment.NewLine : "N" + Environment.NewLine));
                                sb.Append("$Recipient" + indexRecipient.ToString() + " IsPreChecked:" + (recipientLog.IsPreChecked == true ? "Y" + Environment.NewLine : "N" + Environment.NewLine));
                                indexRecipient++;
                            }
                            catch (Exception)
                            {
                                // Same recovery as the attachment loop: partial lines stay and the
                                // index is not advanced.
                                sb.Append("Log Recipient Exception");
                            }
                        }
                    }
                }
                // Closes the summary with a second UTC timestamp, then returns before the bypass
                // lines and the log call below.
                sb.Append("##SummaryEnd:" + GetDateTime() + Environment.NewLine);
                return;
            }
            else
            {
                // Bypassed: instead of a summary, the five bypass flags are collected as Y/N
                // lines; only a value of true gives Y.
                sbLog.Append("#ByPassEVTAttachment:" + ((logItem.ByPassEVTAttachment == true) ? "Y" + Environment.NewLine : "N" + Environment.NewLine));
                sbLog.Append("#ByPassEVTRecipient:" + ((logItem.ByPassEVTRecipient == true) ? "Y" + Environment.NewLine : "N" + Environment.NewLine));
                sbLog.Append("#ByPassEVTSubject:" + ((logItem.ByPassEVTSubject == true) ? "Y" + Environment.NewLine : "N" + Environment.NewLine));
                sbLog.Append("#ByPassEVTBody:" + ((logItem.ByPassEVTBody == true) ? "Y" + Environment.NewLine : "N" + Environment.NewLine));
                sbLog.Append("#ByPassEVTTool:" + ((logItem.ByPassEVTTool == true) ? "Y" + Environment.NewLine : "N" + Environment.NewLine));
            }

            // Only reached on the bypass path: the flags go after whatever the caller already put
            // in sb, the combined text is written as one entry, and userActionTime is cleared so
            // the next user action writes a new ##UserActionsStart header.
            sb.Append(sbLog);
            log(sb.ToString(), AgentProcessorEmail);
            userActionTime = string.Empty;
        }

        /// <summary>
        /// private method used to log into log file.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="AgentID"></param>
        private void log(string msg, string AgentID)
        {
            // Every entry in this class passes through here as a text-type log, with the second
            // argument handed to WriteLog as the agent identifier.
            Logger.WriteLog(msg, (int)Ralvibex.OutboundEmailValidation.Logger.Constants.LogTypes.Text, AgentID);
        }

        /// <summary>
        /// This will Log that the email is white listed and all validations were skipped,
        /// then logs the email as sent.
        /// </summary>
        /// <param name="emailIdentifier"></param>
        /// <param name="AgentProcessorEmail"></param>
        /// <param name="logItem"></param>
        public void logWhiteList(string emailIdentifier, string AgentProcessorEmail, LogItem logItem)
        {
            // Marks that validation did not run, then closes the email as sent through
            // LogCancelSend, which also writes the user-actions header if userActionTime is empty.
            log("##ValidationCheckInvoked:N", AgentProcessorEmail);
            log("##WhiteList:True- All validations skipped", AgentProcessorEmail);
            LogCancelSend(false, emailIdentifier, AgentProcessorEmail, logItem);
        }

        /// <summary>
        /// This will Log cancel information.
        /// If user cancel the email that will be handled in this method.
        /// </summary>
        /// <param name="Cancel"></param>
        /// <param name="emailIdentifier"></param>
        /// <param name="AgentProcessorEmail"></param>
        /// <param name="logItem"></param>
        public void LogCancelSend(bool Cancel, string emailIdentifier, string AgentProcessorEmail, LogItem logItem)
        {
            // The header is written here too, so a send or cancel with no earlier confirm action
            // still has a ##UserActionsStart line before the closing block; this method does not
            // clear userActionTime.
            if (string.IsNullOrEmpty(userActionTime))
            {
                userActionTime = GetDateTime().ToString();
                log("##UserActionsStart:" + userActionTime, AgentProcessorEmail);
            }
            // Writes the closing block as one entry; its 'EVT-[id]- End' marker pairs with the
            // Start marker from LogStartValidationEvent for the same emailIdentifier.
            log("#Email Status: " + (Cancel ? "Cancelled" : "Sent") + Environment.NewLine +
                "#ActualTimeSpent:" + logItem.ActualTimeSpent + Environment.NewLine +
                "#TimerWarningCount:" + logItem.TimerWarningCount.ToString() + Environment.NewLine +
                "#TimerErrorCount:" + logItem.TimerErrorCount.ToString() + Environment.NewLine +
                "#CalculatedMinimumReviewTime:" + logItem.CalculatedReviewTime + Environment.NewLine +
                "#EndTime:" + GetDateTime() + Environment.NewLine +
                "***** EVT-[" + emailIdentifier + "]- End *****" + Environment.NewLine, AgentProcessorEmail);
        }

        /// <summary>
        /// This method Logs the beginning of the Dialog box.
        /// </summary>
        /// <param name="EmailIdentifier"></param>
        /// <param name="ClientAccountName"></param>
        /// <param name="ToolVersion"></param>
        /// <param name="AgentProcessorEmail"></param>
        /// <param name="DisablePIIlog"></param>
        /// <param name="PIIString"></param>
        public void LogStartValidationEvent(string EmailIdentifier, string ClientAccountName, string ToolVersion, string AgentProcessorEmail, bool DisablePIIlog, string PIIString)
        {
            // With DisablePIIlog true, PIIString replaces the agent email in the logged text, but
            // the real email is still passed to log as the agent identifier.
            log(Environment.NewLine
                              + "******* EVT-[" + EmailIdentifier + "]- Start *******" + Environment.NewLine
                              + "#DialogStartTime-" + GetDateTime() + Environment.NewLine
                              + "#Client Account Name:" + ClientAccountName + Environment.NewLine
                              + "#Agent Processor Email:" + (DisablePIIlog ? PIIString : AgentProcessorEmail) + Environment.NewLine
                              + "#Tool Version:" + ToolVersion + Environment.NewLine + "#Email Platform:outlookdesktop", AgentProcessorEmail);
        }
        /// <summary>
        /// This will log, if user selects Select all sections button in dialog box.
        /// </summary>
        /// <param name="Status"></param>
        /// <param name="AgentID"></param>
        public void SelectAllChecked(bool Status, string AgentID)
        {
            // One line per click, with ' Confirmed' or ' Unconfirmed' after '#SelectAll'.
            log("#SelectAll" + (Status ? " Confirmed" : " Unconfirmed"), AgentID);
        }

        /// <summary>
        /// This log method will log the Fourey check information, basically Approver name is logged.
        /// With the agent email.
        /// </summary>
        /// <param name="sections"></param>
        /// <param name="supervisor"></param>
        /// <param name="VerificationStatus"></param>
        /// <param name="sender"></param>
        /// <param name="DisablePIIlog"></param>
        /// <param name="PIIString"></param>
        public void FourEyeCheckLog(string sections, string supervisor, bool VerificationStatus, string sender, bool DisablePIIlog, string PIIString)
        {
            // Writes four separate entries rather than one block.
            log("##FourEyeCheckValidation", sender);
            log("$FourEyeCheckSections: " + sections, sender);
            log("$FourEyeCheckStatus: " + (VerificationStatus ? "Successful" : "Failed"), sender);
            // The approver is named only on success, and PIIString takes its place when
            // DisablePIIlog is true; a failed check logs 'NA'.
            log("$FourEyeCheckApprover:" + (VerificationStatus ? (DisablePIIlog ? PIIString : supervisor) : "NA"), sender);
        }

        /// <summary>
        /// This log method will log the Timer information.
        /// </summary>
        /// <param name="TimeSpent"></param>
        /// <param name="LogLevel"></param>
        /// <param name="AgentID"></param>
        public void LogTimerEvent(string TimeSpent, string LogLevel, string AgentID)
        {
            // LogLevel is appended after a space, so a level of Warning gives
            // '##FourEyeCheckValidationAttempted Warning'.
            log("##FourEyeCheckValidationAttempted " + LogLevel, AgentID);
            log("#FourEyeCheckActualTimeSpent:" + TimeSpent, AgentID);
        }

        /// <summary>
        /// Get common datetime for logs.
        /// </summary>
        private string GetDateTime()
        {
            // Uses UTC, so logged times do not follow the machine's time zone.
            DateTime now = DateTime.UtcNow;
            string dd = now.Day.ToString();
            string mm = now.Month.ToString();
            string year = now.Year.ToString();
            string hh = now.Hour.ToString();
            string mi = now.Minute.ToString();
            string ss = now.Second.ToString();

            // Each one-digit part is padded with a leading zero; the year is left as is.
            if (dd.Length == 1)
            {
                dd = '0' + dd;
            }
            if (mm.Length == 1)
            {
                mm = '0' + mm;
            }
            if (hh.Length == 1)
            {
                hh = '0' + hh;
            }
            if (mi.Length == 1)
            {
                mi = '0' + mi;
            }
            if (ss.Length == 1)
            {
                ss = '0' + ss;
            }

            // Month comes first and hours run 0 to 23: month 3, day 5, hour 9, minute 7, second 3
            // give '03/05/<year> 09:07:03'.
            return mm + "/" + dd + "/" + year + " " + hh + ":" + mi + ":" + ss;
        }
    }
}
