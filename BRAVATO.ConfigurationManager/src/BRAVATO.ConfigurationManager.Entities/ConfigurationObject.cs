/*
 * Holds one client's settings for outbound email checks as a property bag with no logic of its
 * own; every member is a plain auto-property that a builder fills in and the checks then read.
 * Flags default to false and counts to 0, so any setting left unset stays switched off. The nested
 * option, detail and matching objects and the three precheck lists start as fresh empty instances
 * and can be used without a null check. The plain string lists, ExcelHiddeninfo, EmailPlatform,
 * ReviewTime, SupervisorCheckMails and IgnoreUnexpectedHeader start null and need one.
 */
using Ralvibex.OutboundEmailValidation.BL.Entities;
using BravaTo.Searcher;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml.Linq;

namespace BRAVATO.ConfigurationManager.Entities
{
    /// <summary>
    /// Every initializer below runs per instance, so two configurations share a nested options
    /// object or list only if a caller assigns the same one to both.
    /// </summary>
    public class ConfigurationObject
    {
        #region App Configurations

        /// <summary>
        /// This variable is reads the tool version.
        /// </summary>
        public string ToolVersion { get; set; }

        /// <summary>
        /// This is the copy right text showed in copyright text subtile.
        /// </summary>
        public string CopyrightText { get; set; }

        public bool SeenDPText { get; set; } = false;

        /// <summary>
        /// Indicates weather the configuration is admin debug config or live
        /// </summary>
        public bool IsAdminBuild { get; set; }
        #endregion App Configurations
        #region Global Configurations
        /// <summary>
        /// This variable gets the Language settings
        /// </summary>
        public string LanguageCulture { get; set; }
        #endregion Global Configurations

        #region Client Configuration
        /// <summary>
        /// Keeps the client's node as an XElement, so values not copied into the typed properties
        /// can still be read from it; it is null until assigned.
        /// </summary>
        public XElement clienNode { get; set; }

        public string ClientName { get; set; }

        public string ClientAccountName { get; set; }

        public bool IsDefaultConfig { get; set; }
        #endregion Client Configuration
        #region Basic Config

        public string AuditMailbox { get; set; }

        /// <summary>
        /// Like every List&lt;string&gt; in this class except the precheck lists further down, this
        /// has no initializer and stays null until assigned, so readers must test for null before
        /// enumerating.
        /// </summary>
        public List<string> FromDomains { get; set; }

        public List<string> BlacklistsDomains { get; set; }

        public bool BlacklistDomainCheck { get; set; } = false;

        public bool BlacklistBlockError { get; set; } = false;

        public List<string> WhiteListDomains { get; set; }

        public List<string> WhiteListEmailIds { get; set; }

        #endregion Basic Config
        #region Search Manager
        public bool TextSearchEnabled { get; set; } = false;

        public bool BodySearchEnabled { get; set; } = false;

        public bool AttachmentSearchEnabled { get; set; } = false;

        public bool SubjectSearchEnabled { get; set; } = false;

        #endregion Search Manager
        #region Four Eye Check
        public bool IsFourEyeCheckRequest { get; set; } = false;

        public FourEyeCheckFeatures FourEyeCheckFeatures { get; set; } = new FourEyeCheckFeatures();

        /// <summary>
        /// Starts as an empty instance, whereas SupervisorCheckMails below, of the same type, has
        /// no initializer and starts null.
        /// </summary>
        public FourEyeCheckSupervisorDetails supervisorDetails { get; set; } = new FourEyeCheckSupervisorDetails();

        /// <summary>
        /// Stores Supervisor Mail Id mapping
        /// </summary>
        public FourEyeCheckSupervisorDetails SupervisorCheckMails { get; set; }


        #endregion Four Eye Check
        #region Mime Types
        /// <summary>
        /// These four MIME type lists are null until assigned, even when the matching check flags
        /// further down are turned on.
        /// </summary>
        public List<string> UnRestrictedMimeTypes { get; set; }
        public List<string> GraphicMimeTypes { get; set; }
        public List<string> TextSearchMimeTypes { get; set; }
        public List<string> EncryptionCheckMimeTypes { get; set; }
        #endregion Mime Types

        /// <summary>
        /// this config element determines whether to check meetings
        /// </summary>
        public bool CheckMeetings { get; set; } = false;

        /// <summary>
        /// this element determines whether to validate attachments based on un-restricted mime types
        /// </summary>
        public bool CheckUnRestrictedMimeTypes { get; set; } = false;

        /// <summary>
        /// When Prompted the graphic attachments popup will be shown for graphic files (files that generally raise problems)
        /// </summary>
        public bool CheckGraphicsAttachments { get; set; } = false;

        /// <summary>
        /// Forces graphics popup, even if they are not attached
        /// </summary>
        public bool CheckForGraphicSelectAll { get; set; }

        /// <summary>
        /// When Prompted the attachment scan popup will be shown for non unrestricted files.
        /// </summary>
        public bool CheckAttachmentsScan { get; set; } = false;

        public bool MultipleDomainBlockWarning { get; set; } = false;

        public bool MultipleRecepientsValidateAsError { get; set; } = false;

        public bool CheckForceAttachmentEncryption { get; set; } = false;

        public bool DelayEmailSending { get; set; } = false;

        /// <summary>
        /// Left at 0 when unset; it is read together with DelayEmailSending and carries no unit
        /// here.
        /// </summary>
        public int DelayEmailSendingValue { get; set; } = 0;

        /// <summary>
        /// Forces recipients popup to be shown
        /// </summary>
        public bool CheckForRecipientSelectAll { get; set; } = false;

        public bool DistributionListValidation { get; set; } = false;

