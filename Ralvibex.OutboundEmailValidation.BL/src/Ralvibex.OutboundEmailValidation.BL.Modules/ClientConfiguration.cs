/*
 * Reads an XML configuration file into one ConfigurationObject per Client element, so later
 * validation code can look up each client's switches, lists, thresholds and search rules.
 * BuildConfigurationObject drives the work: GetToolVersion loads the file and returns the
 * root-level settings plus every Client node, and for each node the method fills flags from
 * Features, lists from Recipients and the mime type sections, and hands nested sections to the
 * private helpers and to BuildSearchFeatures. Most on/off values are true only when their text is
 * exactly "Y", while Precheck and some other sections expect "True" or go through bool.Parse, so
 * the expected spelling differs per setting. An exception while building one client is logged and
 * that client is left out, while the others are still returned. BuildConfigurationObject4EyeCheck
 * and GetAuditMailboxName instead look up a single client by name through the shared parser field.
 */
using BravaTo;
using BravaTo.EventLogger;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ConfigurationObject = BRAVATO.ConfigurationManager.Entities.ConfigurationObject;
using XMLParser = BRAVATO.ConfigurationManager.XMLParser;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Holds no state of its own besides the parser field; each public method reads its
    /// configuration source afresh on every call rather than caching earlier results.
    /// </summary>
    public class ClientConfiguration
    {
        #region Constants
        /// <summary>
        /// Element and attribute names used to navigate the configuration XML. LINQ to XML name
        /// lookups are case-sensitive, so each value must match the file exactly; changing one
        /// changes which node is read for every client.
        /// </summary>
        private const string IsAdminBuild = "IsAdminBuild";
        private const string Features = "Features";
        private const string AttachmentScan = "AttachmentScan";
        private const string ExtractZipFiles = "ExtractZipFiles";
        /// <summary>
        /// Same attribute name as CheckForAttachmentsOwnerFourEyeCheck; this constant is read from
        /// the Blacklist, MultipleDomainBlock, CheckUnRestrictedMimeTypes and
        /// ForceAttachmentEncryption elements, the other one from CheckForAttachmentsOwner.
        /// </summary>
        private const string FourEyecheckEnabled = "ErrorWith4EyeCheck";
        private const string MultipleDomainBlockWarning = "MultipleDomainBlock";
        /// <summary>
        /// Shares its value with ValidateAttachmentsOwnerAsError; here it is read as an attribute
        /// of the MultipleDomainBlock feature element, and it counts only when its value is Y.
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
        private const string UnRestrictedMimeType = "CheckUnRestrictedMimeTypes";
        private const string CheckMeetings = "CheckMeetings";
        private const string ForceEncryption = "ForceAttachmentEncryption";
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
        /// The constant named AuditMailbox holds the attribute name MailboxName; it is read from
        /// the Client element both in BuildConfigurationObject, where absence gives null, and in
        /// GetAuditMailboxName, where absence throws.
        /// </summary>
        private const string AuditMailbox = "MailboxName";
        private const string Recipients = "Recipients";
        private const string FourEyeCheck = "FourEyeCheck";
        private const string SupervisorMail = "SupervisorMail";
        private const string Blacklist = "Blacklist";
        private const string BlacklistBlockError = "BlockError";
        private const string Whitelist = "Whitelist";
        private const string DistributionList = "DistributionList";
        private const string DelayEmail = "DelayEmailSend";
        /// <summary>
        /// Attribute of the DelayEmailSend element; its text goes through Convert.ToInt32, so it
        /// must be a whole number or the whole client is dropped.
        /// </summary>
        private const string DefaultSendDelayInMinutes = "defaultDelayValueInMinutes";
        private const string RecepientSelectAll = "RecepientSelectAllEnabled";
        private const string FileFormatValidationEnabled = "FileFormatValidation";
        /// <summary>
        /// EnabledConstant and SearchEnabled both hold Enabled; the first is used for Features,
        /// Precheck, AdvancedMatching, email platform, word and regex attributes, the second for
        /// the TextSearch sections.
        /// </summary>
        private const string EnabledConstant = "Enabled";
        private const string MatchCount = "MatchCount";
        private const string SeparatorConstant = "Separator";
        private const string DateFormatConstant = "DateFormat";
        private const string FileFormatConstant = "FileFormat";
        private const string CheckFromAddressConstant = "CheckFromAddress";
        private const string HideWhiteListedFromConstant = "HideWhiteListedFrom";
        private const string FileNameRecipientDomainCheckConstant = "FileNameRecipientDomainCheck";
        private const string BlockSendOnErrorConstant = "BlockSendOnError";
        private const string PseudoNameLengthConstant = "PseudoNameLength";
        private const string TextSearch = "TextSearch";
        private const string ReviewTimer = "ReviewTimer";
        private const string IsReviewTimerRequired = "IsReviewTimerRequired";
        private const string SearchEnabled = "Enabled";
        private const string BodySearch = "Body";
        private const string SubjectSearch = "Subject";
        private const string AttachmentSearch = "Attachment";
        private const string WhiteListEmailIds = "EmailId";
        private const string DistributionListId = "ListId";
        private const string Word = "Word";
        private const string MatchCase = "MatchCase";
        private const string MatchWholeWord = "MatchWholeWord";
        private const string StartsWith = "StartsWith";
        private const string EndsWith = "EndsWith";
        private const string Regex = "Regex";
        private const string EnableAuditLog = "EnableAuditLog";
        /// <summary>
        /// Holds the same element name as ShowCompanyNameInputPrompt; it names the Features child
        /// whose LabelText, TextBoxLabel and InformationText attributes supply the company name
        /// prompt texts.
        /// </summary>
        private const string CompanyNameInputPrompt = "CompanyNameInputPrompt";
        private const string tokenValidityInSeconds = "TokenValidityInSeconds";
        private const string TurnOffPIICapture = "TurnOffPIICapture";
        private const string PIIString = "PIIString";
        private const string ShowCompanyNameInputPrompt = "CompanyNameInputPrompt";
        private const string LabelTextCompanyNameInputPrompt = "LabelText";
        private const string TextBoxLabelCompanyNameInputPrompt = "TextBoxLabel";
        private const string InformationTextCompanyNameInputPrompt = "InformationText";
        private const string AttachmentEncryptionCheck = "AttachmentEncryptionCheck";
        /// <summary>
        /// Attribute of MultipleDomainBlock giving the allowed domain count; it is parsed with
        /// Convert.ToInt32 into AllowedDomainsInRecipients.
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
        private const string AdvancedMatching = "AdvancedMatching";
        private const string CatalogMaintenance = "CatalogMaintenance";
        private const string Attachment = "Attachment";
        private const string Subject = "Subject";
        private const string Body = "Body";
        private const string RecipientValidationResult = "RecipientValidationResult";
        private const string EmailId = "EmailId";
        private const string SupervisorMaintenance = "SupervisorMaintenance";
        private const string Client = "Client";
        private const string EmailPlatforms = "EmailPlatforms";
        private const string EmailPlatform = "EmailPlatform";
        private const string ToolVersion = "ToolVersion";
        private const string CopyRight = "CopyRight";
        private const string SeenDataPrivacy = "SeenDataPrivacy";
        private const string Language = "Language";
        #endregion Constants

        #region Global Variables
        /// <summary>
        /// Used by the methods here for sub-element lists, typed attribute reads and looking up one
        /// client by name; it is created with the instance, so each ClientConfiguration has its own
        /// parser.
        /// </summary>
        private IXMLParser xMLParser = new XMLParser();
        #endregion Global Variables

        /// <summary>
        /// Loads config.xml And Extracts Client specific information
        /// </summary>
        /// <returns></returns>
        public List<ConfigurationObject> BuildConfigurationObject(string filePath)
        {
            // One logger serves the whole call; it records exceptions from each failed client or
            // email platform without stopping the loops.
            ErrorLogger errorContoller = new ErrorLogger();
            // Out targets for GetToolVersion; they start empty and keep string.Empty for any root
            // attribute the file lacks.
            string toolVersion = string.Empty, copyRight = string.Empty, isAdminBuild = string.Empty, languageCulture = string.Empty;
            bool seenDPText = false;
            List<ConfigurationObject> configList = new List<ConfigurationObject>();
            // Called outside any try block, so a missing file, malformed XML or a SeenDataPrivacy
            // value that bool.Parse rejects propagates to the caller instead of being logged.
            List<XElement> result = GetToolVersion(filePath, out toolVersion, out copyRight, out seenDPText, out isAdminBuild, out languageCulture);
            // GetToolVersion returns a list built with ToList, so a file without Client elements
            // yields an empty list and the method returns an empty configList.
            if (result != null && result.Count > 0)
            {
                foreach (XElement clientNode in result)
                {
                    // Each client is wrapped separately: an exception from a missing required
                    // element, a bad number or a bad boolean is logged and that client is not
                    // added, while later clients are still processed.
                    try
                    {
                        if (clientNode != null)
                        {
                            // Root-level values are the same for every client and are copied into
                            // each object before its own settings are read.
                            ConfigurationObject conifgObject = new ConfigurationObject();
                            conifgObject.clienNode = clientNode;
                            // Only the exact string Y counts; y, Yes or true give false. The same
                            // exact-match rule applies to every == "Y" comparison below.
                            conifgObject.IsAdminBuild = isAdminBuild == "Y" ? true : false;
                            conifgObject.LanguageCulture = languageCulture;
                            conifgObject.ToolVersion = toolVersion;
                            conifgObject.CopyrightText = copyRight;
                            conifgObject.SeenDPText = seenDPText;
                            // The Elements(...).Elements(...).FirstOrDefault() chains return null
                            // instead of throwing when Features or the child is missing, so each
                            // guard leaves the property at its default when the setting is absent.
                            // If the file repeats an element, only the first one is read.
                            if (clientNode.Elements(Features).Elements(UnRestrictedMimeType).FirstOrDefault() != null)
                            {
                                conifgObject.CheckUnRestrictedMimeTypes = clientNode.Elements(Features).Elements(UnRestrictedMimeType).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(AttachmentScan).FirstOrDefault() != null)
                            {
                                conifgObject.CheckAttachmentsScan = clientNode.Elements(Features).Elements(AttachmentScan).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            // ExtractZipFiles is an attribute on AttachmentScan and is read
                            // independently of AttachmentScan's own text, so it can be Y while the
                            // scan itself is N.
                            if (clientNode.Elements(Features).Elements(AttachmentScan).Attributes(ExtractZipFiles).FirstOrDefault() != null)
                            {
                                conifgObject.ExtractZipFiles = clientNode.Elements(Features).Elements(AttachmentScan).Attributes(ExtractZipFiles).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(MultipleDomainBlockWarning).FirstOrDefault() != null)
                            {
                                conifgObject.MultipleDomainBlockWarning = clientNode.Elements(Features).Elements(MultipleDomainBlockWarning).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(MultipleDomainBlockWarning).Attributes(MultipleRecepientsValidateAsError).FirstOrDefault() != null)
                            {
                                conifgObject.MultipleRecepientsValidateAsError = clientNode.Elements(Features).Elements(MultipleDomainBlockWarning).Attributes(MultipleRecepientsValidateAsError).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(MultipleDomainBlockWarning).Attributes(DefaultDomainsValue).FirstOrDefault() != null)
                            {
                                // Convert.ToInt32 throws on non-numeric or empty text such as 2a,
                                // which drops this client through the catch below.
                                conifgObject.AllowedDomainsInRecipients = Convert.ToInt32(clientNode.Elements(Features).Elements(MultipleDomainBlockWarning).Attributes(DefaultDomainsValue).FirstOrDefault().Value);
                            }
                            if (clientNode.Elements(Features).Elements(MultipleDomainBlockWarning).Attributes(MultipleDomainsInBCC).FirstOrDefault() != null)
                            {
                                conifgObject.CheckBCCDomainCount = clientNode.Elements(Features).Elements(MultipleDomainBlockWarning).Attributes(MultipleDomainsInBCC).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(GraphicAttachmentCheck).FirstOrDefault() != null)
                            {
                                conifgObject.CheckGraphicsAttachments = clientNode.Elements(Features).Elements(GraphicAttachmentCheck).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            // Nested ternaries: a missing element gives false, a present one gives
                            // true only for Y. These three settings are always assigned, unlike
                            // the if-guarded ones, which keep whatever value the object already
                            // had.
                            conifgObject.CheckByPassSubject = clientNode.Elements(Features).Elements(ByPassSubject).FirstOrDefault() != null ? clientNode.Elements(Features).Elements(ByPassSubject).FirstOrDefault().Value.ToString() == "Y" ? true : false : false;
                            conifgObject.CheckByPassBodyContent = clientNode.Elements(Features).Elements(ByPassBodyContent).FirstOrDefault() != null ? clientNode.Elements(Features).Elements(ByPassBodyContent).FirstOrDefault().Value.ToString() == "Y" ? true : false : false;
                            conifgObject.CheckMeetings = clientNode.Elements(Features).Elements(CheckMeetings).FirstOrDefault() != null ? clientNode.Elements(Features).Elements(CheckMeetings).FirstOrDefault().Value.ToString() == "Y" ? true : false : false;
                            // From is reached with Element rather than Elements, so a Client
                            // without a From child makes clientNode.Element(From) null and the
                            // chained Descendants call throws, dropping this client.
                            if (clientNode.Element(From).Descendants(Domain) != null)
                            {
                                conifgObject.FromDomains = xMLParser.GetXMLElementsByTag(Domain, clientNode.Element(From));
                            }
                            // GetSupervisorDetails is evaluated here and again for
                            // supervisorDetails further down, giving two separate objects parsed
                            // from the same FourEyeCheck node; without that node both stay null.
                            conifgObject.SupervisorCheckMails = clientNode.Element(FourEyeCheck) != null ? GetSupervisorDetails(clientNode.Element(FourEyeCheck)) : null;
                            // Recipients is also reached with Element, so a Client without
                            // Recipients throws here and is skipped; a missing Blacklist or
                            // Whitelist under an existing Recipients only leaves those lists
                            // unset.
                            if (clientNode.Element(Recipients).Element(Blacklist) != null)
                            {
                                if (clientNode.Element(Recipients).Element(Blacklist).Descendants(Domain) != null)
                                {
                                    conifgObject.BlacklistsDomains = xMLParser.GetXMLElementsByTag(Domain, clientNode.Element(Recipients).Element(Blacklist));
                                }
                            }
                            // The Blacklist guard is repeated for each attribute; NotCondition and
                            // BlockError are each read only when present, so an absent attribute
                            // leaves its property at its default.
                            if (clientNode.Element(Recipients).Element(Blacklist) != null)
                            {
                                if (clientNode.Element(Recipients).Element(Blacklist).Attribute(NotCondition) != null)
                                {
                                    conifgObject.BlacklistDomainCheck = xMLParser.GetXMLElementAttribute(NotCondition, clientNode.Element(Recipients).Element(Blacklist));
                                }
                            }
                            if (clientNode.Element(Recipients).Element(Blacklist) != null)
                            {
                                if (clientNode.Element(Recipients).Element(Blacklist).Attribute(BlacklistBlockError) != null)
                                {
                                    conifgObject.BlacklistBlockError = xMLParser.GetXMLElementAttribute(BlacklistBlockError, clientNode.Element(Recipients).Element(Blacklist));
                                }
                            }
                            // Domain and EmailId entries are collected as two separate lists from
                            // the same Whitelist element.
                            if (clientNode.Element(Recipients).Element(Whitelist) != null)
                            {
                                if (clientNode.Element(Recipients).Element(Whitelist).Descendants(Domain) != null)
                                {
                                    conifgObject.WhiteListDomains = xMLParser.GetXMLElementsByTag(Domain, clientNode.Element(Recipients).Element(Whitelist));
                                }
                            }
                            if (clientNode.Element(Recipients).Element(Whitelist) != null)
                            {
                                if (clientNode.Element(Recipients).Element(Whitelist).Descendants(WhiteListEmailIds) != null)
                                {
                                    conifgObject.WhiteListEmailIds = xMLParser.GetXMLElementsByTag(WhiteListEmailIds, clientNode.Element(Recipients).Element(Whitelist));
                                }
                            }
                            // Each of these four sections holds MimeType children; a missing
                            // section leaves its list unset rather than set to an empty list.
                            if (clientNode.Element(UnRestrictedMimeTypes) != null)
                            {
                                conifgObject.UnRestrictedMimeTypes = xMLParser.GetXMLElementsByTag(MimeType, clientNode.Element(UnRestrictedMimeTypes));
                            }
                            if (clientNode.Element(EncryptionCheckTypes) != null)
                            {
                                conifgObject.EncryptionCheckMimeTypes = xMLParser.GetXMLElementsByTag(MimeType, clientNode.Element(EncryptionCheckTypes));
                            }
                            if (clientNode.Element(GraphicAttachmentTypes) != null)
                            {
                                conifgObject.GraphicMimeTypes = xMLParser.GetXMLElementsByTag(MimeType, clientNode.Element(GraphicAttachmentTypes));
                            }
                            if (clientNode.Element(TextSearchTypes) != null)
                            {
                                conifgObject.TextSearchMimeTypes = xMLParser.GetXMLElementsByTag(MimeType, clientNode.Element(TextSearchTypes));
                            }
                            // Client element attributes: a missing Name, AccountName or
                            // MailboxName gives null, and Default is true only for Y. ClientName
                            // must be set before the file-format block below, which derives the
                            // pseudo name from it.
                            conifgObject.ClientName = clientNode.Attribute(Name) != null ? clientNode.Attribute(Name).Value.ToString() : null;
                            conifgObject.IsDefaultConfig = clientNode.Attribute(Default) != null ? clientNode.Attribute(Default).Value.ToString() == "Y" ? true : false : false;
                            conifgObject.ClientAccountName = clientNode.Attribute(AccountName) != null ? clientNode.Attribute(AccountName).Value.ToString() : null;
                            conifgObject.AuditMailbox = clientNode.Attribute(AuditMailbox) != null ? clientNode.Attribute(AuditMailbox).Value.ToString() : null;
                            if (clientNode.Elements(Features).Elements(ForceEncryption).FirstOrDefault() != null)
                            {
                                conifgObject.CheckForceAttachmentEncryption = clientNode.Elements(Features).Elements(ForceEncryption).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(DelayEmail).FirstOrDefault() != null)
                            {
                                conifgObject.DelayEmailSending = clientNode.Elements(Features).Elements(DelayEmail).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            // The delay minutes are read even when DelayEmailSend is N; a
                            // non-numeric value throws and drops the client.
                            if (clientNode.Elements(Features).Elements(DelayEmail).Attributes(DefaultSendDelayInMinutes).FirstOrDefault() != null)
                            {
                                conifgObject.DelayEmailSendingValue = Convert.ToInt32(clientNode.Elements(Features).Elements(DelayEmail).Attributes(DefaultSendDelayInMinutes).FirstOrDefault().Value);
                            }
                            if (clientNode.Elements(Features).Elements(RecepientSelectAll).FirstOrDefault() != null)
                            {
                                conifgObject.CheckForRecipientSelectAll = clientNode.Elements(Features).Elements(RecepientSelectAll).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            // FileFormatValidation is switched on through its Enabled attribute
                            // rather than its element text, and its other settings are child
                            // elements or attributes of that same element.
                            if (clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Attributes(EnabledConstant).FirstOrDefault() != null)
                            {
                                conifgObject.CheckForFileFormatValidation = clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Attributes(EnabledConstant).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Elements(PseudoNameLengthConstant).FirstOrDefault() != null)
                            {
                                // PseudoNameLength gives how many leading characters of ClientName
                                // to use; for a client named alpha and length 3 the helper takes
                                // ALP and reverses it to PLA. A missing Name attribute leaves
                                // ClientName null, so the helper throws and the client is dropped.
                                conifgObject.FileNameClientPseudo = GetPseudoNameFromDomain(conifgObject.ClientName, Convert.ToInt32(clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Elements(PseudoNameLengthConstant).FirstOrDefault().Value));
                            }
                            if (clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Elements(SeparatorConstant).FirstOrDefault() != null)
                            {
                                // Every character of the Separator text becomes one separator; for
                                // instance the text _- yields the two characters '_' and '-'.
                                conifgObject.SeparatorFileName = clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Elements(SeparatorConstant).FirstOrDefault().Value.ToCharArray();
                            }
                            if (clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Elements(DateFormatConstant).FirstOrDefault() != null)
                            {
                                conifgObject.DateFileName = clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Elements(DateFormatConstant).FirstOrDefault().Value.ToString();
                            }
                            if (clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Elements(FileFormatConstant).FirstOrDefault() != null)
                            {
                                conifgObject.FileFormat = clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Elements(FileFormatConstant).FirstOrDefault().Value.ToString();
                            }
                            if (clientNode.Elements(Features).Elements(CheckFromAddressConstant).FirstOrDefault() != null)
                            {
                                conifgObject.CheckFromValidation = clientNode.Elements(Features).Elements(CheckFromAddressConstant).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(HideWhiteListedFromConstant).FirstOrDefault() != null)
                            {
                                conifgObject.HideWhiteListedFrom = clientNode.Elements(Features).Elements(HideWhiteListedFromConstant).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Elements(FileNameRecipientDomainCheckConstant).FirstOrDefault() != null)
                            {
                                conifgObject.CheckRecipientAttachmentDomain = clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Elements(FileNameRecipientDomainCheckConstant).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            // BlockSendOnError is an attribute on FileFormatValidation, while
                            // FileNameRecipientDomainCheck above is a child element of it.
                            if (clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Attributes(BlockSendOnErrorConstant).FirstOrDefault() != null)
                            {
                                conifgObject.ForceFileNameFormatError = clientNode.Elements(Features).Elements(FileFormatValidationEnabled).Attributes(BlockSendOnErrorConstant).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(EnableAuditLog).FirstOrDefault() != null)
                            {
                                conifgObject.EnableAuditLog = clientNode.Elements(Features).Elements(EnableAuditLog).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(AttachmentEncryptionCheck).FirstOrDefault() != null)
                            {
                                conifgObject.AttachmentEncryptionCheck = clientNode.Elements(Features).Elements(AttachmentEncryptionCheck).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            // These four-eye flags go into the FourEyeCheckFeatures sub-object,
                            // one per feature section, each read from the ErrorWith4EyeCheck
                            // attribute of that section's element.
                            if (clientNode.Element(Recipients).Element(Blacklist) != null && clientNode.Element(Recipients).Element(Blacklist).Attribute(FourEyecheckEnabled) != null)
                            {
                                conifgObject.FourEyeCheckFeatures.RecipientSection = xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Recipients).Element(Blacklist));
                            }
                            // Element(Features) is used here, so a client with no Features element
                            // throws at this point and is dropped by the catch below.
                            if (clientNode.Element(Features).Element(MultipleDomainBlockWarning) != null && clientNode.Element(Features).Element(MultipleDomainBlockWarning).Attribute(FourEyecheckEnabled) != null)
                            {
                                conifgObject.FourEyeCheckFeatures.MultipleDomainSection = xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Features).Element(MultipleDomainBlockWarning));
                            }
                            if (clientNode.Element(Features).Element(UnRestrictedMimeType) != null && clientNode.Element(Features).Element(UnRestrictedMimeType).Attribute(FourEyecheckEnabled) != null)
                            {
                                conifgObject.FourEyeCheckFeatures.UnRestrictedMimeTypesSection = xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Features).Element(UnRestrictedMimeType));
                            }
                            if (clientNode.Element(Features).Element(ForceEncryption) != null && clientNode.Element(Features).Element(ForceEncryption).Attribute(FourEyecheckEnabled) != null)
                            {
                                conifgObject.FourEyeCheckFeatures.ForceAttachmentEncryptionSection = xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Features).Element(ForceEncryption));
                            }
                            if (clientNode.Elements(Features).Elements(AttachmentFileSizeCheck).FirstOrDefault() != null)
                            {
                                conifgObject.AttachmentFileSizeCheck = clientNode.Elements(Features).Elements(AttachmentFileSizeCheck).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(AttachmentFileSizeCheck).Attributes(FileSize).FirstOrDefault() != null)
                            {
                                // FileSize is kept as its raw attribute text; no number conversion
                                // happens here, and it is read whether or not the size check
                                // itself is Y.
                                conifgObject.AttachmentThresholdFileSize = clientNode.Elements(Features).Elements(AttachmentFileSizeCheck).Attributes(FileSize).FirstOrDefault().Value;
                            }
                            // The TextSearch master switch and each section switch are read
                            // independently; a missing TextSearch, or a missing Body, Attachment
                            // or Subject child, gives false.
                            conifgObject.TextSearchEnabled = clientNode.Element(TextSearch) != null ? xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch)) : false;
                            conifgObject.BodySearchEnabled = clientNode.Element(TextSearch) != null && clientNode.Element(TextSearch).Element(BodySearch) != null ? xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch).Element(BodySearch)) : false;
                            conifgObject.AttachmentSearchEnabled = clientNode.Element(TextSearch) != null && clientNode.Element(TextSearch).Element(AttachmentSearch) != null ? xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch).Element(AttachmentSearch)) : false;
                            conifgObject.SubjectSearchEnabled = clientNode.Element(TextSearch) != null && clientNode.Element(TextSearch).Element(SubjectSearch) != null ? xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch).Element(SubjectSearch)) : false;
                            conifgObject.supervisorDetails = clientNode.Element(FourEyeCheck) != null ? GetSupervisorDetails(clientNode.Element(FourEyeCheck)) : null;
                            // ReviewTimerRequired and ReviewTime both depend on
                            // IsReviewTimerRequired being exactly Y; getDefaultTimerDetails
                            // repeats that check itself and returns default values otherwise.
                            conifgObject.ReviewTimerRequired = clientNode.Elements(ReviewTimer).Attributes(IsReviewTimerRequired).FirstOrDefault() != null ? clientNode.Elements(ReviewTimer).Attributes(IsReviewTimerRequired).FirstOrDefault().Value.ToString() == "Y" ? true : false : false;
                            conifgObject.ReviewTime = getDefaultTimerDetails(ReviewTimer, clientNode);
                            if (clientNode.Elements(Features).Elements(CheckForAttachmentsOwner).FirstOrDefault() != null)
                            {
                                conifgObject.CheckForAttachmentsOwner = clientNode.Elements(Features).Elements(CheckForAttachmentsOwner).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            // Both attributes of CheckForAttachmentsOwner are read even when its
                            // element text is not Y. The four-eye attribute is matched against
                            // True with that exact casing, so Y or true give false.
                            conifgObject.ValidateAttachmentsOwnerAsError = clientNode.Elements(Features).Elements(CheckForAttachmentsOwner).Attributes(ValidateAttachmentsOwnerAsError).FirstOrDefault() != null ? clientNode.Elements(Features).Elements(CheckForAttachmentsOwner).Attributes(ValidateAttachmentsOwnerAsError).FirstOrDefault().Value.ToString() == "Y" ? true : false : false;
                            conifgObject.CheckForAttachmentsOwnerFourEyeCheckEnabled = clientNode.Elements(Features).Elements(CheckForAttachmentsOwner).Attributes(CheckForAttachmentsOwnerFourEyeCheck).FirstOrDefault() != null ? clientNode.Elements(Features).Elements(CheckForAttachmentsOwner).Attributes(CheckForAttachmentsOwnerFourEyeCheck).FirstOrDefault().Value.ToString() == "True" ? true : false : false;
                            // TurnOffPIICapture and PIIString are attributes of EnableAuditLog;
                            // PIIString is stored as its raw text.
                            if (clientNode.Elements(Features).Elements(EnableAuditLog).Attributes(TurnOffPIICapture).FirstOrDefault() != null)
                            {
                                conifgObject.DisablePIILog = clientNode.Elements(Features).Elements(EnableAuditLog).Attributes(TurnOffPIICapture).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(Features).Elements(EnableAuditLog).Attributes(PIIString).FirstOrDefault() != null)
                            {
                                conifgObject.PIIString = clientNode.Elements(Features).Elements(EnableAuditLog).Attributes(PIIString).FirstOrDefault().Value.ToString();
                            }
                            // getPrecheckDetails never returns null: a disabled or missing
                            // Precheck section gives an empty list, which the company name checks
                            // below query.
                            conifgObject.PrecheckDetailsSubject = getPrecheckDetails(Subject, clientNode);
                            conifgObject.PrecheckDetailsBody = getPrecheckDetails(Body, clientNode);
                            conifgObject.PrecheckDetailsAttachment = getPrecheckDetails(Attachment, clientNode);
                            // GetBypassViewDetails always returns a new object, so the
                            // CompanyNameFound checks below can read it without a null guard.
                            conifgObject.BodyBypassViewDetails = GetBypassViewDetails(Body, clientNode);
                            conifgObject.AttachmentBypassViewDetails = GetBypassViewDetails(Attachment, clientNode);
                            // Precheck flags count only for the exact text True, unlike the
                            // Features flags, which use Y.
                            if (clientNode.Elements("Precheck").Elements("Recipient").Attributes("Enabled").FirstOrDefault() != null)
                            {
                                conifgObject.PrecheckRecipient = clientNode.Elements("Precheck").Elements("Recipient").Attributes("Enabled").FirstOrDefault().Value.ToString() == "True" ? true : false;
                            }
                            //Advanced Search Details Start

                            if (clientNode.Elements(AdvancedMatching).Attributes(EnabledConstant).FirstOrDefault() != null)
                            {
                                conifgObject.IsAdvanceMatchingEnabled = clientNode.Elements(AdvancedMatching).Attributes(EnabledConstant).FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }
                            if (clientNode.Elements(AdvancedMatching).Attributes("KeyIdentifier").FirstOrDefault() != null)
                            {
                                conifgObject.KeyIdentifier = clientNode.Elements(AdvancedMatching).Attributes("KeyIdentifier").FirstOrDefault().Value.ToString();
                            }
                            // Each section detail is loaded only when its element exists;
                            // GetAdvanceMatchingDetails then requires every attribute it reads, so
                            // a partly filled section throws and drops the client.
                            if (clientNode.Elements(AdvancedMatching).Elements(Attachment).FirstOrDefault() != null)
                            {
                                conifgObject.AttachmentMatchingDetails = GetAdvanceMatchingDetails(Attachment, clientNode);
                            }
                            if (clientNode.Elements(AdvancedMatching).Elements(Subject).FirstOrDefault() != null)
                            {
                                conifgObject.SubjectMatchingDetails = GetAdvanceMatchingDetails(Subject, clientNode);
                            }
                            if (clientNode.Elements(AdvancedMatching).Elements(Body).FirstOrDefault() != null)
                            {
                                conifgObject.BodyMatchingDetails = GetAdvanceMatchingDetails(Body, clientNode);
                            }
                            // CatalogMaintenance requires all of its child elements once it
                            // exists; one missing child drops the client.
                            if (clientNode.Elements(AdvancedMatching).Elements(CatalogMaintenance).FirstOrDefault() != null)
                            {
                                conifgObject.CatalogMaintenanceOptions = GetCatalogMaintenanceOptions(CatalogMaintenance, clientNode);
                            }
                            // The mere presence of MapSupervisorDetailFromFile on FourEyeCheck
                            // triggers loading the SupervisorMaintenance options, whatever its
                            // value; the helper turns the value itself into a flag.
                            if (clientNode.Elements(FourEyeCheck).Attributes("MapSupervisorDetailFromFile").FirstOrDefault() != null)
                            {
                                conifgObject.SupervisorMaintenanceOptions = GetSupervisorMaintenanceOptions(SupervisorMaintenance, clientNode);
                            }

                            // The element text is stored as-is; OnSuccess is a separate attribute
                            // matched against True.
                            if (clientNode.Elements(AdvancedMatching).Elements("AdvanceSearchByPassEVT").FirstOrDefault() != null)
                            {
                                conifgObject.AdvanceSearchByPassEVT = clientNode.Elements(AdvancedMatching).Elements("AdvanceSearchByPassEVT").FirstOrDefault().Value.ToString();
                            }
                            if (clientNode.Elements(AdvancedMatching).Elements("AdvanceSearchByPassEVT").Attributes("OnSuccess").FirstOrDefault() != null)
                            {
                                conifgObject.AdvanceSearchByPassEVTOnSuccess = clientNode.Elements(AdvancedMatching).Elements("AdvanceSearchByPassEVT").Attributes("OnSuccess").FirstOrDefault().Value.ToString() == "True" ? true : false;
                            }

                            // ValidateAsError here is true only for Y, while the sibling
                            // ErrorWith4EyeCheck attribute goes through the parser's attribute
                            // reader below.
                            if (clientNode.Elements(AdvancedMatching).Elements(RecipientValidationResult).Attributes("ValidateAsError").FirstOrDefault() != null)
                            {
                                conifgObject.AdvancedSearchRecepientsValidateAsError = clientNode.Elements(AdvancedMatching).Elements(RecipientValidationResult).Attributes("ValidateAsError").FirstOrDefault().Value.ToString() == "Y" ? true : false;
                            }

                            // The Elements chain finds the attribute on any matching node, while
                            // the call below uses Element, which looks only at the first
                            // AdvancedMatching and its first RecipientValidationResult; the extra
                            // clauses make sure that first node carries ErrorWith4EyeCheck before
                            // it is read.
                            if (clientNode.Elements(AdvancedMatching).Elements(RecipientValidationResult).Attributes("ErrorWith4EyeCheck").FirstOrDefault() != null &&
                                clientNode.Element(AdvancedMatching).Element(RecipientValidationResult)!= null && clientNode.Element(AdvancedMatching).Element(RecipientValidationResult).Attribute("ErrorWith4EyeCheck") != null
                                )
                            {
                                conifgObject.FourEyeCheckFeatures.AdvanceSearchRecipientSection = xMLParser.GetXMLElementAttribute("ErrorWith4EyeCheck", clientNode.Element(AdvancedMatching).Element(RecipientValidationResult));
                            }
                            
                            // The guard checks the IgnoreUnexpectedHeader attribute, but the
                            // result depends on the AttachmentAdvanceSearch element text: when
                            // that text is Y the attribute is converted to an int, otherwise the
                            // property becomes null. For example, text Y with
                            // IgnoreUnexpectedHeader=2 stores 2, and text N stores null.
                            if (clientNode.Elements(AdvancedMatching).Elements("AttachmentAdvanceSearch").Attributes("IgnoreUnexpectedHeader").FirstOrDefault() != null)
                            {
                                conifgObject.IgnoreUnexpectedHeader = clientNode.Elements(AdvancedMatching).Elements("AttachmentAdvanceSearch").FirstOrDefault().Value.ToString() == "Y" ? (int?)Convert.ToInt32(clientNode.Elements(AdvancedMatching).Elements("AttachmentAdvanceSearch").Attributes("IgnoreUnexpectedHeader").FirstOrDefault().Value) : null;
                            }
                            // Domain and EmailId entries of the bypass list are collected from the
                            // first AdvanceMathingByPassList under the first AdvancedMatching
                            // element.
                            if (clientNode.Elements(AdvancedMatching).Elements("AdvanceMathingByPassList").FirstOrDefault() != null)
                            {
                                if (clientNode.Element(AdvancedMatching).Element("AdvanceMathingByPassList") != null && clientNode.Element(AdvancedMatching).Element("AdvanceMathingByPassList").Descendants(Domain) != null)
                                {
                                    conifgObject.AdvanceMathingByPassListDomain = xMLParser.GetXMLElementsByTag(Domain, clientNode.Element(AdvancedMatching).Element("AdvanceMathingByPassList"));
                                }
                                if (clientNode.Element(AdvancedMatching).Element("AdvanceMathingByPassList") != null && clientNode.Element(AdvancedMatching).Element("AdvanceMathingByPassList").Descendants(WhiteListEmailIds) != null)
                                {
                                    conifgObject.AdvanceMathingByPassListEmailIds = xMLParser.GetXMLElementsByTag(WhiteListEmailIds, clientNode.Element(AdvancedMatching).Element("AdvanceMathingByPassList"));
                                }
                            }
                            // The four AdvancedMatching prechecks follow the Precheck convention:
                            // each is true only for the exact text True in its Enabled attribute.
                            if (clientNode.Elements("Precheck").Elements("AdvancedMatchingRecipientPrecheck").Attributes(EnabledConstant).FirstOrDefault() != null)
                            {
                                conifgObject.AdvancedMatchingRecipientPrecheck = clientNode.Elements("Precheck").Elements("AdvancedMatchingRecipientPrecheck").Attributes(EnabledConstant).FirstOrDefault().Value.ToString() == "True" ? true : false;
                            }
                            if (clientNode.Elements("Precheck").Elements("AdvancedMatchingAttachmentPrecheck").Attributes(EnabledConstant).FirstOrDefault() != null)
                            {
                                conifgObject.AdvancedMatchingAttahmentPrecheck = clientNode.Elements("Precheck").Elements("AdvancedMatchingAttachmentPrecheck").Attributes(EnabledConstant).FirstOrDefault().Value.ToString() == "True" ? true : false;
                            }
                            if (clientNode.Elements("Precheck").Elements("AdvancedMatchingSubjectPrecheck").Attributes(EnabledConstant).FirstOrDefault() != null)
                            {
                                conifgObject.AdvancedMatchingSubjectPrecheck = clientNode.Elements("Precheck").Elements("AdvancedMatchingSubjectPrecheck").Attributes(EnabledConstant).FirstOrDefault().Value.ToString() == "True" ? true : false;
                            }
                            if (clientNode.Elements("Precheck").Elements("AdvancedMatchingBodyPrecheck").Attributes(EnabledConstant).FirstOrDefault() != null)
                            {
                                conifgObject.AdvancedMatchingBodyPrecheck = clientNode.Elements("Precheck").Elements("AdvancedMatchingBodyPrecheck").Attributes(EnabledConstant).FirstOrDefault().Value.ToString() == "True" ? true : false;
                            }
                            //Advanced Search Details End 
                            List<string> FromAddress = new List<string>();
                            // Empty lists handed to each search validator as its recipient data;
                            // they start empty here.
                            List<string> ToDomains = new List<string>();
                            List<string> CcDomains = new List<string>();
                            SearchValidator searchUtility = new SearchValidator();
                            // BuildSearchFeatures returns null when a section cannot be built, for
                            // example when the client has no TextSearch element or a Regex pattern
                            // is invalid, so any of these three managers can be null.
                            searchUtility = BuildSearchFeatures(clientNode, Subject, string.Empty, FromAddress, ToDomains, CcDomains);
                            conifgObject.searchManager.subjectSearchManager = searchUtility;
                            searchUtility = new SearchValidator();
                            searchUtility = BuildSearchFeatures(clientNode, Body, string.Empty, FromAddress, ToDomains, CcDomains);
                            conifgObject.searchManager.bodySearchManager = searchUtility;
                            searchUtility = new SearchValidator();
                            searchUtility = BuildSearchFeatures(clientNode, Attachment, string.Empty, FromAddress, ToDomains, CcDomains);
                            conifgObject.searchManager.attachmentSearchManager = searchUtility;
                            // Company name checking is switched on when any Precheck section lists
                            // a CompanyNameCheck category in Required or NotRequired mode; a
                            // category with another or no Mode does not count. Several sources may
                            // set the flag, and once true it stays true.
                            if (conifgObject.PrecheckDetailsSubject != null)
                            {
                                if (conifgObject.PrecheckDetailsSubject.Where(x => x.Category == "CompanyNameCheck" && (x.mode == "Required" || x.mode == "NotRequired")).ToList().Count > 0)
                                {
                                    conifgObject.companyNameFeatures.IsEnabled = true;
                                }
                            }
                            if (conifgObject.PrecheckDetailsBody != null)
                            {
                                if (conifgObject.PrecheckDetailsBody.Where(x => x.Category == "CompanyNameCheck" && (x.mode == "Required" || x.mode == "NotRequired")).ToList().Count > 0)
                                {
                                    conifgObject.companyNameFeatures.IsEnabled = true;
                                }
                            }
                            if (conifgObject.PrecheckDetailsAttachment != null)
                            {
                                if (conifgObject.PrecheckDetailsAttachment.Where(x => x.Category == "CompanyNameCheck" && (x.mode == "Required" || x.mode == "NotRequired")).ToList().Count > 0)
                                {
                                    conifgObject.companyNameFeatures.IsEnabled = true;
                                }
                            }
                            // A CompanyNameFound flag on the Body or Attachment bypass view also
                            // enables the feature, even with no matching Precheck category.
                            if (conifgObject.BodyBypassViewDetails.CompanyNameFound || conifgObject.AttachmentBypassViewDetails.CompanyNameFound)
                            {
                                conifgObject.companyNameFeatures.IsEnabled = true;
                            }
                            // The prompt texts are read only when the feature ended up enabled, so
                            // this block must stay after all the checks that can set IsEnabled;
                            // missing attributes give null.
                            if (conifgObject.companyNameFeatures.IsEnabled)
                            {
                                conifgObject.companyNameFeatures.LabelText = clientNode.Elements(Features).Elements(CompanyNameInputPrompt).Attributes(LabelTextCompanyNameInputPrompt).FirstOrDefault() != null ? clientNode.Elements(Features).Elements(CompanyNameInputPrompt).Attributes(LabelTextCompanyNameInputPrompt).FirstOrDefault().Value.ToString() : null;
                                conifgObject.companyNameFeatures.TextBoxLabel = clientNode.Elements(Features).Elements(CompanyNameInputPrompt).Attributes(TextBoxLabelCompanyNameInputPrompt).FirstOrDefault() != null ? clientNode.Elements(Features).Elements(CompanyNameInputPrompt).Attributes(TextBoxLabelCompanyNameInputPrompt).FirstOrDefault().Value.ToString() : null;
                                conifgObject.companyNameFeatures.InformationText = clientNode.Elements(Features).Elements(CompanyNameInputPrompt).Attributes(InformationTextCompanyNameInputPrompt).FirstOrDefault() != null ? clientNode.Elements(Features).Elements(CompanyNameInputPrompt).Attributes(InformationTextCompanyNameInputPrompt).FirstOrDefault().Value.ToString() : null;
                            }

                            // ExcelHiddeninfo is set explicitly to null when the Features child is
                            // absent; when present, the helper also requires its IsError and
                            // ErrorWith4EyeCheck attributes.
                            if (clientNode.Elements(Features).Elements(ExcelHiddeninfo).FirstOrDefault() != null)
                            {
                                conifgObject.ExcelHiddeninfo =GetExcelHiddeninfoDetails(clientNode);
                            }
                            else
                            {
                                conifgObject.ExcelHiddeninfo = null;
                            }

                            // The file is loaded again for each client, and every client gets its
                            // own EmailPlatform list built from the same nodes; with no
                            // EmailPlatforms element the property keeps its default.
                            List<XElement> emailNodes = GetEmailNodes(filePath);
                            if (emailNodes != null && emailNodes.Count > 0)
                            {
                                List<EmailPlatform> emailPlatform = new List<EmailPlatform>();
                                foreach (XElement node in emailNodes)
                                {
                                    // A platform missing any of Name, Url, AuditLogUrl, Enabled or
                                    // Default, or with an Enabled value bool.Parse rejects, is
                                    // logged and skipped while the other platforms are still
                                    // added.
                                    try
                                    {
                                        if (node != null)
                                        {
                                            EmailPlatform eP = new EmailPlatform();
                                            eP.Name = node.Attribute(Name).Value.ToString();
                                            eP.Url = node.Attribute("Url").Value.ToString();
                                            eP.AuditLogUrl = node.Attribute("AuditLogUrl").Value.ToString();
                                            // bool.Parse accepts true or false in any letter case,
                                            // and the ToString of its result is True or False, so
                                            // the stored flag equals the parsed value.
                                            eP.Enabled = bool.Parse(node.Attribute(EnabledConstant).Value).ToString() == "True" ? true : false; ;
                                            eP.Default = node.Attribute(Default).Value.ToString(); ;
                                            emailPlatform.Add(eP);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        errorContoller.LogException(ex);
                                    }
                                }
                                conifgObject.EmailPlatform = emailPlatform;
                            }

                            // Only a client that got through every step above is added; the list
                            // keeps the document order of the Client elements.
                            configList.Add(conifgObject);
                        }
                    }
                    catch (Exception ex)
                    {
                        errorContoller.LogException(ex);
                    }
                }
            }
            return configList;
        }

        /// <summary>
        /// Reads four flags from the BypassView child named by section; a missing attribute gives
        /// false, and a present one goes through bool.Parse, so Y or an empty value throws and the
        /// calling client is dropped.
        /// </summary>
        private BypassViewDetails GetBypassViewDetails(string section, XElement node)
        {
            BypassViewDetails result = new BypassViewDetails();
            result.ErrorsFound = node.Elements("BypassView").Elements(section).Attributes("ErrorsFound").FirstOrDefault() != null ? bool.Parse(node.Elements("BypassView").Elements(section).Attributes("ErrorsFound").FirstOrDefault().Value.ToString()) : false;
            result.WarningsFound = node.Elements("BypassView").Elements(section).Attributes("WarningsFound").FirstOrDefault() != null ? bool.Parse(node.Elements("BypassView").Elements(section).Attributes("WarningsFound").FirstOrDefault().Value.ToString()) : false;
            result.CompanyNameFound = node.Elements("BypassView").Elements(section).Attributes("CompanyNameFound").FirstOrDefault() != null ? bool.Parse(node.Elements("BypassView").Elements(section).Attributes("CompanyNameFound").FirstOrDefault().Value.ToString()) : false;
            result.AlwaysRequireViewContent = node.Elements("BypassView").Elements(section).Attributes("AlwaysRequireViewContent").FirstOrDefault() != null ? bool.Parse(node.Elements("BypassView").Elements(section).Attributes("AlwaysRequireViewContent").FirstOrDefault().Value.ToString()) : false;
            return result;
        }

        /// <summary>
        /// Fills fourteen matching settings from the AdvancedMatching child named by section. Each
        /// attribute is taken from the first same-named element that carries it, so attributes may
        /// be spread over repeated elements. If no element has an attribute, FirstOrDefault returns
        /// null and the access throws; boolean values must be true or false for bool.Parse, and the
        /// two colour settings are kept as text.
        /// </summary>
        private AdvanceMatchingDetails GetAdvanceMatchingDetails(string section, XElement node)
        {
            AdvanceMatchingDetails result = new AdvanceMatchingDetails();
            result.Enabled = bool.Parse(node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute(EnabledConstant) != null).Attribute(EnabledConstant).Value.ToString());
            result.IsBasicSearchEnabled = bool.Parse(node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("IsBasicSearchEnabled") != null).Attribute("IsBasicSearchEnabled").Value.ToString());
            result.TargetSearch = bool.Parse(node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("TargetSearch") != null).Attribute("TargetSearch").Value.ToString());
            result.ValidateTargetSearchAsError = bool.Parse(node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("ValidateTargetSearchAsError") != null).Attribute("ValidateTargetSearchAsError").Value.ToString());
            result.TargetSearchFourEyeCheck = bool.Parse(node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("TargetSearchFourEyeCheck") != null).Attribute("TargetSearchFourEyeCheck").Value.ToString());
            result.HighlightTargetSearchText = bool.Parse(node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("HighlightTargetSearchText") != null).Attribute("HighlightTargetSearchText").Value.ToString());
            result.HighlightTargetSearchColor = node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("HighlightTargetSearchColor") != null).Attribute("HighlightTargetSearchColor").Value.ToString();
            result.TargetSearchShowResults = bool.Parse(node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("TargetSearchShowResults") != null).Attribute("TargetSearchShowResults").Value.ToString());
            result.UnExpectedSearch = bool.Parse(node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("UnExpectedSearch") != null).Attribute("UnExpectedSearch").Value.ToString());
            result.ValidateUnExpectedSearchAsError = bool.Parse(node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("ValidateUnExpectedSearchAsError") != null).Attribute("ValidateUnExpectedSearchAsError").Value.ToString());
            result.UnExpectedSearchFourEyeCheck = bool.Parse(node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("UnExpectedSearchFourEyeCheck") != null).Attribute("UnExpectedSearchFourEyeCheck").Value.ToString());
            result.HighlightUnexpectedSearchText = bool.Parse(node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("HighlightUnexpectedSearchText") != null).Attribute("HighlightUnexpectedSearchText").Value.ToString());
            result.HighlightUnexpectedSearchColor = node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("HighlightUnexpectedSearchColor") != null).Attribute("HighlightUnexpectedSearchColor").Value.ToString();
            result.UnexpectedSearchShowResults = bool.Parse(node.Elements(AdvancedMatching).Elements(section).FirstOrDefault(el => el.Attribute("UnexpectedSearchShowResults") != null).Attribute("UnexpectedSearchShowResults").Value.ToString());
            return result;
        }

        /// <summary>
        /// Parses with the current culture and returns 0 when parsing fails, so 1.5 gives 1.5 while
        /// abc, an empty string or null give 0; callers cannot tell a configured zero from an
        /// unreadable value.
        /// </summary>
        double DoubleConvert(string value)
        {
            double doubleresult;
            Double.TryParse(value, out doubleresult);
            return doubleresult;
        }

        /// <summary>
        /// Returns Catalog Maintenance Options
        /// </summary>
        /// <param name="section"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private CatalogMaintenanceOptions GetCatalogMaintenanceOptions(string section, XElement node)
        {
            // Every child of the section is required: a missing one makes FirstOrDefault null and
            // the .Value access throws. Port and CatalogFormat must be whole numbers, while an
            // unreadable CatalogUpateFrequency becomes 0 through DoubleConvert.
            CatalogMaintenanceOptions result = new CatalogMaintenanceOptions();
            // Account name and name come from the Client element itself and are required here,
            // unlike in BuildConfigurationObject, where either may be absent.
            result.ClientAccountName = node.Attribute(AccountName).Value.ToString();
            result.ClinetName = node.Attribute(Name).Value.ToString();
            result.CatalogConnectionType = node.Elements(AdvancedMatching).Elements(section).Elements("ConnectionType").FirstOrDefault().Value.ToString();
            result.URL = node.Elements(AdvancedMatching).Elements(section).Elements("URL").FirstOrDefault().Value.ToString();
            result.Path = node.Elements(AdvancedMatching).Elements(section).Elements("Path").FirstOrDefault().Value.ToString();
            result.Server = node.Elements(AdvancedMatching).Elements(section).Elements("Server").FirstOrDefault().Value.ToString();
            result.Port = Convert.ToInt32(node.Elements(AdvancedMatching).Elements(section).Elements("Port").FirstOrDefault().Value.ToString());
            result.Username = node.Elements(AdvancedMatching).Elements(section).Elements("Username").FirstOrDefault().Value.ToString();
            result.Password= node.Elements(AdvancedMatching).Elements(section).Elements("Password").FirstOrDefault().Value.ToString();
            result.CatalogUpateFrequency = DoubleConvert(node.Elements(AdvancedMatching).Elements(section).Elements("CatalogUpateFrequency").FirstOrDefault().Value.ToString());
            result.CatalogFormat= Convert.ToInt32(node.Elements(AdvancedMatching).Elements(section).Elements("CatalogFormat").FirstOrDefault().Value.ToString());
            result.CatalogFileEncryption= node.Elements(AdvancedMatching).Elements(section).Elements("CatalogFileEncryption").FirstOrDefault().Value.ToString() == "Y" ? true : false;
            result.DownloadLatestCatalog = node.Elements(AdvancedMatching).Elements(section).Elements("DownloadLatestCatalog").FirstOrDefault().Value.ToString() == "Y" ? true : false;
            // IsASEnabled repeats the AdvancedMatching Enabled check, true only for Y.
            result.IsASEnabled = node.Elements(AdvancedMatching).Attributes("Enabled").FirstOrDefault().Value.ToString() == "Y" ? true : false; ;
            return result;
        }
        /// <summary>
        /// Returns Supervisor Maintenance Options
        /// </summary>
        /// <param name="section"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private SupervisorMaintenanceOptions GetSupervisorMaintenanceOptions(string section, XElement node)
        {
            // Reads from the client's SupervisorMaintenance child; every child listed here is
            // required and throws when absent, and the update frequency goes through
            // DoubleConvert, falling back to 0.
            SupervisorMaintenanceOptions result = new SupervisorMaintenanceOptions();
            result.ClientAccountName = node.Attribute(AccountName).Value.ToString();
            result.ClinetName = node.Attribute(Name).Value.ToString();
            result.CatalogConnectionType = node.Elements(SupervisorMaintenance).Elements("ConnectionType").FirstOrDefault().Value.ToString();
            result.URL = node.Elements(SupervisorMaintenance).Elements("URL").FirstOrDefault().Value.ToString();
            result.Path = node.Elements(SupervisorMaintenance).Elements("Path").FirstOrDefault().Value.ToString();
            result.Username = node.Elements(SupervisorMaintenance).Elements("Username").FirstOrDefault().Value.ToString();
            result.Password = node.Elements(SupervisorMaintenance).Elements("Password").FirstOrDefault().Value.ToString();
            result.SupervisorFileUpdateFrequency = DoubleConvert(node.Elements(SupervisorMaintenance).Elements("SupervisorUpateFrequency").FirstOrDefault().Value.ToString());
            result.SupervisorFileEncryption = node.Elements(SupervisorMaintenance).Elements("SupervisorFileFileEncryption").FirstOrDefault().Value.ToString() == "Y" ? true : false;
            result.DownloadLatestSupervisorFile = node.Elements(SupervisorMaintenance).Elements("DownloadLatestSupervisorFile").FirstOrDefault().Value.ToString() == "Y" ? true : false;
            // The attribute whose presence made BuildConfigurationObject call this method; here
            // its value decides the flag, true only for Y.
            result.MapSupervisorDetailFromFile = node.Elements(FourEyeCheck).Attributes("MapSupervisorDetailFromFile").FirstOrDefault().Value.ToString() == "Y" ? true : false; ;
            return result;
        }

        private ExcelHiddeninfo GetExcelHiddeninfoDetails(XElement clientNode)
        {
            // Called only when the ExcelHiddeninfo element exists, but both attributes must be
            // present too or the access throws. Attribute values are lower-cased before the
            // comparison with true, so TRUE counts, while the element text must be exactly Y.
            ExcelHiddeninfo result = new ExcelHiddeninfo();
            result.ExcelHidden = clientNode.Elements(Features).Elements(ExcelHiddeninfo).FirstOrDefault().Value.ToString() == "Y" ? true : false;
            result.ExcelHiddeninfoAsErrorWarning = clientNode.Elements(Features).Elements(ExcelHiddeninfo).Attributes("IsError").FirstOrDefault().Value.ToString().ToLower() == "true" ? true : false;
            result.CheckForHiddenFourEyeCheckEnabled = clientNode.Elements(Features).Elements(ExcelHiddeninfo).Attributes("ErrorWith4EyeCheck").FirstOrDefault().Value.ToString().ToLower() == "true" ? true : false;
            return result;
        }

        private List<PrecheckDetails> getPrecheckDetails(string section, XElement node)
        {
            // The result is created up front, so callers always get a list: empty when the section
            // is disabled or has no categories.
            List<PrecheckDetails> result = new List<PrecheckDetails>();
            // The section is read only when its Enabled attribute is exactly True; otherwise the
            // empty list is returned.
            if (node.Elements("Precheck").Elements(section).Attributes(EnabledConstant).FirstOrDefault() != null && node.Elements("Precheck").Elements(section).Attributes(EnabledConstant).FirstOrDefault().Value.ToString() == "True")
            {
                foreach (var precheckSelection in node.Elements("Precheck").Elements(section).Elements("PrecheckCategory"))
                {
                    PrecheckDetails precheck = new PrecheckDetails();
                    precheck.Category = precheckSelection.Value.ToString();
                    // Category comes from the element text and mode is null when the Mode
                    // attribute is absent, which the company name check treats as not counting.
                    precheck.mode = precheckSelection.Attribute("Mode") != null ? precheckSelection.Attribute("Mode").Value.ToString() : null;
                    result.Add(precheck);
                }
            }
            return result;
        }

        /// <summary>
        /// if you are using this mehtod in UI , recepients should be updated by caller.
        /// </summary>
        /// <param name="clientNode"></param>
        /// <param name="FromAddress"></param>
        /// <param name="ToDomains"></param>
        /// <param name="CcDomains"></param>
        /// <param name="BccDomains"></param>
        /// <returns></returns>
        public SearchValidator BuildSearchFeatures(XElement clientNode, string type, string FromAddress, List<string> ToDomains, List<string> CcDomains,
            List<string> BccDomains)
        {
            try
            {
                // Maps type to the matching TextSearch child and any other type returns null. The
                // Enabled switch comes from the first TextSearch element's matching child, while
                // the words and patterns come from every TextSearch element's child of that name.
                if (type == "Body")
                {
                    return GetTextSearchWordsManager(clientNode.Elements(TextSearch).Elements("Body"), "Body"
                        , xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch).Element(BodySearch)), FromAddress, ToDomains, CcDomains, BccDomains);
                }
                else if (type == "Subject")
                {
                    return GetTextSearchWordsManager(clientNode.Elements(TextSearch).Elements("Subject"), "Subject"
                        , xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch).Element(SubjectSearch)), FromAddress, ToDomains, CcDomains, BccDomains);
                }
                else if (type == "Attachment")
                {
                    return GetTextSearchWordsManager(clientNode.Elements(TextSearch).Elements("Attachment"), "Attachment"
                        , xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch).Element(AttachmentSearch)), FromAddress, ToDomains, CcDomains, BccDomains);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as the NullReferenceException from a missing TextSearch
                // element or an ArgumentException from an invalid regex pattern, is swallowed and
                // turned into null without logging.
                return null;
            }
        }

        public FourEyeCheckSupervisorDetails BuildConfigurationObject4EyeCheck(string clientName)
        {
            // Looks up a single client through the parser and returns its supervisor details with
            // the file's language culture added. There is no try block: if the lookup yields null
            // or the client has no FourEyeCheck element, the exception reaches the caller.
            string toolVersion = string.Empty, isAdminBuild = string.Empty, languageCulture = string.Empty;
            FourEyeCheckSupervisorDetails result = new FourEyeCheckSupervisorDetails();
            XElement clientNode = xMLParser.GetXMLElementsByClientName(clientName, string.Empty, out toolVersion, out isAdminBuild, out languageCulture);
            result = GetSupervisorDetails(clientNode.Element(FourEyeCheck));
            result.languageCulture = languageCulture;
            return result;
        }

        public string GetAuditMailboxName(string clientName)
        {
            string toolVersion = string.Empty, isAdminBuild = string.Empty, languageCulture = string.Empty;
            // Returns the MailboxName attribute of the named client; a missing client or attribute
            // throws instead of giving null.
            XElement clientNode = xMLParser.GetXMLElementsByClientName(clientName, string.Empty, out toolVersion, out isAdminBuild, out languageCulture);
            return clientNode.Attribute(AuditMailbox).Value.ToString();
        }

        string GetPseudoNameFromDomain(string domain, int length)
        {
            // Math.Min keeps Substring in range when the name is shorter than length, so a
            // two-letter name with length 5 is used whole. The text is upper-cased with the
            // current culture and then reversed: name alpha with length 3 gives ALP, returned as
            // PLA. A negative length makes Substring throw.
            var stringNameArray = domain.Substring(0, Math.Min(length, domain.Length)).ToUpper().ToCharArray();
            Array.Reverse(stringNameArray);
            return new string(stringNameArray);
        }

        /// <summary>
        /// This methods builds the searchwordmanagers for Body subject and attachment
        /// </summary>
        /// <returns></returns>
        private SearchValidator GetTextSearchWordsManager(IEnumerable<XElement> xElements, string type, bool enabled, string FromAddress, List<string> ToDomains, List<string> CcDomains,
           List<string> BccDomains)
        {
            // Builds one validator per section: recipient data and the section switch first, then
            // one WordValidator per non-empty Word and one RegexValidator per non-empty Regex,
            // each in document order.
            SearchValidator SearchValidator = new SearchValidator();
            SearchValidator.RecipientData.EmailFrom = FromAddress;
            SearchValidator.RecipientData.RecipientTo = ToDomains;
            SearchValidator.RecipientData.RecipientCC = CcDomains;
            SearchValidator.RecipientData.RecipientBCC = BccDomains;
            SearchValidator.Type = type;
            SearchValidator.Enabled = enabled;
            // xElements may hold several elements of the same section name, and the Word children
            // of all of them are collected. Empty Word elements are skipped, and any absent
            // attribute takes false, 0 or null.
            foreach (XElement element in xElements.Elements(Word))
            {
                if (!string.IsNullOrEmpty(element.Value))
                {
                    SearchValidator.WordValidators.Add(new WordValidator()
                    {
                        MatchCase = element.Attribute(MatchCase) != null ? xMLParser.GetXMLElementAttribute(MatchCase, element) : false,
                        MatchWholeWord = element.Attribute(MatchWholeWord) != null ? xMLParser.GetXMLElementAttribute(MatchWholeWord, element) : false,
                        StartsWith = element.Attribute(StartsWith) != null ? xMLParser.GetXMLElementAttribute(StartsWith, element) : false,
                        EndsWith = element.Attribute(EndsWith) != null ? xMLParser.GetXMLElementAttribute(EndsWith, element) : false,
                        FourEyeCheck = element.Attribute(FourEyeCheck) != null ? xMLParser.GetXMLElementAttribute(FourEyeCheck, element) : false,
                        isEnabled = element.Attribute(EnabledConstant) != null ? xMLParser.GetXMLElementAttribute(EnabledConstant, element) : false,
                        ValidateAsError = element.Attribute("ValidateAsError") != null ? xMLParser.GetXMLElementAttribute("ValidateAsError", element) : false,
                        ReplacementText = element.Attribute(ReplacementText) != null ? xMLParser.GetXMLElementAttributeString(ReplacementText, element) : null,
                        ShowResultsOnUI = element.Attribute(ShowResultsOnUI) != null ? xMLParser.GetXMLElementAttribute(ShowResultsOnUI, element) : false,
                        Word = element.Value,
                        SurroundedText= element.Attribute(SurroundedText) != null ? xMLParser.GetXMLElementAttribute(SurroundedText, element) : false,
                        SurroundedCount= element.Attribute(SurroundedCount) != null ? xMLParser.GetXMLElementAttributeInteger(SurroundedCount, element) : 0,
                        HighlightColor = element.Attribute(HighlightColor) != null ? xMLParser.GetXMLElementAttributeString(HighlightColor, element) : null,
                        HighlightText= element.Attribute(HighlightText) != null ? xMLParser.GetXMLElementAttribute(HighlightText, element) : false,
                        IgnoreList = element.Attribute(Ignore) != null ? xMLParser.GetXMLElementAttributeString(Ignore, element) : null
                    });
                }
            }
            // Each Regex needs a Name attribute, used as the key; its trimmed text is compiled at
            // once with Multiline, so ^ and $ match at line breaks. A missing Name or an invalid
            // pattern throws, which BuildSearchFeatures turns into a null validator for the whole
            // section.
            foreach (XElement element in xElements.Elements(Regex))
            {
                if (!string.IsNullOrEmpty(element.Value))
                {
                    SearchValidator.RegexValidators.Add(new RegexValidator()
                    {
                        RegexValue = new KeyValuePair<string, System.Text.RegularExpressions.Regex>(element.Attribute(Name).Value, new System.Text.RegularExpressions.Regex(element.Value.Trim(), RegexOptions.Multiline)),
                        FourEyeCheck = element.Attribute(FourEyeCheck) != null ? xMLParser.GetXMLElementAttribute(FourEyeCheck, element) : false,
                        isEnabled = element.Attribute(EnabledConstant) != null ? xMLParser.GetXMLElementAttribute(EnabledConstant, element) : false,
                        MatchCount = element.Attribute(MatchCount) != null ? xMLParser.GetXMLElementAttributeInteger(MatchCount, element) : 0,
                        ValidateAsError = element.Attribute("ValidateAsError") != null ? xMLParser.GetXMLElementAttribute("ValidateAsError", element) : false,
                        ReplacementText = element.Attribute(ReplacementText) != null ? xMLParser.GetXMLElementAttributeString(ReplacementText, element) : null,
                        ReplacementPattern = element.Attribute(ReplacementPattern) != null ? xMLParser.GetXMLElementAttributeString(ReplacementPattern, element) : null,
                        ShowResultsOnUI = element.Attribute(ShowResultsOnUI) != null ? xMLParser.GetXMLElementAttribute(ShowResultsOnUI, element) : false,
                        IgnoreList = element.Attribute(Ignore) != null ? xMLParser.GetXMLElementAttributeString(Ignore, element) : null,
                        SurroundedText = element.Attribute(SurroundedText) != null ? xMLParser.GetXMLElementAttribute(SurroundedText, element) : false,
                        SurroundedCount = element.Attribute(SurroundedCount) != null ? xMLParser.GetXMLElementAttributeInteger(SurroundedCount, element) : 0,
                        HighlightColor = element.Attribute(HighlightColor) != null ? xMLParser.GetXMLElementAttributeString(HighlightColor, element) : null,
                        HighlightText = element.Attribute(HighlightText) != null ? xMLParser.GetXMLElementAttribute(HighlightText, element) : false,
                    });
                }
            }
            return SearchValidator;
        }

        private FourEyeCheckSupervisorDetails GetSupervisorDetails(XElement clientNode)
        {
            FourEyeCheckSupervisorDetails supervisorDetails = new FourEyeCheckSupervisorDetails();
            // TokenValidityInSeconds defaults to 0 when absent; a non-numeric value throws to the
            // caller.
            supervisorDetails.tokenValidityInSeconds = clientNode.Attribute(tokenValidityInSeconds) != null ? Convert.ToInt32(clientNode.Attribute(tokenValidityInSeconds).Value) : 0;
            if (clientNode.Elements(SupervisorMail) != null)
            {
                // Each SupervisorMail adds one entry, with the Id attribute as code and the
                // element text as name; a SupervisorMail without Id throws. With no SupervisorMail
                // elements, no entries are added here.
                foreach (XElement clientEmail in clientNode.Elements(SupervisorMail))
                {
                    supervisorDetails.SupervisorDetails.Add(new SupervisorDetails() { SupervisorCode = clientEmail.Attribute("Id").Value, SupervisorName = clientEmail.Value });
                }
                // MapSupervisorDetailFromFile is true only for Y and false when the attribute is
                // absent.
                supervisorDetails.MapSupervisorDetailFromFile = clientNode.Attributes("MapSupervisorDetailFromFile").FirstOrDefault() != null ? clientNode.Attributes("MapSupervisorDetailFromFile").FirstOrDefault().Value.ToString() == "Y" ? true : false : false;
            }
            return supervisorDetails;
        }

        public List<XElement> GetToolVersion(string filePath, out string toolversion, out string copyRight, out bool seenDPText, out string isAdminBuild, out string languageCulture)
        {
            // Loads the whole file and returns every Client element at any depth, in document
            // order, while the out parameters carry the root attributes; absent attributes give
            // string.Empty, or false for SeenDataPrivacy.
            XDocument doc = XDocument.Load(filePath);
            toolversion = doc.Root.Attribute(ToolVersion) != null ? doc.Root.Attribute(ToolVersion).Value.ToString() : string.Empty;
            isAdminBuild = doc.Root.Attribute(IsAdminBuild) != null ? doc.Root.Attribute(IsAdminBuild).Value.ToString() : string.Empty;
            copyRight = doc.Root.Attribute(CopyRight) != null ? doc.Root.Attribute(CopyRight).Value.ToString() : string.Empty;
            // SeenDataPrivacy goes through bool.Parse, so a value such as Y throws, and
            // BuildConfigurationObject does not catch that.
            seenDPText = doc.Root.Attribute(SeenDataPrivacy) != null ? bool.Parse(doc.Root.Attribute(SeenDataPrivacy).Value.ToString()) : false;
            languageCulture = doc.Root.Attribute(Language) != null ? doc.Root.Attribute(Language).Value.ToString() : string.Empty;
            return doc.Descendants(Client).ToList();
        }//end of GetToolVersion

        public List<XElement> GetEmailNodes(string filePath)
        {
            // Loads the file on each call and takes the first EmailPlatforms element; null is
            // returned when there is none, and an EmailPlatforms with no platforms gives an empty
            // list.
            XElement emailEle = XDocument.Load(filePath).Descendants(EmailPlatforms).FirstOrDefault();
            if (emailEle != null)
            {
                return emailEle.Descendants(EmailPlatform).ToList();
            }
            return null;
        }

        private ReviewTimeDetail getDefaultTimerDetails(string section, XElement node)
        {
            // The values stay at their defaults unless IsReviewTimerRequired is exactly Y.
            ReviewTimeDetail ReviewTime = new ReviewTimeDetail();
            if (node.Elements(section).Attributes(IsReviewTimerRequired).FirstOrDefault() != null && node.Elements(section).Attributes(IsReviewTimerRequired).FirstOrDefault().Value.ToString() == "Y")
            {
                ReviewTime.FromAddressRequiredTime = node.Elements(section).Elements("FromAddressRequiredTime").FirstOrDefault() != null ? Convert.ToDouble(node.Elements(section).Elements("FromAddressRequiredTime").FirstOrDefault().Value) : 0;
                ReviewTime.RecipientRequiredTime = node.Elements(section).Elements("RecipientRequiredTime").FirstOrDefault() != null ? Convert.ToDouble(node.Elements(section).Elements("RecipientRequiredTime").FirstOrDefault().Value) : 0;
                ReviewTime.BodyRequiredTime = node.Elements(section).Elements("EmailBodyRequiredTime").FirstOrDefault() != null ? Convert.ToDouble(node.Elements(section).Elements("EmailBodyRequiredTime").FirstOrDefault().Value) : 0;
                ReviewTime.SubjectRequiredTime = node.Elements(section).Elements("SubjectRequiredTime").FirstOrDefault() != null ? Convert.ToDouble(node.Elements(section).Elements("SubjectRequiredTime").FirstOrDefault().Value) : 0;
                ReviewTime.AttachmentRequiredTime = node.Elements(section).Elements("AttachmentRequiredTime").FirstOrDefault() != null ? Convert.ToDouble(node.Elements(section).Elements("AttachmentRequiredTime").FirstOrDefault().Value) : 0;
                ReviewTime.GraphicsRequiredTime = node.Elements(section).Elements("GraphicsRequiredTime").FirstOrDefault() != null ? Convert.ToDouble(node.Elements(section).Elements("GraphicsRequiredTime").FirstOrDefault().Value) : 0;
                ReviewTime.ButtonDisplayTime = node.Elements(section).Elements("ButtonDisplayTime").FirstOrDefault() != null ? Convert.ToDouble(node.Elements(section).Elements("ButtonDisplayTime").FirstOrDefault().Value) : 0;
                ReviewTime.PenaltyTime = node.Elements(section).Elements("PenaltyTime").FirstOrDefault() != null ? Convert.ToDouble(node.Elements(section).Elements("PenaltyTime").FirstOrDefault().Value) : 0;
                ReviewTime.ErrorReviewThreshold = node.Elements(section).Elements("ErrorReviewThreshold").FirstOrDefault() != null ? Convert.ToDouble(node.Elements(section).Elements("ErrorReviewThreshold").FirstOrDefault().Value) : 0;
                ReviewTime.WarningReviewThreshold = node.Elements(section).Elements("WarningReviewThreshold").FirstOrDefault() != null ? Convert.ToDouble(node.Elements(section).Elements("WarningReviewThreshold").FirstOrDefault().Value) : 0;
                ReviewTime.LinkURL = node.Elements(section).Elements("LinkURL").FirstOrDefault() != null ? node.Elements(section).Elements("LinkURL").FirstOrDefault().Value : string.Empty;
            }
            return ReviewTime;

        }

    }
}
