/*
 * Turns per-client XML configuration into a list of ConfigurationObject instances, one for each
 * client element the parser returns for a client id. BuildConfigurationObject asks the parser for
 * shared header values and the client elements, then fills each object field by field, handing
 * nested sections to the private helpers for prechecks, bypass views, review timers, supervisor
 * data and advanced matching. When the application settings contain the "IsWeb" key, it also
 * builds subject, body and attachment search managers through BuildSearchFeatures and
 * GetTextSearchWordsManager, which asks the parser again for the client elements to find the
 * matching account node. The parser field is the only state, and the constructor creates it.
 * Failures are handled at different levels: some helpers log and return null or zeroed values,
 * while anything thrown directly inside the main loop empties the whole result.
 */
using BravaTo.Searcher;
using BRAVATO.ConfigurationManager.Entities;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace BRAVATO.ConfigurationManager
{
    /// <summary>
    /// Implements IAppConfiguration by reading XML through the parser on every call, with no cached
    /// results. Callers therefore get the parser's current view of the configuration each time a
    /// build method runs. Every element and attribute read with FirstOrDefault().Value is
    /// effectively mandatory, because a missing one gives null and the property access throws.
    /// </summary>
    public class AppConfiguration : IAppConfiguration
    {
        /// <summary>
        /// The only dependency, assigned once in the constructor. It supplies GetToolVersion plus
        /// the tag, attribute, string and integer lookup helpers that many reads below go through.
        /// </summary>
        private readonly IXMLParser xMLParser;

        #region Node Names
        /// <summary>
        /// Each constant is the literal XML element or attribute name used in a lookup, so changing
        /// a value changes which node is read. Some names are shared on purpose across contexts:
        /// "Enabled", "ValidateAsError", "ErrorWith4EyeCheck" and "CompanyNameInputPrompt" each
        /// appear under two constants, and every constant that shares a value resolves to the same
        /// XML name.
        /// </summary>
        private const string IsAdminBuild = "IsAdminBuild";
        private const string Features = "Features";
        private const string AttachmentScan = "AttachmentScan";
        private const string ExtractZipFiles = "ExtractZipFiles";
        /// <summary>
        /// Attribute name read from several feature elements (Blacklist, MultipleDomainBlock,
        /// CheckUnRestrictedMimeTypes, ForceAttachmentEncryption, RecipientValidationResult) to
        /// fill the matching four-eye flags.
        /// </summary>
        private const string FourEyecheckEnabled = "ErrorWith4EyeCheck";
        private const string MultipleDomainBlockWarning = "MultipleDomainBlock";
        /// <summary>
        /// Used both on the MultipleDomainBlock feature element and on
        /// AdvancedMatching/RecipientValidationResult, so one constant drives two separate
        /// error-versus-warning flags.
        /// </summary>
        private const string MultipleRecepientsValidateAsError = "ValidateAsError";


        private const string ShowResultsOnUI = "ShowResults";
        private const string ReplacementText = "ReplacementText";
        private const string ReplacementPattern = "ReplacementPattern";
        private const string SurroundedText = "SurroundedText";
        private const string SurroundedCount = "SurroundedCount";
        private const string HighlightText = "HighlightText";
        private const string HighlightColor = "HighlightColor";

        private const string GraphicAttachmentCheck = "GraphicAttachmentCheck";
        private const string GraphicSelectAll = "EnableSelectAll";

        private const string UnRestrictedMimeType = "CheckUnRestrictedMimeTypes";
        private const string CheckMeetings = "CheckMeetings";
        private const string ForceEncryption = "ForceAttachmentEncryption";
        /// <summary>
        /// Child element name shared by the From, Blacklist and Whitelist lists and by the client
        /// bypass lists, each read in the scope of its own parent element.
        /// </summary>
        private const string Domain = "Domain";
        private const string NotCondition = "NotCondition";
        private const string Ignore = "Ignore";

        private const string MimeType = "MimeType";

        private const string UnRestrictedMimeTypes = "UnRestrictedMimeTypes";
        private const string GraphicAttachmentTypes = "GraphicAttachmentTypes";
        private const string TextSearchTypes = "TextSearchTypes";
        private const string EncryptionCheckTypes = "EncryptionCheckTypes";

        private const string From = "From";
        private const string Name = "Name";
        private const string Default = "Default";
        private const string AccountName = "AccountName";
        /// <summary>
        /// The constant name differs from the XML name: the value is read from the client element's
        /// "MailboxName" attribute.
        /// </summary>
        private const string AuditMailbox = "MailboxName";

        private const string Recipients = "Recipients";
        private const string FourEyeCheck = "FourEyeCheck";
        private const string SupervisorMail = "SupervisorMail";

        private const string Blacklist = "Blacklist";
        private const string BlacklistBlockError = "BlockError";
        private const string Whitelist = "Whitelist";

        private const string DelayEmail = "DelayEmailSend";
        /// <summary>
        /// Attribute on the DelayEmailSend feature element, converted with Convert.ToInt32, so it
        /// must be whole-number text such as "5".
        /// </summary>
        private const string DefaultSendDelayInMinutes = "defaultDelayValueInMinutes";
        private const string RecepientSelectAll = "RecepientSelectAllEnabled";

        private const string FileFormatValidationEnabled = "FileFormatValidation";
        private const string EnabledConstant = "Enabled";
        private const string MatchCount = "MatchCount";
        private const string SeparatorConstant = "Separator";
        private const string DateFormatConstant = "DateFormat";
        private const string FileFormatConstant = "FileFormat";
        private const string CheckFromAddressConstant = "CheckFromAddress";
        private const string CheckToAddressConstant = "CheckToAddress";
        private const string CheckCCAddressConstant = "CheckCCAddress";
        private const string CheckBCCAddressConstant = "CheckBCCAddress";
        private const string HideWhiteListedFromConstant = "HideWhiteListedFrom";
        private const string FileNameRecipientDomainCheckConstant = "FileNameRecipientDomainCheck";
        private const string BlockSendOnErrorConstant = "BlockSendOnError";
        /// <summary>
        /// Child of FileFormatValidation that gives the number of leading client-name characters
        /// used by GetPseudoNameFromDomain.
        /// </summary>
        private const string PseudoNameLengthConstant = "PseudoNameLength";

        private const string TextSearch = "TextSearch";
        private const string ReviewTimer = "ReviewTimer";
        private const string IsReviewTimerRequired = "IsReviewTimerRequired";
        private const string SearchEnabled = "Enabled";
        private const string BodySearch = "Body";
        private const string SubjectSearch = "Subject";
        private const string AttachmentSearch = "Attachment";
        /// <summary>
        /// Element name used for individual email addresses, both in the recipient whitelist and in
        /// client bypass lists.
        /// </summary>
        private const string WhiteListEmailIds = "EmailId";
        private const string Word = "Word";
        private const string MatchCase = "MatchCase";
        private const string MatchWholeWord = "MatchWholeWord";
        private const string StartsWith = "StartsWith";
        private const string EndsWith = "EndsWith";
        private const string Regex = "Regex";
        private const string EnableAuditLog = "EnableAuditLog";
        private const string CompanyNameInputPrompt = "CompanyNameInputPrompt";
        private const string TokenValidityInSeconds = "TokenValidityInSeconds";
        private const string TurnOffPIICapture = "TurnOffPIICapture";
        private const string PIIString = "PIIString";
        private const string CaptureRecipientDomain = "CaptureRecipientDomain";
        private const string DefaultValForRecipientDomain = "DefaultValForRecipientDomain";

        private const string ShowCompanyNameInputPrompt = "CompanyNameInputPrompt";
        private const string LabelTextCompanyNameInputPrompt = "LabelText";
        private const string TextBoxLabelCompanyNameInputPrompt = "TextBoxLabel";
        private const string InformationTextCompanyNameInputPrompt = "InformationText";

        private const string AttachmentEncryptionCheck = "AttachmentEncryptionCheck";

        /// <summary>
        /// Attribute on MultipleDomainBlock read with Convert.ToInt32 into
        /// AllowedDomainsInRecipients; a value such as "2" becomes 2, and non-numeric text throws.
        /// </summary>
        private const string DefaultDomainsValue = "defaultAllowedDomains";

        private const string MultipleDomainsInBCC = "CheckBCCDomain";

        private const string CheckForAttachmentsOwner = "CheckForAttachmentsOwner";
        private const string ValidateAttachmentsOwnerAsError = "ValidateAsError";
        private const string CheckForAttachmentsOwnerFourEyeCheck = "ErrorWith4EyeCheck";
        private const string AttachmentFileSizeCheck = "AttachmentFileSizeCheck";
        private const string FileSize = "FileSize";
        private const string ByPassSubject = "ByPassSubject";
        private const string ByPassBodyContent = "ByPassBodyContent";
        private const string ExcelHiddeninfo = "ExcelHiddeninfo";
        private const string DistributionListValidation = "DistributionListValidation";
        private const string ClientBypassList = "ClientBypassList";
        private const string AdvanceMatchKeywordList = "AdvanceMatchKeywordList";
        private const string AdvancedMatching = "AdvancedMatching";
        private const string SupervisorMaintenance = "SupervisorMaintenance";
        #endregion

        /// <summary>
        /// Creates the parser that every method uses, with the constant argument 0. No other state
        /// is set up here, so the instance can be reused for any number of build calls.
        /// </summary>
        public AppConfiguration(bool IsWebBrowser = false)
        {
            this.xMLParser = new XMLParser(0);
        }


        public List<ConfigurationObject> BuildConfigurationObject(int ClientID)
        {
            string ToolVersion = string.Empty;
            string CopyrightText = string.Empty;
            string AdminBuild = string.Empty;
            string langCulture = string.Empty;
            bool seenDPText = false;
            ClientConfigInfo clientConfigInfo = new ClientConfigInfo();
            List<ConfigurationObject> configurationObjects = new List<ConfigurationObject>();
            try
            {
                // One parser call returns both the header values and the list of client XML
                // elements; the client id decides which configuration the parser loads.
                clientConfigInfo = this.xMLParser.GetToolVersion(ClientID);
                ToolVersion = clientConfigInfo.Toolversion;
                CopyrightText = clientConfigInfo.CopyRight;
                AdminBuild = clientConfigInfo.IsAdminBuild;
                langCulture = clientConfigInfo.LanguageCulture;
                seenDPText = clientConfigInfo.SeenDPText;
                // A null or empty element list skips the loop, and the method returns an empty
                // list without logging.
                if (clientConfigInfo.XmlElements != null && clientConfigInfo.XmlElements.Count > 0)
                {
                    foreach (XElement clientNode in clientConfigInfo.XmlElements)
                    {
                        // Null entries are skipped silently and produce no object.
                        if(clientNode != null)
                        { 
                        ConfigurationObject configurationObject = new ConfigurationObject();

                            configurationObject.clienNode = clientNode;
                            // Exact, case-sensitive match: "Y" gives true, while "y" or "Yes" give
                            // false.
                            configurationObject.IsAdminBuild = AdminBuild == "Y";
                            configurationObject.LanguageCulture = langCulture;
                            configurationObject.ToolVersion = ToolVersion;
                            configurationObject.CopyrightText = CopyrightText;
                            configurationObject.SeenDPText = seenDPText;

                            // Pattern used by most feature flags: the first matching element under
                            // Features is compared to "Y". If the element is missing,
                            // FirstOrDefault returns null and .Value throws, which the outer catch
                            // turns into an empty result for every client.
                            configurationObject.CheckUnRestrictedMimeTypes = clientNode.Elements("Features").Elements(UnRestrictedMimeType).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.CheckAttachmentsScan = clientNode.Elements("Features").Elements(AttachmentScan).FirstOrDefault().Value.ToString() == "Y";
                            // ExtractZipFiles is an attribute of the AttachmentScan element, not
                            // an element of its own, so it depends on AttachmentScan being
                            // present.
                            configurationObject.ExtractZipFiles = clientNode.Elements("Features").Elements(AttachmentScan).Attributes(ExtractZipFiles).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.MultipleDomainBlockWarning = clientNode.Elements("Features").Elements(MultipleDomainBlockWarning).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.MultipleRecepientsValidateAsError = clientNode.Elements("Features").Elements(MultipleDomainBlockWarning).Attributes(MultipleRecepientsValidateAsError).FirstOrDefault().Value.ToString() == "Y";
                            // Convert.ToInt32 on the attribute text: "3" gives 3, a missing
                            // attribute throws on .Value, and text such as "three" throws
                            // FormatException. Either failure empties the whole result.
                            configurationObject.AllowedDomainsInRecipients = Convert.ToInt32(clientNode.Elements("Features").Elements("MultipleDomainBlock").Attributes(DefaultDomainsValue).FirstOrDefault().Value);
                            configurationObject.CheckBCCDomainCount = clientNode.Elements("Features").Elements("MultipleDomainBlock").Attributes(MultipleDomainsInBCC).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.CheckGraphicsAttachments = clientNode.Elements("Features").Elements(GraphicAttachmentCheck).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.CheckByPassSubject = clientNode.Elements("Features").Elements(ByPassSubject).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.CheckByPassBodyContent = clientNode.Elements("Features").Elements(ByPassBodyContent).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.CheckMeetings = clientNode.Elements("Features").Elements(CheckMeetings).FirstOrDefault().Value.ToString() == "Y";
                            // The From domains and the recipient lists below go through the parser
                            // helpers, each given the named parent element (From,
                            // Recipients/Blacklist, Recipients/Whitelist) as the scope to search.
                            configurationObject.FromDomains = xMLParser.GetXMLElementsByTag(Domain, clientNode.Element(From));
                            // SupervisorCheckMails here and supervisorDetails further down come
                            // from two separate GetSupervisorDetails calls on the same
                            // FourEyeCheck element, so they are distinct objects with the same
                            // content. If that call fails, both are null rather than the build
                            // failing.
                            configurationObject.SupervisorCheckMails = GetSupervisorDetails(clientNode.Element(FourEyeCheck));
                            configurationObject.BlacklistsDomains = xMLParser.GetXMLElementsByTag(Domain, clientNode.Element(Recipients).Element(Blacklist));
                            configurationObject.BlacklistDomainCheck = xMLParser.GetXMLElementAttribute(NotCondition, clientNode.Element(Recipients).Element(Blacklist));
                            configurationObject.BlacklistBlockError = xMLParser.GetXMLElementAttribute(BlacklistBlockError, clientNode.Element(Recipients).Element(Blacklist));
                            configurationObject.WhiteListDomains = xMLParser.GetXMLElementsByTag(Domain, clientNode.Element(Recipients).Element(Whitelist));
                            configurationObject.WhiteListEmailIds = xMLParser.GetXMLElementsByTag(WhiteListEmailIds, clientNode.Element(Recipients).Element(Whitelist));
                            configurationObject.UnRestrictedMimeTypes = xMLParser.GetXMLElementsByTag(MimeType, clientNode.Element(UnRestrictedMimeTypes));
                            configurationObject.EncryptionCheckMimeTypes = xMLParser.GetXMLElementsByTag(MimeType, clientNode.Element(EncryptionCheckTypes));
                            configurationObject.GraphicMimeTypes = xMLParser.GetXMLElementsByTag(MimeType, clientNode.Element(GraphicAttachmentTypes));
                            configurationObject.TextSearchMimeTypes = xMLParser.GetXMLElementsByTag(MimeType, clientNode.Element(TextSearchTypes));
                            // Attribute(...).Value throws when the attribute is absent, so Name,
                            // Default, AccountName and MailboxName are all required on every
                            // client element. ClientName must be set before the pseudo-name line,
                            // which reads it.
                            configurationObject.ClientName = clientNode.Attribute(Name).Value.ToString();
                            configurationObject.IsDefaultConfig = clientNode.Attribute(Default).Value.ToString() == "Y";
                            configurationObject.ClientAccountName = clientNode.Attribute(AccountName).Value.ToString();
                            configurationObject.AuditMailbox = clientNode.Attribute(AuditMailbox).Value.ToString();
                            configurationObject.CheckForceAttachmentEncryption = clientNode.Elements("Features").Elements(ForceEncryption).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.DelayEmailSending = clientNode.Elements("Features").Elements(DelayEmail).FirstOrDefault().Value.ToString() == "Y";
                            // The delay is stored in whole minutes from the attribute;
                            // DelayEmailSending alone decides whether the delay applies.
                            configurationObject.DelayEmailSendingValue = Convert.ToInt32(clientNode.Elements("Features").Elements(DelayEmail).Attributes(DefaultSendDelayInMinutes).FirstOrDefault().Value);
                            configurationObject.CheckForRecipientSelectAll = clientNode.Elements("Features").Elements(RecepientSelectAll).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.CheckForGraphicSelectAll = clientNode.Elements("Features").Elements(GraphicAttachmentCheck).Attributes(GraphicSelectAll).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.CheckForFileFormatValidation = clientNode.Elements("Features").Elements(FileFormatValidationEnabled).Attributes(EnabledConstant).FirstOrDefault().Value.ToString() == "Y";
                            // Relies on ClientName already being set. The PseudoNameLength text is
                            // converted to an int and passed along: with ClientName "abcdef" and
                            // length "3", the first three characters "abc" become "ABC" and then
                            // "CBA".
                            configurationObject.FileNameClientPseudo = GetPseudoNameFromDomain(configurationObject.ClientName,Convert.ToInt32(clientNode.Elements("Features").Elements(FileFormatValidationEnabled).Elements(PseudoNameLengthConstant).FirstOrDefault().Value));
                            // Each character of the Separator text becomes one array element: "-_"
                            // gives ['-', '_'], and an empty element gives an empty array.
                            configurationObject.SeparatorFileName = clientNode.Elements("Features").Elements(FileFormatValidationEnabled).Elements(SeparatorConstant).FirstOrDefault().Value.ToCharArray();
                            configurationObject.DateFileName = clientNode.Elements("Features").Elements(FileFormatValidationEnabled).Elements(DateFormatConstant).FirstOrDefault().Value.ToString();
                            configurationObject.FileFormat = clientNode.Elements("Features").Elements(FileFormatValidationEnabled).Elements(FileFormatConstant).FirstOrDefault().Value.ToString();
                            configurationObject.CheckFromValidation = clientNode.Elements("Features").Elements(CheckFromAddressConstant).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.CheckToValidation = clientNode.Elements("Features").Elements(CheckToAddressConstant).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.CheckCCValidation = clientNode.Elements("Features").Elements(CheckCCAddressConstant).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.CheckBCCValidation = clientNode.Elements("Features").Elements(CheckBCCAddressConstant).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.HideWhiteListedFrom = clientNode.Elements("Features").Elements(HideWhiteListedFromConstant).FirstOrDefault().Value.ToString() == "Y";
                            // IsFourEyeCheckRequest and FourEyeCheckFeatures.RecipientSection both
                            // read the ErrorWith4EyeCheck attribute of Recipients/Blacklist, so
                            // they always hold the same value.
                            configurationObject.IsFourEyeCheckRequest = xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Recipients).Element(Blacklist));
                            configurationObject.CheckRecipientAttachmentDomain = clientNode.Elements("Features").Elements(FileFormatValidationEnabled).Elements(FileNameRecipientDomainCheckConstant).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.ForceFileNameFormatError = clientNode.Elements("Features").Elements(FileFormatValidationEnabled).Attributes(BlockSendOnErrorConstant).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.DistributionListValidation = clientNode.Elements("Features").Elements(DistributionListValidation).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.EnableAuditLog = clientNode.Elements("Features").Elements(EnableAuditLog).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.AttachmentEncryptionCheck = clientNode.Elements("Features").Elements(AttachmentEncryptionCheck).FirstOrDefault().Value.ToString() == "Y";
                            // FourEyeCheckFeatures is written through directly, so
                            // ConfigurationObject has to create it in its own initialisation; a
                            // null there would throw and empty the result.
                            configurationObject.FourEyeCheckFeatures.RecipientSection = xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Recipients).Element(Blacklist));
                            configurationObject.FourEyeCheckFeatures.MultipleDomainSection = xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Features).Element(MultipleDomainBlockWarning));
                            configurationObject.FourEyeCheckFeatures.UnRestrictedMimeTypesSection = xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Features).Element(UnRestrictedMimeType));
                            configurationObject.FourEyeCheckFeatures.ForceAttachmentEncryptionSection = xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Features).Element(ForceEncryption));
                            configurationObject.AttachmentFileSizeCheck = clientNode.Elements("Features").Elements(AttachmentFileSizeCheck).FirstOrDefault().Value.ToString() == "Y";
                            // The threshold stays the raw attribute string; nothing here converts
                            // it or checks its units.
                            configurationObject.AttachmentThresholdFileSize = clientNode.Elements("Features").Elements(AttachmentFileSizeCheck).Attributes(FileSize).FirstOrDefault().Value;
                            // Element(TextSearch).Element(...) chains throw when TextSearch is
                            // missing, because Element returns null and the next call is made on
                            // null.
                            configurationObject.TextSearchEnabled = xMLParser.GetXMLElementAttribute(EnabledConstant, clientNode.Element(TextSearch));
                            configurationObject.BodySearchEnabled = xMLParser.GetXMLElementAttribute(EnabledConstant, clientNode.Element(TextSearch).Element(BodySearch));
                            configurationObject.AttachmentSearchEnabled = xMLParser.GetXMLElementAttribute(EnabledConstant, clientNode.Element(TextSearch).Element(AttachmentSearch));
                            configurationObject.SubjectSearchEnabled = xMLParser.GetXMLElementAttribute(EnabledConstant, clientNode.Element(TextSearch).Element(SubjectSearch));
                            configurationObject.supervisorDetails = GetSupervisorDetails(clientNode.Element(FourEyeCheck));
                            // The ReviewTimer element's IsReviewTimerRequired attribute is read
                            // again inside getDefaultTimerDetails, which fills timing values only
                            // when it is "Y".
                            configurationObject.ReviewTimerRequired = clientNode.Elements(ReviewTimer).Attributes(IsReviewTimerRequired).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.ReviewTime = getDefaultTimerDetails(ReviewTimer, clientNode);
                            configurationObject.CheckForAttachmentsOwner = clientNode.Elements("Features").Elements(CheckForAttachmentsOwner).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.ValidateAttachmentsOwnerAsError = clientNode.Elements("Features").Elements(CheckForAttachmentsOwner).FirstOrDefault().Attributes(ValidateAttachmentsOwnerAsError).FirstOrDefault().Value.ToString() == "Y";
                            // Compared to "True" with exact case, unlike the "Y" check on
                            // ValidateAsError just above: "true" or "Y" both give false here.
                            configurationObject.CheckForAttachmentsOwnerFourEyeCheckEnabled = clientNode.Elements("Features").Elements(CheckForAttachmentsOwner).FirstOrDefault().Attributes(CheckForAttachmentsOwnerFourEyeCheck).FirstOrDefault().Value.ToString() == "True";
                            // The audit-log options are attributes of the EnableAuditLog feature
                            // element. PIIString and DefaultValForRecipientDomain are kept as
                            // text, and the other two are "Y" flags.
                            configurationObject.DisablePIILog = clientNode.Elements(Features).Elements(EnableAuditLog).Attributes(TurnOffPIICapture).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.PIIString = clientNode.Elements(Features).Elements(EnableAuditLog).Attributes(PIIString).FirstOrDefault().Value.ToString();
                            configurationObject.CaptureRecipientDomain = clientNode.Elements(Features).Elements(EnableAuditLog).Attributes(CaptureRecipientDomain).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.DefaultValForRecipientDomain = clientNode.Element(Features).Elements(EnableAuditLog).Attributes(DefaultValForRecipientDomain).FirstOrDefault().Value.ToString();
                            // Each call returns a list, empty when that section's Precheck Enabled
                            // attribute is not exactly "True", so these three fields are never
                            // null after a successful build.
                            configurationObject.PrecheckDetailsSubject = getPrecheckDetails(SubjectSearch, clientNode);
                            configurationObject.PrecheckDetailsBody = getPrecheckDetails(BodySearch, clientNode);
                            configurationObject.PrecheckDetailsAttachment = getPrecheckDetails(AttachmentSearch, clientNode);
                            // Only Body and Attachment have bypass view details; bool.Parse
                            // failures inside them propagate and empty the result.
                            configurationObject.BodyBypassViewDetails = GetBypassViewDetails(BodySearch, clientNode);
                            configurationObject.AttachmentBypassViewDetails = GetBypassViewDetails(AttachmentSearch, clientNode);
                            // Precheck enable attributes use "True", not "Y"; anything else,
                            // including "true", gives false.
                            configurationObject.PrecheckRecipient = clientNode.Elements("Precheck").Elements("Recipient").Attributes("Enabled").FirstOrDefault().Value.ToString() == "True" ? true : false;
                            configurationObject.IsAdvanceMatchingEnabled = clientNode.Elements(AdvancedMatching).Attributes("Enabled").FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.KeyIdentifier = clientNode.Elements(AdvancedMatching).Attributes("KeyIdentifier").FirstOrDefault().Value.ToString();
                            // Convert.ToInt32 on the MinTargetMatchRequired attribute text;
                            // non-numeric text throws and empties the whole result.
                            configurationObject.MinTargetMatchRequired = Convert.ToInt32(clientNode.Elements(AdvancedMatching).Attributes("MinTargetMatchRequired").FirstOrDefault().Value.ToString());
                            // GetAdvanceMatchingDetails catches its own errors and returns null,
                            // so a broken AdvancedMatching section leaves these three fields null
                            // instead of failing the client.
                            configurationObject.AttachmentMatchingDetails = GetAdvanceMatchingDetails(AttachmentSearch, clientNode);
                            configurationObject.SubjectMatchingDetails = GetAdvanceMatchingDetails(SubjectSearch, clientNode);
                            configurationObject.BodyMatchingDetails = GetAdvanceMatchingDetails(BodySearch, clientNode);
                            // Catalog options also return null on failure, while supervisor
                            // maintenance options on the next line have no catch, so a broken
                            // FourEyeCheck maintenance section empties the whole result.
                            configurationObject.CatalogMaintenanceOptions = GetCatalogMaintenanceOptions("CatalogMaintenance", clientNode);
                            configurationObject.SupervisorMaintenanceOptions = GetSupervisorMaintenanceOptions(SupervisorMaintenance, clientNode);
                            configurationObject.AdvanceSearchByPassEVT = clientNode.Elements(AdvancedMatching).Elements("AdvanceSearchByPassEVT").FirstOrDefault().Value.ToString();
                            configurationObject.AdvanceSearchByPassEVTOnSuccess = clientNode.Elements(AdvancedMatching).Elements("AdvanceSearchByPassEVT").Attributes("OnSuccess").FirstOrDefault().Value.ToString() == "True" ? true : false;
                            // A nullable int chosen by the AttachmentAdvanceSearch text. "Y" with
                            // IgnoreUnexpectedHeader="2" gives 2, while "N" gives null without
                            // reading the attribute. With "Y", a missing attribute makes
                            // Convert.ToInt32(null) return 0, but non-numeric text throws.
                            configurationObject.IgnoreUnexpectedHeader =clientNode.Elements(AdvancedMatching).Elements("AttachmentAdvanceSearch").FirstOrDefault().Value.ToString() == "Y"? Convert.ToInt32(clientNode.Elements(AdvancedMatching).Elements("AttachmentAdvanceSearch").Attributes("IgnoreUnexpectedHeader").FirstOrDefault().Value): (int?)null;
                            configurationObject.AdvancedMatchingRecipientPrecheck = clientNode.Elements("Precheck").Elements("AdvancedMatchingRecipientPrecheck").Attributes("Enabled").FirstOrDefault().Value.ToString() == "True" ? true : false;
                            configurationObject.AdvancedMatchingAttahmentPrecheck = clientNode.Elements("Precheck").Elements("AdvancedMatchingAttachmentPrecheck").Attributes("Enabled").FirstOrDefault().Value.ToString() == "True" ? true : false;
                            configurationObject.AdvancedMatchingSubjectPrecheck = clientNode.Elements("Precheck").Elements("AdvancedMatchingSubjectPrecheck").Attributes("Enabled").FirstOrDefault().Value.ToString() == "True" ? true : false;
                            configurationObject.AdvancedMatchingBodyPrecheck = clientNode.Elements("Precheck").Elements("AdvancedMatchingBodyPrecheck").Attributes("Enabled").FirstOrDefault().Value.ToString() == "True" ? true : false;
                            // Reuses the "ValidateAsError" attribute name on
                            // AdvancedMatching/RecipientValidationResult, and the next line reads
                            // the four-eye flag from that same element.
                            configurationObject.AdvancedSearchRecepientsValidateAsError = clientNode.Elements(AdvancedMatching).Elements("RecipientValidationResult").Attributes(MultipleRecepientsValidateAsError).FirstOrDefault().Value.ToString() == "Y";
                            configurationObject.FourEyeCheckFeatures.AdvanceSearchRecipientSection = xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(AdvancedMatching).Element("RecipientValidationResult"));

                            // Only the presence of the "IsWeb" key is checked, not its value. The
                            // three managers are built with an empty sender and three empty lists,
                            // and the same list instances are shared by all three.
                            if (System.Configuration.ConfigurationManager.AppSettings.AllKeys.Contains("IsWeb"))
                            {
                                List<string> toDomains = new List<string>();
                                List<string> ccDomains = new List<string>();
                                List<string> bccDomains = new List<string>();
                                // The initial instance is replaced by the first
                                // BuildSearchFeatures result; it is only there so the variable is
                                // assigned.
                                ConfigurationObjectModels searchManager = new ConfigurationObjectModels();
                                {
                                    // BuildSearchFeatures returns null on failure, and that null
                                    // is stored as is. configurationObject.searchManager must
                                    // already exist, because it is written through without a
                                    // check.
                                    searchManager = this.BuildSearchFeatures(clientNode, SubjectSearch, string.Empty, toDomains, ccDomains, bccDomains, ClientID);
                                    configurationObject.searchManager.subjectSearchManager = searchManager;

                                    searchManager = this.BuildSearchFeatures(clientNode, BodySearch, string.Empty, toDomains, ccDomains, bccDomains, ClientID);
                                    configurationObject.searchManager.bodySearchManager = searchManager;

                                    searchManager = this.BuildSearchFeatures(clientNode, AttachmentSearch, string.Empty, toDomains, ccDomains, bccDomains, ClientID);
                                    configurationObject.searchManager.attachmentSearchManager = searchManager;
                                }
                            }

                            // The company-name prompt turns on when any section lists a
                            // CompanyNameCheck category with mode Required or NotRequired; other
                            // modes do not count. The flag is only ever set to true here, so the
                            // result is an OR across Subject, Body, Attachment and the bypass
                            // views.
                            if (configurationObject.PrecheckDetailsSubject!=null)
                            {
                                if (configurationObject.PrecheckDetailsSubject.Where(x => x.Category == "CompanyNameCheck" && (x.mode == "Required" || x.mode == "NotRequired")).ToList().Count > 0)
                                {
                                    configurationObject.companyNameFeatures.IsEnabled = true;
                                }
                            }
                            if(configurationObject.PrecheckDetailsBody != null)
                            {
                                if (configurationObject.PrecheckDetailsBody.Where(x => x.Category == "CompanyNameCheck" && (x.mode == "Required" || x.mode == "NotRequired")).ToList().Count > 0)
                                {
                                    configurationObject.companyNameFeatures.IsEnabled = true;
                                }
                            }
                            if (configurationObject.PrecheckDetailsAttachment != null)
                            {
                                if (configurationObject.PrecheckDetailsAttachment.Where(x => x.Category == "CompanyNameCheck" && (x.mode == "Required" || x.mode == "NotRequired")).ToList().Count > 0)
                                {
                                    configurationObject.companyNameFeatures.IsEnabled = true;
                                }
                            }
                            // Either bypass view reporting CompanyNameFound also turns on the
                            // prompt. Both objects come from GetBypassViewDetails, which throws
                            // rather than returning null.
                            if(configurationObject.BodyBypassViewDetails.CompanyNameFound || configurationObject.AttachmentBypassViewDetails.CompanyNameFound)
                            {
                                configurationObject.companyNameFeatures.IsEnabled = true;
                            }
                            // The prompt texts are read only when the prompt is on, so the
                            // CompanyNameInputPrompt element and its LabelText, TextBoxLabel and
                            // InformationText attributes are required only for those clients.
                            if (configurationObject.companyNameFeatures.IsEnabled)
                            {
                                configurationObject.companyNameFeatures.LabelText = clientNode.Elements("Features").Elements(CompanyNameInputPrompt).Attributes(LabelTextCompanyNameInputPrompt).FirstOrDefault().Value.ToString();
                                configurationObject.companyNameFeatures.TextBoxLabel = clientNode.Elements("Features").Elements(CompanyNameInputPrompt).Attributes(TextBoxLabelCompanyNameInputPrompt).FirstOrDefault().Value.ToString();
                                configurationObject.companyNameFeatures.InformationText = clientNode.Elements("Features").Elements(CompanyNameInputPrompt).Attributes(InformationTextCompanyNameInputPrompt).FirstOrDefault().Value.ToString();
                            }

                                // The object is added only after every read succeeds, so a client
                                // that throws partway through is never added before the catch
                                // clears the list.
                                configurationObject.ExcelHiddeninfo = GetExcelHiddeninfoDetails(clientNode);
                                configurationObjects.Add(configurationObject);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging happens once per build call, not per client, and the list is then
                // emptied, so an empty return can mean either "no clients" or "a client failed to
                // load".
                Logger.WriteToErrLog(ex, "BuildConfigurationObject");
                configurationObjects.Clear();
            }
            return configurationObjects;
        }

        /// <summary>
        /// The element text is compared to "Y", while the IsError and ErrorWith4EyeCheck attributes
        /// are lower-cased and compared to "true", so "True" and "TRUE" are both accepted there.
        /// There is no catch, so a missing element or attribute throws to the caller.
        /// </summary>
        private ExcelHiddeninfo GetExcelHiddeninfoDetails(XElement clientNode)
        {
             return new ExcelHiddeninfo
            {
                ExcelHidden = clientNode.Elements(Features).Elements(ExcelHiddeninfo).FirstOrDefault().Value.ToString() == "Y" ? true : false,
                ExcelHiddeninfoAsErrorWarning = clientNode.Elements(Features).Elements(ExcelHiddeninfo).Attributes("IsError").FirstOrDefault().Value.ToString().ToLower() == "true" ? true : false,
                CheckForHiddenFourEyeCheckEnabled = clientNode.Elements(Features).Elements(ExcelHiddeninfo).Attributes("ErrorWith4EyeCheck").FirstOrDefault().Value.ToString().ToLower() == "true" ? true : false
        };
        }

        /// <summary>
        /// Reads four flags from BypassView/&lt;section&gt; with bool.Parse, which accepts "True"
        /// or "true" but throws FormatException on "Y" or an empty value. A missing attribute
        /// throws on .Value. Nothing is caught here.
        /// </summary>
        private BypassViewDetails GetBypassViewDetails(string section, XElement node)
        {
           return  new BypassViewDetails
            {
                ErrorsFound = bool.Parse(node.Elements("BypassView").Elements(section).Attributes("ErrorsFound").FirstOrDefault().Value.ToString()),
                WarningsFound = bool.Parse(node.Elements("BypassView").Elements(section).Attributes("WarningsFound").FirstOrDefault().Value.ToString()),
                CompanyNameFound = bool.Parse(node.Elements("BypassView").Elements(section).Attributes("CompanyNameFound").FirstOrDefault().Value.ToString()),
                AlwaysRequireViewContent = bool.Parse(node.Elements("BypassView").Elements(section).Attributes("AlwaysRequireViewContent").FirstOrDefault().Value.ToString())

        };
        }

        /// <summary>
        /// Returns PrecheckCategory entries for a section only when Precheck/&lt;section&gt; has
        /// Enabled exactly "True". Each entry takes Category from the element text and mode from
        /// the Mode attribute. For example, &lt;PrecheckCategory
        /// Mode="Required"&gt;CompanyNameCheck&lt;/PrecheckCategory&gt; gives Category
        /// "CompanyNameCheck" and mode "Required". A missing Mode attribute throws to the caller.
        /// </summary>
        private List<PrecheckDetails> getPrecheckDetails(string section, XElement node)
        {

            List<PrecheckDetails> precheckDetails = new List<PrecheckDetails>();


            if (node.Elements("Precheck").Elements(section).Attributes("Enabled").FirstOrDefault().Value.ToString() == "True")
            {

                foreach (var xml in node.Elements("Precheck").Elements(section).Elements("PrecheckCategory"))
                {
                    PrecheckDetails details = new PrecheckDetails();
                    details.Category = xml.Value.ToString();
                    details.mode = xml.Attribute("Mode").Value.ToString();
                    precheckDetails.Add(details);
                }
            }

            return precheckDetails;
        }

        #region TextSearch Region        

        /// <summary>
        /// Picks the TextSearch section by type ("Subject", "Body" or "Attachment") and passes it,
        /// the section's Enabled flag and the client's AccountName to GetTextSearchWordsManager.
        /// Any other type returns null, and exceptions are logged and also return null.
        /// </summary>
        public ConfigurationObjectModels BuildSearchFeatures(XElement clientNode,
            string type, string FromAddress, List<string> ToDomains,
            List<string> CcDomains, List<string> BccDomains, int ClientID)
        {
            try
            {
            // The three branches differ only in the section name. AccountName is required here
            // because it is later used to find this client's node again.
            if (type == SubjectSearch)
            {
                string ralvibexName = clientNode.Attribute(AccountName).Value;
                return this.GetTextSearchWordsManager(clientNode.Elements(TextSearch).Elements(SubjectSearch),
                    SubjectSearch, xMLParser.GetXMLElementAttribute(EnabledConstant,
                    clientNode.Element(TextSearch).Element(SubjectSearch)), FromAddress,
                    ToDomains, CcDomains, BccDomains, ClientID, ralvibexName);
            }

            if (type == BodySearch)
            {
                string ralvibexName = clientNode.Attribute(AccountName).Value;
                 return this.GetTextSearchWordsManager(clientNode.Elements(TextSearch).Elements(BodySearch),
                    BodySearch, xMLParser.GetXMLElementAttribute(EnabledConstant,
                    clientNode.Element(TextSearch).Element(BodySearch)), FromAddress,
                    ToDomains, CcDomains, BccDomains, ClientID, ralvibexName);
            }

            if (type == AttachmentSearch)
            {
                string ralvibexName = clientNode.Attribute(AccountName).Value;
                // The literal "Enabled" equals EnabledConstant, so this branch reads the same
                // attribute as the other two.
                return this.GetTextSearchWordsManager(clientNode.Elements(TextSearch).Elements(AttachmentSearch),
                    AttachmentSearch, xMLParser.GetXMLElementAttribute("Enabled", clientNode.Element(TextSearch).Element(AttachmentSearch)), FromAddress,
                    ToDomains, CcDomains, BccDomains, ClientID, ralvibexName);
            }

            return null;           
            }
            catch (Exception ex)
            {
                Logger.WriteToErrLog(ex, "BuildSearchFeatures");
                return null;
            }

        }

        /// <summary>
        /// Takes the first length characters (capped at the string length), upper-cases them with
        /// the current culture and reverses them. "abcdef" with 4 gives "DCBA", and "ab" with 10
        /// gives "BA". A negative length makes Substring throw, and so does a null domain.
        /// </summary>
        private string GetPseudoNameFromDomain(string domain, int length)
        {
            char[] chars = domain.Substring(0, Math.Min(length, domain.Length)).ToUpper().ToCharArray();
            Array.Reverse(chars);

            return new string(chars);
        }

        /// <summary>
        /// Builds one search manager for a section: the recipient data and enable flag, then one
        /// WordValidator per non-empty Word element and one RegexValidator per non-empty Regex
        /// element, then the advance search validator for the node whose AccountName matches. Any
        /// exception returns null, and the partly built manager is discarded.
        /// </summary>
        private ConfigurationObjectModels GetTextSearchWordsManager(IEnumerable<XElement> xElements, string type,
            bool enabled, string FromAddress, List<string> ToDomains,
            List<string> CcDomains, List<string> BccDomains, int ClientID, string accountName = "")
        {
            ConfigurationObjectModels _eVTSearchManager = new ConfigurationObjectModels();
            try
            {
                // The passed list references are stored directly, so the caller and the manager
                // share the same list objects.
                _eVTSearchManager.RecipientData.EmailFrom = FromAddress;
                _eVTSearchManager.RecipientData.RecipientTo = ToDomains;
                _eVTSearchManager.RecipientData.RecipientCC = CcDomains;
                _eVTSearchManager.RecipientData.RecipientBCC = BccDomains;
                _eVTSearchManager.Type = type;
                _eVTSearchManager.Enabled = enabled;

                #region WordValidators

                // Reads Word children of every element in the sequence, so repeated section
                // elements contribute validators in document order. Elements with empty text are
                // skipped, and the remaining attributes are read through the parser helpers.
                foreach (XElement xml in xElements.Elements(Word))
                {
                    if (!string.IsNullOrEmpty(xml.Value))
                    {
                        _eVTSearchManager.WordValidators.Add(new WordValidator
                        {
                            MatchCase = xMLParser.GetXMLElementAttribute(MatchCase, xml),
                            MatchWholeWord = xMLParser.GetXMLElementAttribute(MatchWholeWord, xml),
                            StartsWith = xMLParser.GetXMLElementAttribute(StartsWith, xml),
                            EndsWith = xMLParser.GetXMLElementAttribute(EndsWith, xml),
                            FourEyeCheck = xMLParser.GetXMLElementAttribute(FourEyeCheck, xml),
                            isEnabled = xMLParser.GetXMLElementAttribute(EnabledConstant, xml),
                            ValidateAsError = xMLParser.GetXMLElementAttribute("ValidateAsError", xml),
                            ReplacementText = xMLParser.GetXMLElementAttributeString(ReplacementText, xml),
                            ShowResultsOnUI = xMLParser.GetXMLElementAttribute(ShowResultsOnUI, xml),
                            Word = xml.Value,
                            SurroundedText = xMLParser.GetXMLElementAttribute(SurroundedText, xml),
                            SurroundedCount = xMLParser.GetXMLElementAttributeInteger(SurroundedCount, xml),
                            HighlightColor = xMLParser.GetXMLElementAttributeString(HighlightColor, xml),
                            HighlightText = xMLParser.GetXMLElementAttribute(HighlightText, xml),
                            IgnoreList = xMLParser.GetXMLElementAttributeString(Ignore, xml) 
                        });
                    }
                }

                #endregion WordValidators

                #region RegexValadators

                // Each regex is keyed by its required Name attribute and compiled from the trimmed
                // element text with Multiline, so ^ and $ match at line breaks. A missing Name or
                // an invalid pattern (ArgumentException) throws and makes the method return null.
                foreach (XElement xml in xElements.Elements(Regex))
                {
                    if (!string.IsNullOrEmpty(xml.Value))
                    {
                        _eVTSearchManager.RegexValidators.Add(new RegexValidator
                        {
                            RegexValue = new KeyValuePair<string, System.Text.RegularExpressions.Regex>(xml.Attribute(Name).Value,
                          new System.Text.RegularExpressions.Regex(xml.Value.Trim(), RegexOptions.Multiline)),
                            FourEyeCheck = xMLParser.GetXMLElementAttribute(FourEyeCheck, xml),
                            isEnabled = xMLParser.GetXMLElementAttribute(EnabledConstant, xml),
                            MatchCount = xMLParser.GetXMLElementAttributeInteger(MatchCount, xml),
                            ValidateAsError = xMLParser.GetXMLElementAttribute("ValidateAsError", xml),
                            ReplacementText = xMLParser.GetXMLElementAttributeString(ReplacementText, xml),
                            ReplacementPattern = xMLParser.GetXMLElementAttributeString(ReplacementPattern, xml),
                            ShowResultsOnUI = xMLParser.GetXMLElementAttribute(ShowResultsOnUI, xml),
                            IgnoreList = xMLParser.GetXMLElementAttributeString(Ignore, xml),
                            SurroundedText = xMLParser.GetXMLElementAttribute(SurroundedText, xml),
                            SurroundedCount = xMLParser.GetXMLElementAttributeInteger(SurroundedCount, xml),
                            HighlightColor = xMLParser.GetXMLElementAttributeString(HighlightColor, xml),
                            HighlightText = xMLParser.GetXMLElementAttribute(HighlightText, xml)
                        });
                    }
                }

                #endregion RegexValadators

                #region AdvancedMatchingConfig
                // The parser is asked for the client elements again here, instead of using the
                // node already at hand, to find the one whose AccountName equals accountName. If
                // several nodes match, the last one wins. If none match, AdvanceSearchValidator is
                // not assigned by this code.
                ClientConfigInfo clientConfigInfo = this.xMLParser.GetToolVersion(ClientID);

                if (clientConfigInfo.XmlElements != null && clientConfigInfo.XmlElements.Count > 0)
                {
                    foreach (XElement clientNode in clientConfigInfo.XmlElements)
                    {
                        // Reading AccountName on each node throws if any non-null node lacks it,
                        // which sends the method to its catch.
                        if(clientNode != null && clientNode.Attribute(AccountName).Value == accountName)
                        {
                            _eVTSearchManager.AdvanceSearchValidator = GetAdvanceSearchValidator(type, clientNode);
                        }
                    }
                }
                // The matched account name is recorded only when a validator exists.
                if(_eVTSearchManager.AdvanceSearchValidator != null )
                {
                    _eVTSearchManager.AdvanceSearchValidator.SelectedClientNode = accountName;
                }
              


                #endregion AdvancedMatchingConfig
            }
            catch (Exception ex)
            {
                // Returns null instead of the partial manager, so callers must handle a null
                // search manager.
                Logger.WriteToErrLog(ex, "GetTextSearchWordsManager");
                return null;
            }
            return _eVTSearchManager;
        }

        #endregion TextSearch Region

        #region FourEyeCheckOutlook

        /// <summary>
        /// Reads TokenValidityInSeconds as an int, then one SupervisorDetails per SupervisorMail
        /// child, with Id as the code and the element text trimmed as the name.
        /// MapSupervisorDetailFromFile is a "Y" flag. A null node, a missing attribute or
        /// non-numeric token text is logged and gives null.
        /// </summary>
        private FourEyeCheckSupervisorDetails GetSupervisorDetails(XElement clientNode)
        {
            try
            {
                FourEyeCheckSupervisorDetails fourEyeCheckSupervisorDetails = new FourEyeCheckSupervisorDetails();
                var supervisorDetails = clientNode.Elements(SupervisorMail);
                fourEyeCheckSupervisorDetails.tokenValidityInSeconds = Convert.ToInt32(clientNode.Attribute(TokenValidityInSeconds).Value);
                foreach (XElement xml in supervisorDetails)
                {
                    fourEyeCheckSupervisorDetails.SupervisorDetails.Add(new SupervisorDetails()
                    {
                        SupervisorCode = xml.Attribute("Id").Value,
                        SupervisorName = xml.Value.TrimStart().TrimEnd()
                    });
                }
                fourEyeCheckSupervisorDetails.MapSupervisorDetailFromFile = clientNode.Attributes("MapSupervisorDetailFromFile").FirstOrDefault().Value.ToString() == "Y";
                return fourEyeCheckSupervisorDetails;
            }
            catch (Exception ex)
            {
                Logger.WriteToErrLog(ex, "GetTextSearchWordsManager");
                return null;
            }

        }
        #endregion

        #region Review Timer

        /// <summary>
        /// Fills review timings only when the ReviewTimer element's IsReviewTimerRequired is "Y";
        /// otherwise it returns a default ReviewTimeDetail. That check sits outside the try, so a
        /// missing ReviewTimer element throws to the caller.
        /// </summary>
        private ReviewTimeDetail getDefaultTimerDetails(string section, XElement node)
        {
            ReviewTimeDetail details = new ReviewTimeDetail();

            if (node.Elements(section).Attributes(IsReviewTimerRequired).FirstOrDefault().Value.ToString() == "Y")
            {
                try
                {
                    // Some reads go through section and others through the literal "ReviewTimer";
                    // they reach the same element because the only caller passes ReviewTimer.
                    // DoubleConvert turns unparseable text into 0, so only a missing child element
                    // reaches the catch.
                    details.FromAddressRequiredTime = DoubleConvert(node.Elements(section).Elements("FromAddressRequiredTime").FirstOrDefault().Value);
                    details.RecipientRequiredTime = DoubleConvert(node.Elements("ReviewTimer").Elements("RecipientRequiredTime").FirstOrDefault().Value);
                    details.BodyRequiredTime = DoubleConvert(node.Elements("ReviewTimer").Elements("EmailBodyRequiredTime").FirstOrDefault().Value);
                    details.SubjectRequiredTime = DoubleConvert(node.Elements("ReviewTimer").Elements("SubjectRequiredTime").FirstOrDefault().Value);
                    details.AttachmentRequiredTime = DoubleConvert(node.Elements("ReviewTimer").Elements("AttachmentRequiredTime").FirstOrDefault().Value);
                    details.GraphicsRequiredTime = DoubleConvert(node.Elements("ReviewTimer").Elements("GraphicsRequiredTime").FirstOrDefault().Value);
                    details.ButtonDisplayTime = DoubleConvert(node.Elements("ReviewTimer").Elements("ButtonDisplayTime").FirstOrDefault().Value);
                    details.PenaltyTime = DoubleConvert(node.Elements("ReviewTimer").Elements("PenaltyTime").FirstOrDefault().Value);
                    // Math.Truncate drops the fraction toward zero: "3.9" gives 3 and "-2.5" gives
                    // -2.
                    details.ErrorReviewThreshold = Math.Truncate(DoubleConvert(node.Elements("ReviewTimer").Elements("ErrorReviewThreshold").FirstOrDefault().Value));
                    details.WarningReviewThreshold = Math.Truncate(DoubleConvert(node.Elements("ReviewTimer").Elements("WarningReviewThreshold").FirstOrDefault().Value));
                    details.LinkURL = node.Elements("ReviewTimer").Elements("LinkURL").FirstOrDefault().Value;
                    details.DataPrivacyRequiredTime = DoubleConvert(node.Elements(section).Elements("NavigationFinalapproval").FirstOrDefault().Value);
                    details.AttachmentTimerSizeThreshhold = DoubleConvert(node.Elements(section).Elements("AttachmentTimerSizeThreshhold").FirstOrDefault().Value);
                    details.LargeAttachmentRequiredTime = DoubleConvert(node.Elements(section).Elements("LargeAttachmentRequiredTime").FirstOrDefault().Value);
                    details.ExpectedReviewUpperThreshold = DoubleConvert(node.Elements(section).Elements("ExpectedReviewUpperThreshold").FirstOrDefault().Value);
                    details.IsEnableReviewThreshold = node.Elements(section).Attributes("IsEnableReviewThreshold").FirstOrDefault().Value.ToString() == "Y";
                }
                catch (Exception ex)
                {
                    // On a missing child element, every numeric field is reset to 0 and LinkURL
                    // gets a fixed fallback link. IsEnableReviewThreshold is not reset; it is the
                    // last assignment, so after a failure it keeps its default.
                    details.FromAddressRequiredTime = 0;
                    details.RecipientRequiredTime = 0;
                    details.BodyRequiredTime = 0;
                    details.SubjectRequiredTime = 0;
                    details.AttachmentRequiredTime = 0;
                    details.GraphicsRequiredTime = 0;
                    details.ButtonDisplayTime = 0;
                    details.PenaltyTime = 0;
                    details.ErrorReviewThreshold = 0;
                    details.WarningReviewThreshold = 0;
                    details.LinkURL = "https://learning.example/course/review";
                    details.DataPrivacyRequiredTime = 0;
                    details.AttachmentTimerSizeThreshhold = 0;
                    details.LargeAttachmentRequiredTime = 0;
                    details.ExpectedReviewUpperThreshold = 0;
                    Logger.WriteToErrLog(ex, "GetTextSearchWordsManager");
                }
            }
            return details;
        }

        #endregion

        #region AdvanceSearch
        /// <summary>
        /// Reads AdvancedMatching/&lt;section&gt; attributes. Flags use bool.Parse, so they must be
        /// true/false text, and the two colours stay strings. Any missing or unparseable attribute
        /// is logged and null is returned.
        /// </summary>
        private AdvanceMatchingDetails GetAdvanceMatchingDetails(string section, XElement node)
        {
            try
            {
                return new AdvanceMatchingDetails
                {
                    Enabled = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("Enabled").FirstOrDefault().Value.ToString()),
                    TargetSearch = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("TargetSearch").FirstOrDefault().Value.ToString()),
                    ValidateTargetSearchAsError = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("ValidateTargetSearchAsError").FirstOrDefault().Value.ToString()),
                    TargetSearchFourEyeCheck = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("TargetSearchFourEyeCheck").FirstOrDefault().Value.ToString()),
                    HighlightTargetSearchText = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("HighlightTargetSearchText").FirstOrDefault().Value.ToString()),
                    HighlightCatalogLable = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("HighlightCatalogLable").FirstOrDefault().Value.ToString()),
                    HighlightTargetSearchColor = node.Elements(AdvancedMatching).Elements(section).Attributes("HighlightTargetSearchColor").FirstOrDefault().Value.ToString(),
                    TargetSearchShowResults = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("TargetSearchShowResults").FirstOrDefault().Value.ToString()),
                    UnExpectedSearch = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("UnExpectedSearch").FirstOrDefault().Value.ToString()),
                    ValidateUnExpectedSearchAsError = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("ValidateUnExpectedSearchAsError").FirstOrDefault().Value.ToString()),
                    UnExpectedSearchFourEyeCheck = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("UnExpectedSearchFourEyeCheck").FirstOrDefault().Value.ToString()),
                    HighlightUnexpectedSearchText = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("HighlightUnexpectedSearchText").FirstOrDefault().Value.ToString()),
                    HighlightUnexpectedSearchColor = node.Elements(AdvancedMatching).Elements(section).Attributes("HighlightUnexpectedSearchColor").FirstOrDefault().Value.ToString(),
                    UnexpectedSearchShowResults = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("UnexpectedSearchShowResults").FirstOrDefault().Value.ToString()),
                };
            }
            catch (Exception ex)
            {
                Logger.WriteToErrLog(ex, "GetAdvanceMatchingDetails");
                return null;
            }

        }
        /// <summary>
        /// Reads connection settings from AdvancedMatching/&lt;section&gt; child elements. Port and
        /// CatalogFormat use Convert.ToInt32 and throw on bad text, while the update frequency uses
        /// DoubleConvert and falls back to 0. Username and Password are copied as element text. Any
        /// failure is logged and null is returned.
        /// </summary>
        private CatalogMaintenanceOptions GetCatalogMaintenanceOptions(string section, XElement node)
        {
            try
            {
                return new CatalogMaintenanceOptions
                {
                    ClientAccountName = node.Attribute(AccountName).Value.ToString(),
                    ClinetName = node.Attribute(Name).Value.ToString(),
                    CatalogConnectionType = node.Elements(AdvancedMatching).Elements(section).Elements("ConnectionType").FirstOrDefault().Value.ToString(),
                    URL = node.Elements(AdvancedMatching).Elements(section).Elements("URL").FirstOrDefault().Value.ToString(),
                    Path = node.Elements(AdvancedMatching).Elements(section).Elements("Path").FirstOrDefault().Value.ToString(),
                    Server = node.Elements(AdvancedMatching).Elements(section).Elements("Server").FirstOrDefault().Value.ToString(),
                    Port = Convert.ToInt32(node.Elements(AdvancedMatching).Elements(section).Elements("Port").FirstOrDefault().Value.ToString()),
                    Username = node.Elements(AdvancedMatching).Elements(section).Elements("Username").FirstOrDefault().Value.ToString(),
                    Password = node.Elements(AdvancedMatching).Elements(section).Elements("Password").FirstOrDefault().Value.ToString(),
                    CatalogUpateFrequency = DoubleConvert(node.Elements(AdvancedMatching).Elements(section).Elements("CatalogUpateFrequency").FirstOrDefault().Value.ToString()),
                    CatalogFormat = Convert.ToInt32(node.Elements(AdvancedMatching).Elements(section).Elements("CatalogFormat").FirstOrDefault().Value.ToString()),
                    CatalogFileEncryption = node.Elements(AdvancedMatching).Elements(section).Elements("CatalogFileEncryption").FirstOrDefault().Value.ToString() == "Y" ? true : false,
                    DownloadLatestCatalog = node.Elements(AdvancedMatching).Elements(section).Elements("DownloadLatestCatalog").FirstOrDefault().Value.ToString() == "Y" ? true : false,
                    IsASEnabled = node.Elements(AdvancedMatching).Attributes("Enabled").FirstOrDefault().Value.ToString() == "Y" ? true : false,
                };
            }
            catch (Exception ex)
            {
                Logger.WriteToErrLog(ex, "GetCatalogMaintenanceOptions");
                return null;
            }

        }

        /// <summary>
        /// Reads FourEyeCheck/&lt;section&gt; child elements, which are matched exactly as spelled
        /// (for example "SupervisorUpateFrequency"). The update frequency goes through
        /// DoubleConvert, so bad text gives 0, but there is no catch, so a missing FourEyeCheck
        /// element or child throws to BuildConfigurationObject and empties its result.
        /// </summary>
        private SupervisorMaintenanceOptions GetSupervisorMaintenanceOptions(string section, XElement node)
        {
            return new SupervisorMaintenanceOptions
            {
                ClientAccountName = node.Attribute(AccountName).Value.ToString(),
                ClinetName = node.Attribute(Name).Value.ToString(),
                MapSupervisorDetailFromFile = node.Element(FourEyeCheck).Attributes("MapSupervisorDetailFromFile").FirstOrDefault().Value.ToString() == "Y" ? true : false,
                CatalogConnectionType = node.Element(FourEyeCheck).Elements(section).Elements("ConnectionType").FirstOrDefault().Value.ToString(),
                URL = node.Element(FourEyeCheck).Elements(section).Elements("URL").FirstOrDefault().Value.ToString(),
                Path = node.Element(FourEyeCheck).Elements(section).Elements("Path").FirstOrDefault().Value.ToString(),
                Username = node.Element(FourEyeCheck).Elements(section).Elements("Username").FirstOrDefault().Value.ToString(),
                Password = node.Element(FourEyeCheck).Elements(section).Elements("Password").FirstOrDefault().Value.ToString(),
                SupervisorFileUpdateFrequency = DoubleConvert(node.Element(FourEyeCheck).Elements(section).Elements("SupervisorUpateFrequency").FirstOrDefault().Value.ToString()),
                SupervisorFileEncryption = node.Element(FourEyeCheck).Elements(section).Elements("SupervisorFileFileEncryption").FirstOrDefault().Value.ToString() == "Y" ? true : false,
                DownloadLatestSupervisorFile = node.Element(FourEyeCheck).Elements(section).Elements("DownloadLatestSupervisorFile").FirstOrDefault().Value.ToString() == "Y" ? true : false,
            };


        }


        /// <summary>
        /// AttachmentEnabled, SubjectEnabled and BodyEnabled all read the Enabled attribute of the
        /// same AdvancedMatching/&lt;section&gt;, so for section "Subject" all three take the
        /// Subject value. There is no catch; failures go up to GetTextSearchWordsManager, which
        /// returns null. The nested catalog options may be null on their own failure.
        /// </summary>
        private AdvanceSearchValidator GetAdvanceSearchValidator(string section, XElement node)
        {
            return new AdvanceSearchValidator
            {
                AdvancedMatchingEnabled = node.Elements(AdvancedMatching).Attributes("Enabled").FirstOrDefault().Value.ToString(),
                AdvancedMatchKeyIdentifier = node.Elements(AdvancedMatching).Attributes("KeyIdentifier").FirstOrDefault().Value.ToString(),
                MinTargetMatchRequired = Convert.ToInt32(node.Elements(AdvancedMatching).Attributes("MinTargetMatchRequired").FirstOrDefault().Value.ToString()),
                AttachmentEnabled = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("Enabled").FirstOrDefault().Value.ToString()),
                SubjectEnabled = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("Enabled").FirstOrDefault().Value.ToString()),
                BodyEnabled = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("Enabled").FirstOrDefault().Value.ToString()),
                TargetSearch = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("TargetSearch").FirstOrDefault().Value.ToString()),
                ValidateTargetSearchAsError = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("ValidateTargetSearchAsError").FirstOrDefault().Value.ToString()),
                TargetSearchFourEyeCheck = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("TargetSearchFourEyeCheck").FirstOrDefault().Value.ToString()),
                HighlightTargetSearchText = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("HighlightTargetSearchText").FirstOrDefault().Value.ToString()),
                HighlightCatalogLable = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("HighlightCatalogLable").FirstOrDefault().Value.ToString()),
                HighlightTargetSearchColor = node.Elements(AdvancedMatching).Elements(section).Attributes("HighlightTargetSearchColor").FirstOrDefault().Value.ToString(),
                TargetSearchShowResults = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("TargetSearchShowResults").FirstOrDefault().Value.ToString()),
                UnExpectedSearch = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("UnExpectedSearch").FirstOrDefault().Value.ToString()),
                ValidateUnExpectedSearchAsError = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("ValidateUnExpectedSearchAsError").FirstOrDefault().Value.ToString()),
                UnExpectedSearchFourEyeCheck = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("UnExpectedSearchFourEyeCheck").FirstOrDefault().Value.ToString()),
                HighlightUnexpectedSearchText = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("HighlightUnexpectedSearchText").FirstOrDefault().Value.ToString()),
                HighlightUnexpectedSearchColor = node.Elements(AdvancedMatching).Elements(section).Attributes("HighlightUnexpectedSearchColor").FirstOrDefault().Value.ToString(),
                UnexpectedSearchShowResults = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("UnexpectedSearchShowResults").FirstOrDefault().Value.ToString()),
                IgnoreUnexpectedHeader = node.Elements(AdvancedMatching).Elements("AttachmentAdvanceSearch").FirstOrDefault().Value.ToString() == "Y"? Convert.ToInt32(node.Elements(AdvancedMatching).Elements("AttachmentAdvanceSearch").Attributes("IgnoreUnexpectedHeader").FirstOrDefault().Value): (int?)null,
                IsBasicSearchEnabled = bool.Parse(node.Elements(AdvancedMatching).Elements(section).Attributes("IsBasicSearchEnabled").FirstOrDefault().Value.ToString()),
                AdvanceSearchByPassEVT = node.Elements(AdvancedMatching).Elements("AdvanceSearchByPassEVT").FirstOrDefault().Value.ToString(),
                AdvanceSearchByPassEVTOnSuccess = node.Elements(AdvancedMatching).Elements("AdvanceSearchByPassEVT").Attributes("OnSuccess").FirstOrDefault().Value.ToString() == "True" ? true : false,
                CatalogMaintenanceOptions = GetCatalogMaintenanceOptions("CatalogMaintenance", node),
            };

        }

        #endregion

        #region Client Bypass List
        /// <summary>
        /// Parses with the current culture and returns 0 for null, empty or unparseable text,
        /// because TryParse leaves the out value at 0 on failure. "abc" gives 0, and "2" gives 2.
        /// </summary>
        private double DoubleConvert(string value)
        {
            double doubleValue;
            double.TryParse(value, out doubleValue);
            return doubleValue;
        }
        /// <summary>
        /// Returns true only when the element is non-null, the name is non-empty and the element
        /// has an attribute with that name; child elements are not checked.
        /// </summary>
        private bool CheckElementExists(XElement xmlQuotes, string findElement)
        {

            if (xmlQuotes != null &&
                !string.IsNullOrEmpty(findElement) &&
                xmlQuotes.Attribute(findElement) != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Produces one entry per ClientBypassList element, but each entry's Domains and Emails are
        /// gathered from the whole sequence of those elements. With two bypass-list elements, the
        /// result has two entries holding the same combined lists.
        /// </summary>
        private List<ClientBypassList> GetClientBypassList(XElement clientNode)
        {
            List<ClientBypassList> ClientBypassLists = new List<ClientBypassList>();
            var _clientBypassListNodes = clientNode.Elements(ClientBypassList);
            foreach (XElement xml in _clientBypassListNodes)
            {
                ClientBypassList _clientBypassList = new ClientBypassList();

                _clientBypassList.Domains = GetClientBypassListData(_clientBypassListNodes, Domain);

                _clientBypassList.Emails = GetClientBypassListData(_clientBypassListNodes, WhiteListEmailIds);

                ClientBypassLists.Add(_clientBypassList);
            }

            return ClientBypassLists;
        }

        /// <summary>
        /// Creates one entry per Word under each AdvanceMatchKeywordList element, with Enabled
        /// compared to "True" and the element text as the word. MatchCase comes from the first
        /// MatchCase attribute found across all list elements, so every entry shares it. If no list
        /// element has that attribute, .Value throws, and nothing here catches it.
        /// </summary>
        private List<AdvanceMatchKeywordList> GetAdvanceMatchKeywordList(XElement clientNode)
        {
            List<AdvanceMatchKeywordList> AdvanceMatchKeywordLists = new List<AdvanceMatchKeywordList>();
            AdvanceMatchKeywordList _AdvanceMatchKeywordList;
            var AdvanceMatchKeywordListNodes = clientNode.Elements(AdvanceMatchKeywordList);
            foreach (XElement advanceMatchKeyword in AdvanceMatchKeywordListNodes)
            {
                foreach (XElement xml in advanceMatchKeyword.Elements(Word))
                {

                    _AdvanceMatchKeywordList = new AdvanceMatchKeywordList();
                    _AdvanceMatchKeywordList.Enabled = (xml.Attributes("Enabled").FirstOrDefault().Value.ToString() == "True" ? true : false);
                    _AdvanceMatchKeywordList.Word = xml.Value;
                    _AdvanceMatchKeywordList.MatchCase = (AdvanceMatchKeywordListNodes.Attributes(MatchCase).FirstOrDefault().Value.ToString() == "True" ? true : false);
                    AdvanceMatchKeywordLists.Add(_AdvanceMatchKeywordList);
                }

            }

            return AdvanceMatchKeywordLists;
        }


        /// <summary>
        /// Collects the child nodes of every descendant named node across the given elements,
        /// lower-cased and trimmed, so " AbC " becomes "abc". The foreach casts each child to
        /// XText; a child element makes the cast throw, which is logged, and the values collected
        /// before it are returned.
        /// </summary>
        public List<string> GetClientBypassListData(IEnumerable<XElement> _clientBypassListNodes, string node)
        {
            List<string> listData = new List<string>();
            try
            {
                foreach (XText domain in _clientBypassListNodes.Descendants(node).Nodes())
                {
                    listData.Add(domain.Value.ToLower().Trim());
                }
            }
            catch (Exception ex)
            {
                Logger.WriteToErrLog(ex, "GetClientBypassListData");
            }
            return listData;
        }

        #endregion
    }
}