        public bool CheckForFileFormatValidation { get; set; } = false;

        public string FileNameClientPseudo { get; set; }

        /// <summary>
        /// Held as a char array, the form String.Split accepts, so more than one separator can be
        /// given; it is null until set.
        /// </summary>
        public char[] SeparatorFileName { get; set; }

        public string DateFileName { get; set; }

        public string FileFormat { get; set; }

        public bool CheckFromValidation { get; set; } = false;

        public bool CheckToValidation { get; set; } = false;

        public bool CheckCCValidation { get; set; } = false;

        public bool CheckBCCValidation { get; set; } = false;

        public bool HideWhiteListedFrom { get; set; } = false;

        public bool CheckRecipientAttachmentDomain { get; set; } = false;

        public bool ForceFileNameFormatError { get; set; } = false;


        public bool EnableAuditLog { get; set; } = false;

        public bool DisablePIILog { get; set; } = false;

        public string PIIString { get; set; }

        public bool CaptureRecipientDomain { get; set; } = false;

        public string DefaultValForRecipientDomain { get; set; }

        public bool ExtractZipFiles { get; set; } = false;

        public bool AttachmentEncryptionCheck { get; set; } = false;

        #region Advance Matching...
        public bool IsAdvanceMatchingEnabled { get; set; } = false;


        public int MinTargetMatchRequired { get; set; } = 0;
        public bool AdvancedSearchRecepientsValidateAsError { get; set; } = false;


        /// <summary>
        /// Nullable, so null means no value was configured, which stays distinct from an explicit
        /// 0.
        /// </summary>
        public int? IgnoreUnexpectedHeader { get; set; } = null;

        public bool AdvancedMatchingRecipientPrecheck { get; set; } = false;
        public bool AdvancedMatchingAttahmentPrecheck { get; set; } = false;
        public bool AdvancedMatchingSubjectPrecheck { get; set; } = false;
        public bool AdvancedMatchingBodyPrecheck { get; set; } = false;
        public string AdvanceSearchByPassEVT { get; set; }
        public bool AdvanceSearchByPassEVTOnSuccess { get; set; } = false;



        public List<string> AdvanceMathingByPassListDomain { get; set; }
        public List<string> AdvanceMathingByPassListEmailIds { get; set; }
        #endregion
        /// <summary>
        /// No initializer, so the language default of 0 applies.
        /// </summary>
        public int AllowedDomainsInRecipients { get; set; }

        public bool CheckBCCDomainCount { get; set; } = false;

        public bool CheckForAttachmentsOwner { get; set; } = false;

        public bool ValidateAttachmentsOwnerAsError { get; set; } = false;

        public bool CheckForAttachmentsOwnerFourEyeCheckEnabled { get; set; } = false;

        public bool AttachmentFileSizeCheck { get; set; } = false;

        /// <summary>
        /// Stored as text rather than a number, so any size comparison needs it parsed first; it is
        /// null until set.
        /// </summary>
        public string AttachmentThresholdFileSize { get; set; }

        public bool PrecheckRecipient { get; set; } = false;
        public bool CheckByPassSubject { get; set; } = false;
        public bool CheckByPassBodyContent { get; set; } = false;

        /// <summary>
        /// Fully qualified to the BravaTo.Searcher type and created empty, so it can be read or
        /// filled without a null check.
        /// </summary>
        public BravaTo.Searcher.CatalogMaintenanceOptions CatalogMaintenanceOptions { get; set; } = new BravaTo.Searcher.CatalogMaintenanceOptions();

        public SupervisorMaintenanceOptions SupervisorMaintenanceOptions { get; set; } = new SupervisorMaintenanceOptions();

        /// <summary>
        /// These three lists start empty rather than null, so entries can be added straight away,
        /// unlike the domain and MIME lists above.
        /// </summary>
        public List<BravaTo.Searcher.PrecheckDetails> PrecheckDetailsSubject { get; set; } = new List<BravaTo.Searcher.PrecheckDetails>();

        public List<BravaTo.Searcher.PrecheckDetails> PrecheckDetailsBody { get; set; } = new List<BravaTo.Searcher.PrecheckDetails>();

        public List<BravaTo.Searcher.PrecheckDetails> PrecheckDetailsAttachment { get; set; } = new List<BravaTo.Searcher.PrecheckDetails>();

        public BypassViewDetails BodyBypassViewDetails { get; set; } = new BypassViewDetails();

        public BypassViewDetails AttachmentBypassViewDetails { get; set; } = new BypassViewDetails();

        public AdvanceMatchingDetails AttachmentMatchingDetails { get; set; } = new AdvanceMatchingDetails();
        public AdvanceMatchingDetails SubjectMatchingDetails { get; set; } = new AdvanceMatchingDetails();
        public AdvanceMatchingDetails BodyMatchingDetails { get; set; } = new AdvanceMatchingDetails();
        /// <summary>
        /// Both are set to null explicitly, so unlike the nested objects around them they must be
        /// assigned before their members are used.
        /// </summary>
        public ExcelHiddeninfo ExcelHiddeninfo { get; set; } = null;
        public List<EmailPlatform> EmailPlatform { get; set; } = null;

        /// <summary>
        /// Used to perform additional check before sending email
        /// </summary>
        public bool ReviewTimerRequired { get; set; } = false;

        /// <summary>
        /// Starts null regardless of ReviewTimerRequired; setting that flag to true does not create
        /// this object.
        /// </summary>
        public ReviewTimeDetail ReviewTime { get; set; } = null;

        public string KeyIdentifier { get; set; }

        public CompanyNameFeatures companyNameFeatures { get; set; } = new CompanyNameFeatures();

        public SearchManager searchManager { get; set; } = new SearchManager();
    }
}
