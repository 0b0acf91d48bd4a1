/*
 * Gathers what is logged for one email: the recipient and attachment log items, the subject and
 * body log items, counts of recipients, warnings, errors, domains and attachments, timer results,
 * status strings and the ByPassEVT flags.
 */
using System.Collections.Generic;

namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// What is logged about one validated email
    /// </summary>
    public class LogItem
    {
        /// <summary>
        /// RecipientList and AttachmentList have no initializer, so they stay null until a caller
        /// assigns them.
        /// </summary>
        public List<RecipientLogItem> RecipientList { get; set; }

        public List<AttachmentLogItem> AttachmentList { get; set; }

        public SubjectLogItem SubjectLogItem { get; set; }

        public BodyLogItem BodyLogItem { get; set; }

        /// <summary>
        /// Every count is a plain int that starts at 0, and nothing here keeps the totals
        /// consistent with the lists.
        /// </summary>
        public int recipientPassedCount { get; set; }

        public int ToalWarning { get; set; }

        public int TotalError { get; set; }

        public int TotalInspectManual { get; set; }

        public int ToCcDomainCount { get; set; }

        public int BccDomainCount { get; set; }

        public int UniqueNoOfWhiteListedDomains { get; set; }

        public int UniqueNoOfBlackListedDomains { get; set; }

        public int TotalNoOfWhiteListedDomains { get; set; }

        public int TotalNoOfBlackListedDomains { get; set; }

        public int NoOfDistributionList { get; set; }

        public int NoOfAttachments { get; set; }

        public int TimerWarningCount { get; set; }

        public int TimerErrorCount { get; set; }

        /// <summary>
        /// These status fields are strings rather than bools or enums, so their allowed values
        /// depend on the code that writes them.
        /// </summary>
        public string AdvanceSearchEnabled { get; set; }

        public string AdvanceSearchOverallStatus { get; set; }

        public string KeyIdentifier { get; set; }

        /// <summary>
        /// "Y" or "N"
        /// </summary>
        public string IsCaptureRecipientDomain { get; set; }

        public string DefaultRecipientvalue { get; set; }

        public string FromDomainErrorOrWarning { get; set; }

        public string EmailOrigin { get; set; }

        public string MultipleDomainsInToCC { get; set; }

        public string CalendarInvite { get; set; }

        public string DelaySend { get; set; }

        public string ActualTimeSpent { get; set; }

        public string CalculatedReviewTime { get; set; }

        /// <summary>
        /// The five ByPassEVT flags default to false until they are set.
        /// </summary>
        public bool ByPassEVTAttachment { get; set; }

        public bool ByPassEVTRecipient { get; set; }

        public bool ByPassEVTSubject { get; set; }

        public bool ByPassEVTBody { get; set; }

        public bool ByPassEVTTool { get; set; }
    }
}
