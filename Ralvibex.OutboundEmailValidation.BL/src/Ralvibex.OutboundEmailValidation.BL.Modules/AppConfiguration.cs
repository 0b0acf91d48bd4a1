/*
 * Turns per-client XML configuration into ConfigurationObject instances for the outbound email
 * checks. The constructor picks the IXMLParser that every later read goes through.
 * BuildConfigurationObject asks that parser for all client nodes and copies each node's feature
 * flags, domain lists, timers, precheck and advanced matching settings, using the private helpers
 * for nested sections. Most flags are "Y" text compared exactly, while some sections use "True"
 * comparisons or bool.Parse. Most reads chain FirstOrDefault().Value, so a missing element or
 * attribute throws instead of falling back to a default.
 */
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Configuration;
using ConfigurationObject = BRAVATO.ConfigurationManager.Entities.ConfigurationObject;
using XMLParser = BRAVATO.ConfigurationManager.XMLParser;
using WebBrowserXMLParser = BRAVATO.ConfigurationManager.XMLParser;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Read XML configuration and build application configuration object
    /// </summary>
    public class AppConfiguration:IAppConfiguration
    {
        #region FEATURES
        //CONSTANTS
        private const string IsAdminBuild = "IsAdminBuild";
        /// <summary>
        /// Element and attribute names looked up under each client's Features element. Some of them
        /// name attributes rather than elements: ExtractZipFiles is read from AttachmentScan,
        /// ValidateAsError from MultipleDomainBlock, and EnableSelectAll from
        /// GraphicAttachmentCheck. Each value must match the configuration file exactly, including
        /// case, because the LINQ to XML lookups below compare names ordinally.
        /// </summary>
        private const string Features = "Features";
        private const string AttachmentScan = "AttachmentScan";
        private const string ExtractZipFiles = "ExtractZipFiles";
        /// <summary>
        /// The ErrorWith4EyeCheck attribute is read from Recipients/Blacklist, MultipleDomainBlock,
        /// CheckUnRestrictedMimeTypes and ForceAttachmentEncryption to fill the matching
        /// FourEyeCheckFeatures sections. CheckForAttachmentsOwnerFourEyeCheck further down holds
        /// the same text.
        /// </summary>
        private const string FourEyecheckEnabled = "ErrorWith4EyeCheck";
        private const string MultipleDomainBlockWarning = "MultipleDomainBlock";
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
        /// <summary>
        /// CheckUnRestrictedMimeTypes is the on/off switch under Features, while
        /// UnRestrictedMimeTypes is a separate list element directly under the client node that
        /// holds MimeType children.
        /// </summary>
        private const string UnRestrictedMimeType = "CheckUnRestrictedMimeTypes";
        private const string CheckMeetings= "CheckMeetings";
        private const string ForceEncryption = "ForceAttachmentEncryption";
        /// <summary>
        /// Domain is the child tag of the From, Blacklist and Whitelist domain lists, and it is
        /// also the descendant name collected from client bypass lists.
        /// </summary>
        private const string Domain = "Domain";
        private const string NotCondition = "NotCondition";
        private const string Ignore = "Ignore";
        private const string MimeType = "MimeType";
        private const string UnRestrictedMimeTypes = "UnRestrictedMimeTypes";
        private const string GraphicAttachmentTypes = "GraphicAttachmentTypes";
        private const string TextSearchTypes = "TextSearchTypes";
        private const string EncryptionCheckTypes = "EncryptionCheckTypes";

        #endregion

        #region CONFIGURATION
        //CONSTANTS
        private const string From = "From";
        /// <summary>
        /// Name, Default, AccountName and MailboxName are attributes of the client node itself.
        /// Each is read with Attribute(...).Value, so a client node without any one of them makes
        /// the build throw.
        /// </summary>
        private const string Name = "Name";
        private const string Default = "Default";
        private const string AccountName = "AccountName";
        private const string AuditMailbox = "MailboxName";
        private const string Recipients = "Recipients";
        /// <summary>
        /// FourEyeCheck names a child element of the client node that holds supervisors and
        /// maintenance settings. It is also used as an attribute name on individual Word and Regex
        /// search entries.
        /// </summary>
        private const string FourEyeCheck = "FourEyeCheck";
        private const string SupervisorMail = "SupervisorMail";

        /// <summary>
        /// Blacklist and Whitelist are children of the Recipients element. BlockError and
        /// NotCondition are attributes of Blacklist.
        /// </summary>
        private const string Blacklist = "Blacklist";
        private const string BlacklistBlockError = "BlockError";
        private const string Whitelist = "Whitelist";

        private const string DelayEmail = "DelayEmailSend";
        /// <summary>
        /// defaultDelayValueInMinutes is an attribute on DelayEmailSend. FileFormatValidation
        /// carries Enabled and BlockSendOnError as attributes, and Separator, DateFormat,
        /// FileFormat, FileNameRecipientDomainCheck and PseudoNameLength as child elements.
        /// </summary>
        private const string DefaultSendDelayInMinutes = "defaultDelayValueInMinutes";
        private const string RecepientSelectAll = "RecepientSelectAllEnabled";
        private const string FileFormatValidationEnabled = "FileFormatValidation";
        /// <summary>
        /// EnabledConstant and SearchEnabled hold the same text, so either one reads the same
        /// attribute name.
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
        //VARIABLES
        IXMLParser xMLParser;

        #endregion

        #region Pre - Search        
        //CONSTANTS
        private const string TextSearch = "TextSearch";
        private const string ReviewTimer = "ReviewTimer";
        private const string IsReviewTimerRequired = "IsReviewTimerRequired";
        /// <summary>
        /// Body, Subject and Attachment name the children of TextSearch. The same constants select
        /// the matching section under Precheck, BypassView and AdvancedMatching, so one value picks
        /// the same section everywhere.
        /// </summary>
        private const string SearchEnabled = "Enabled";
        private const string BodySearch = "Body";
        private const string SubjectSearch = "Subject";
        private const string AttachmentSearch = "Attachment";
        /// <summary>
        /// EmailId is the tag of whitelisted addresses under Recipients/Whitelist and the
        /// descendant name collected for bypass email lists.
        /// </summary>
        private const string WhiteListEmailIds = "EmailId";
        /// <summary>
        /// Word and Regex are the child element names of each TextSearch section; Word is also the
        /// entry tag inside AdvanceMatchKeywordList.
        /// </summary>
        private const string Word = "Word";
        private const string MatchCase = "MatchCase";
        private const string MatchWholeWord = "MatchWholeWord";
        private const string StartsWith = "StartsWith";
        private const string EndsWith = "EndsWith";
        private const string Regex = "Regex";

        /// <summary>
        /// EnableAuditLog is a Features element whose attributes TurnOffPIICapture, PIIString,
        /// CaptureRecipientDomain and DefaultValForRecipientDomain supply the audit log privacy
        /// settings.
        /// </summary>
        private const string EnableAuditLog = "EnableAuditLog";

        private const string CompanyNameInputPrompt = "CompanyNameInputPrompt";

        /// <summary>
        /// TokenValidityInSeconds is an attribute of the FourEyeCheck element and is converted to
        /// an integer in GetSupervisorDetails.
        /// </summary>
        private const string TokenValidityInSeconds = "TokenValidityInSeconds";

        private const string TurnOffPIICapture = "TurnOffPIICapture";
        private const string PIIString = "PIIString";
        private const string CaptureRecipientDomain = "CaptureRecipientDomain";
        private const string DefaultValForRecipientDomain = "DefaultValForRecipientDomain";

        /// <summary>
        /// ShowCompanyNameInputPrompt holds the same text as CompanyNameInputPrompt. LabelText,
        /// TextBoxLabel and InformationText are attributes of that Features element and are read
        /// only once company-name checks are switched on.
        /// </summary>
        private const string ShowCompanyNameInputPrompt = "CompanyNameInputPrompt";
        private const string LabelTextCompanyNameInputPrompt = "LabelText";
        private const string TextBoxLabelCompanyNameInputPrompt = "TextBoxLabel";
        private const string InformationTextCompanyNameInputPrompt = "InformationText";

        #endregion

        #region Post - Search
        /// <summary>
        /// AttachmentEncryptionCheck is a Features flag. defaultAllowedDomains and CheckBCCDomain
        /// are attributes of the MultipleDomainBlock element.
        /// </summary>
        private const string AttachmentEncryptionCheck = "AttachmentEncryptionCheck";
        private const string DefaultDomainsValue = "defaultAllowedDomains";
        private const string MultipleDomainsInBCC= "CheckBCCDomain";

        #region AttachmentOwnerCheck
        /// <summary>
        /// CheckForAttachmentsOwner is a Features element whose ValidateAsError attribute is
        /// compared with "Y". Its ErrorWith4EyeCheck attribute is compared with "True" instead.
        /// </summary>
        private const string CheckForAttachmentsOwner = "CheckForAttachmentsOwner";
        private const string ValidateAttachmentsOwnerAsError = "ValidateAsError";
        private const string CheckForAttachmentsOwnerFourEyeCheck = "ErrorWith4EyeCheck";
        #endregion

        #region Attachment File size check

        /// <summary>
        /// FileSize is an attribute of AttachmentFileSizeCheck; its text is stored as it stands,
        /// with no numeric conversion here.
        /// </summary>
        private const string AttachmentFileSizeCheck = "AttachmentFileSizeCheck";
        private const string FileSize = "FileSize";
        #endregion
        #region Body/ByPass subject/content for advance match

        /// <summary>
        /// ByPassSubject and ByPassBodyContent are Features elements whose text is read as a "Y"
        /// flag.
        /// </summary>
        private const string ByPassSubject = "ByPassSubject";
        private const string ByPassBodyContent = "ByPassBodyContent";
        
        #endregion
        //***ExcelHiddeninfo
        private const string ExcelHiddeninfo = "ExcelHiddeninfo";
        #region Catalog base Advance match
        /// <summary>
        /// DistributionListValidation is a Features flag. ClientBypassList and
        /// AdvanceMatchKeywordList are looked up directly under the client node by the list helpers
        /// at the end of the class.
        /// </summary>
        private const string DistributionListValidation = "DistributionListValidation";
        private const string ClientBypassList = "ClientBypassList";
        private const string AdvanceMatchKeywordList = "AdvanceMatchKeywordList";
        #endregion
        /// <summary>
        /// AdvancedMatching carries the Enabled, KeyIdentifier and MinTargetMatchRequired
        /// attributes. Its children are the per-section settings and the CatalogMaintenance,
        /// AdvanceSearchByPassEVT, AttachmentAdvanceSearch and RecipientValidationResult elements.
        /// </summary>
        private const string AdvancedMatching = "AdvancedMatching";

        /// <summary>
        /// SupervisorMaintenance is a child of the FourEyeCheck element, not of AdvancedMatching as
        /// the catalog settings are.
        /// </summary>
        private const string SupervisorMaintenance = "SupervisorMaintenance";
        #endregion
        #region Build Configuration Object 
        /// <summary>
        /// Initializes app configuration
        /// </summary>
        /// <param name="IsWebBrowser"></param>
        /// <param name="isAPI"></param>
        /// <param name="apiParser"></param>
        public AppConfiguration(bool IsWebBrowser = false,bool isAPI=false,IXMLParser apiParser=null)
        {
            //IF API DEFAULT FOR SINGLETON IS WEBBROWSER TRUE
            //HENCE CONTROL TO COME OUT
            if (isAPI)
            {
                // In API mode the supplied parser is stored as given and the constructor returns
                // at once. A null apiParser therefore leaves the field null, and the first read
                // through it throws NullReferenceException.
                xMLParser = apiParser;
                return;
            }
            // Outside API mode, IsWebBrowser decides which of the two parser aliases is created.
            // That instance then serves every read for the lifetime of this object.
            if (!IsWebBrowser)
            {
                xMLParser = new XMLParser();
            }
            else
            {
                xMLParser = new WebBrowserXMLParser();
            }
        }

        /// <summary>
        /// The below method built the Configuration Object
        /// </summary>
        /// <returns></returns>
        public List<ConfigurationObject> BuildConfigurationObject()
        {

            string toolVersion                      = string.Empty;
            string copyrightText                    = string.Empty;
            string isAdminBuild                     = string.Empty;
            string languageCulture                  = string.Empty;
            bool seenDPText                         = false;
            List<ConfigurationObject> configList    = new List<ConfigurationObject>();

            /*
            GetToolVersion build the configuration object with runtime environment variables
            like -ToolVersion,CopyRightText,SeenDPText,Admin Build,LanguageCulture
            */
            var xml = xMLParser.GetToolVersion(out toolVersion,out copyrightText, out seenDPText, out isAdminBuild, out languageCulture);

            // A null or empty client collection skips the loop, and the method returns an empty
            // list rather than null. Null entries inside the collection are skipped one at a time.
            if (xml != null && xml.Count > 0)
            {
                foreach(var clientNode in xml)
                {
                    if (clientNode != null)
                    {
                        /*
                        ConfigurationObject defines the schema or the objecyinstance for which the values to appluication 
                        Configuration is set,this aplay the main role in the application here,Here clientNode correspond to client for which the value were fetched
                        from the XML Config 
                        */
                        ConfigurationObject config = new ConfigurationObject();
                        config.clienNode        = clientNode;
                        // Only the exact text "Y" counts as an admin build; "y", "Yes" or an empty
                        // string all give false.
                        config.IsAdminBuild     = isAdminBuild == "Y" ? true : false;
                        config.LanguageCulture  = languageCulture;
                        config.ToolVersion      = toolVersion;
                        config.CopyrightText    = copyrightText;
                        config.SeenDPText       = seenDPText;

                        /*
                            FEATURES 
                            Read all the root level features based on client specific configuration and 
                            set it to default configuration when specific path is not found.
                        */

                        #region FEATURES
                        config.CheckUnRestrictedMimeTypes           = clientNode.Elements(Features).
                                                                      Elements(UnRestrictedMimeType).
                                                                      FirstOrDefault().
                                                                      Value.ToString()
                                                                      == "Y" ? true : false;

                        // The AttachmentScan element's text is the scan switch. The next
                        // assignment reads ExtractZipFiles from the same element, so that element
                        // must be present even when scanning is off; otherwise FirstOrDefault
                        // returns null and .Value throws.
                        config.CheckAttachmentsScan                 = clientNode.Elements(Features).
                                                                      Elements(AttachmentScan).
                                                                      FirstOrDefault().
                                                                      Value.ToString()
                                                                      == "Y" ? true : false;

                        config.ExtractZipFiles                      = clientNode.Elements(Features).
                                                                      Elements(AttachmentScan).
                                                                      Attributes(ExtractZipFiles).
                                                                      FirstOrDefault().
                                                                      Value.ToString()
                                                                      == "Y" ? true : false;
                        
                         // The text of MultipleDomainBlock is the warning switch, and its
                         // attributes give the error mode, the allowed domain count and the BCC
                         // check. A missing element therefore makes the first of these four reads
                         // throw.
                         config.MultipleDomainBlockWarning          = clientNode.Elements(Features).
                                                                      Elements(MultipleDomainBlockWarning).
                                                                      FirstOrDefault().
                                                                      Value.ToString()
                                                                      == "Y" ? true : false;

                         config.MultipleRecepientsValidateAsError   = clientNode.Elements(Features).
                                                                      Elements(MultipleDomainBlockWarning).
                                                                      Attributes(MultipleRecepientsValidateAsError).
                                                                      FirstOrDefault().
                                                                      Value.ToString()
                                                                      == "Y" ? true : false;

                         // Convert.ToInt32 turns the defaultAllowedDomains text into a count: "2"
                         // gives 2. A missing attribute throws NullReferenceException at .Value,
                         // and text such as "two" throws FormatException. Nothing in this method
                         // catches either, so one bad client stops the whole build.
                         config.AllowedDomainsInRecipients          = Convert.ToInt32(clientNode.Elements(Features).
                                                                      Elements(MultipleDomainBlockWarning).
                                                                      Attributes(DefaultDomainsValue).
                                                                      FirstOrDefault().
                                                                      Value);

                         config.CheckBCCDomainCount                 = clientNode.Elements(Features).
                                                                      Elements(MultipleDomainBlockWarning).
                                                                      Attributes(MultipleDomainsInBCC).
                                                                      FirstOrDefault().
                                                                      Value.ToString()
                                                                      == "Y" ? true : false;




                        // Each of these Features flags is true only for the exact element text
                        // "Y". A missing element throws because FirstOrDefault returns null before
                        // .Value.
                        config.CheckGraphicsAttachments             = clientNode.Elements(Features).
                                                                      Elements(GraphicAttachmentCheck).
                                                                      FirstOrDefault().
                                                                      Value.ToString()
                                                                      == "Y" ? true : false;
                        config.CheckByPassSubject                   = clientNode.Elements(Features).
                                                                      Elements(ByPassSubject).
                                                                      FirstOrDefault().
                                                                      Value.ToString()
                                                                      == "Y" ? true : false;

                        config.CheckByPassBodyContent               = clientNode.Elements(Features).
                                                                      Elements(ByPassBodyContent).
                                                                      FirstOrDefault().
                                                                      Value.ToString()
                                                                      == "Y" ? true : false;
                        config.CheckMeetings                        = clientNode.Elements(Features).
                                                                      Elements(CheckMeetings).
                                                                      FirstOrDefault().
                                                                      Value.ToString()
                                                                      == "Y" ? true : false;

                        #endregion

                        #region CONFIGURATION
                        // The domain and mime type lists are collected through the parser from the
                        // element that holds them. When Recipients itself is missing, the chained
                        // .Element call throws before the parser is reached.
                        config.FromDomains                             = xMLParser.GetXMLElementsByTag(Domain, clientNode.Element(From));
                        // Supervisor details come from the FourEyeCheck element. The same helper
                        // runs again for supervisorDetails further down and produces a second,
                        // separate object from the same XML.
                        config.SupervisorCheckMails                    = GetSupervisorDetails(clientNode.Element(FourEyeCheck));
                        config.BlacklistsDomains                       = xMLParser.GetXMLElementsByTag(Domain, clientNode.Element(Recipients).Element(Blacklist));
                        config.BlacklistDomainCheck                    = xMLParser.GetXMLElementAttribute(NotCondition, clientNode.Element(Recipients).Element(Blacklist));
                        config.BlacklistBlockError                     = xMLParser.GetXMLElementAttribute(BlacklistBlockError, clientNode.Element(Recipients).Element(Blacklist));
                        config.WhiteListDomains                        = xMLParser.GetXMLElementsByTag(Domain, clientNode.Element(Recipients).Element(Whitelist));
                        config.WhiteListEmailIds                       = xMLParser.GetXMLElementsByTag(WhiteListEmailIds, clientNode.Element(Recipients).Element(Whitelist));
                        config.UnRestrictedMimeTypes                   = xMLParser.GetXMLElementsByTag(MimeType, clientNode.Element(UnRestrictedMimeTypes));
                        config.EncryptionCheckMimeTypes                = xMLParser.GetXMLElementsByTag(MimeType, clientNode.Element(EncryptionCheckTypes));
                        config.GraphicMimeTypes                        = xMLParser.GetXMLElementsByTag(MimeType, clientNode.Element(GraphicAttachmentTypes));
                        config.TextSearchMimeTypes                     = xMLParser.GetXMLElementsByTag(MimeType, clientNode.Element(TextSearchTypes));
                        // ClientName must be assigned before FileNameClientPseudo, which is
                        // derived from it a few statements below.
                        config.ClientName                              = clientNode.Attribute(Name).Value.ToString();
                        config.IsDefaultConfig                         = clientNode.Attribute(Default).Value.ToString()
                                                                         == "Y" ? true : false;
                        config.ClientAccountName                       = clientNode.Attribute(AccountName).Value.ToString();
                        config.AuditMailbox                            = clientNode.Attribute(AuditMailbox).Value.ToString();
                        config.CheckForceAttachmentEncryption          = clientNode.Elements(Features).
                                                                         Elements(ForceEncryption).
                                                                         FirstOrDefault().
                                                                         Value.ToString()
                                                                         == "Y" ? true : false;
                        config.DelayEmailSending                       = clientNode.Elements(Features).
                                                                         Elements(DelayEmail).
                                                                         FirstOrDefault().
                                                                         Value.ToString()
                                                                         == "Y" ? true : false;
                        // The delay length comes from the defaultDelayValueInMinutes attribute:
                        // "15" gives 15. It is converted even when the DelayEmailSend text is not
                        // "Y", so the attribute must still hold a number in that case.
                        config.DelayEmailSendingValue                  = Convert.ToInt32(clientNode.Elements(Features).
                                                                         Elements(DelayEmail).
                                                                         Attributes(DefaultSendDelayInMinutes).
                                                                         FirstOrDefault().Value);

                        config.CheckForRecipientSelectAll              = clientNode.Elements(Features).
                                                                         Elements(RecepientSelectAll).
                                                                         FirstOrDefault().
                                                                         Value.ToString()
                                                                         == "Y" ? true : false;

                        config.CheckForGraphicSelectAll                = clientNode.Elements(Features).
                                                                         Elements(GraphicAttachmentCheck).
                                                                         Attributes(GraphicSelectAll).
                                                                         FirstOrDefault().
                                                                         Value.ToString()
                                                                         == "Y" ? true : false;

                        config.CheckForFileFormatValidation            = clientNode.Elements(Features).
                                                                         Elements(FileFormatValidationEnabled).
                                                                         Attributes(EnabledConstant).
                                                                         FirstOrDefault().
                                                                         Value.ToString()
                                                                         == "Y" ? true : false;

                        // The pseudo name takes the first PseudoNameLength characters of
                        // ClientName, upper-cases them and reverses them. With the name "Alpha"
                        // and a length of 3, "ALP" becomes "PLA".
                        config.FileNameClientPseudo                    = GetPseudoNameFromDomain(config.ClientName,
                                                                         Convert.ToInt32(clientNode.Elements(Features).
                                                                         Elements(FileFormatValidationEnabled).
                                                                         Elements(PseudoNameLengthConstant).FirstOrDefault().
                                                                         Value));

                        // Every character of the Separator text becomes its own separator: "_-"
                        // gives '_' and '-'. An empty element gives an empty array.
                        config.SeparatorFileName                      =clientNode.Elements(Features).
                                                                         Elements(FileFormatValidationEnabled).
                                                                         Elements(SeparatorConstant).FirstOrDefault().
                                                                         Value.ToCharArray();
                        config.DateFileName                           = clientNode.Elements(Features).
                                                                        Elements(FileFormatValidationEnabled).
                                                                        Elements(DateFormatConstant).FirstOrDefault().
                                                                        Value.ToString();
                        config.FileFormat                              = clientNode.Elements(Features).
                                                                         Elements(FileFormatValidationEnabled).
                                                                         Elements(FileFormatConstant).FirstOrDefault().
                                                                         Value.ToString();

                        config.CheckFromValidation                     = clientNode.Elements(Features).
                                                                         Elements(CheckFromAddressConstant).
                                                                         FirstOrDefault().
                                                                         Value.ToString() == "Y" ? true : false;

                        config.HideWhiteListedFrom                     = (clientNode.Elements(Features).
                                                                         Elements(HideWhiteListedFromConstant).
                                                                         FirstOrDefault().
                                                                         Value.ToString() == "Y") ? true : false;

                        // FileNameRecipientDomainCheck is a child element of FileFormatValidation,
                        // not an attribute, and its text must be exactly "Y".
                        config.CheckRecipientAttachmentDomain          = clientNode.Elements(Features).
                                                                         Elements(FileFormatValidationEnabled).
                                                                         Elements(FileNameRecipientDomainCheckConstant).FirstOrDefault().
                                                                         Value.ToString() == "Y" ? true : false;
                        // BlockSendOnError is an attribute of FileFormatValidation, next to
                        // Enabled, and decides whether a file-name format problem stops sending.
                        config.ForceFileNameFormatError                = (clientNode.Elements(Features).Elements(FileFormatValidationEnabled).
                                                                         Attributes(BlockSendOnErrorConstant).
                                                                         FirstOrDefault().
                                                                         Value.ToString() == "Y") ? true : false;
                        config.DistributionListValidation              = clientNode.Elements(Features).
                                                                         Elements(DistributionListValidation).
                                                                         FirstOrDefault().
                                                                         Value.ToString() == "Y" ? true : false;
                        config.EnableAuditLog                          = (clientNode.Elements(Features).
                                                                         Elements(EnableAuditLog).
                                                                         FirstOrDefault().
                                                                         Value.ToString() == "Y") ? true : false;
                        config.AttachmentEncryptionCheck               = clientNode.Elements(Features).
                                                                         Elements(AttachmentEncryptionCheck).
                                                                         FirstOrDefault().
                                                                         Value.ToString()
                                                                         == "Y" ? true : false;
                        // Each four-eye flag is read through the parser from the
                        // ErrorWith4EyeCheck attribute of the element that owns that check, so
                        // every check section keeps its own setting.
                        config.FourEyeCheckFeatures.RecipientSection=    xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Recipients).Element(Blacklist));
                        config.FourEyeCheckFeatures.MultipleDomainSection= xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Features).Element(MultipleDomainBlockWarning));
                        config.FourEyeCheckFeatures.UnRestrictedMimeTypesSection= xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Features).Element(UnRestrictedMimeType));
                        config.FourEyeCheckFeatures.ForceAttachmentEncryptionSection = xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(Features).Element(ForceEncryption));

                        config.AttachmentFileSizeCheck = clientNode.Elements(Features).
                                                                         Elements(AttachmentFileSizeCheck).
                                                                         FirstOrDefault().
                                                                         Value.ToString() == "Y" ? true : false;
                        // The threshold stays the raw attribute text, for example "10". Converting
                        // it to a number is left to whoever reads AttachmentThresholdFileSize.
                        config.AttachmentThresholdFileSize             = clientNode.Elements(Features).
                                                                         Elements(AttachmentFileSizeCheck).
                                                                         Attributes(FileSize).
                                                                         FirstOrDefault().
                                                                         Value;
                        #endregion

                        #region PRE - SEARCH
                        // The TextSearch Enabled attribute and the Enabled attribute of each child
                        // section are read separately. A missing TextSearch element throws at the
                        // chained .Element calls for the child sections.
                        config.TextSearchEnabled                         = xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch));
                        config.BodySearchEnabled                         = xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch).Element(BodySearch)); 
                        config.AttachmentSearchEnabled                   = xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch).Element(AttachmentSearch));
                        config.SubjectSearchEnabled                      = xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch).Element(SubjectSearch));
                        config.supervisorDetails                         = GetSupervisorDetails(clientNode.Element(FourEyeCheck));
                        // IsReviewTimerRequired is read here as a flag. getDefaultTimerDetails
                        // reads it again and fills the timer values only when it is "Y".
                        config.ReviewTimerRequired                       = clientNode.Elements(ReviewTimer).
                                                                           Attributes(IsReviewTimerRequired).
                                                                           FirstOrDefault().
                                                                           Value.ToString() == "Y" ? true : false;
                        config.ReviewTime                                = getDefaultTimerDetails(ReviewTimer, clientNode);
                        config.CheckForAttachmentsOwner                  = clientNode.Elements(Features).
                                                                           Elements(CheckForAttachmentsOwner).
                                                                           FirstOrDefault().
                                                                           Value.ToString() == "Y" ? true : false;
                        // ValidateAsError is taken from the first CheckForAttachmentsOwner element
                        // and must be exactly "Y".
                        config.ValidateAttachmentsOwnerAsError           = clientNode.Elements(Features).
                                                                           Elements(CheckForAttachmentsOwner).
                                                                           FirstOrDefault().Attributes(ValidateAttachmentsOwnerAsError).
                                                                           FirstOrDefault().Value.ToString() == "Y" ? true : false;
                        // This flag is compared with "True", not "Y", so a file that writes "Y"
                        // here gets false.
                        config.CheckForAttachmentsOwnerFourEyeCheckEnabled = clientNode.Elements(Features).
                                                                             Elements(CheckForAttachmentsOwner).
                                                                             FirstOrDefault().Attributes(CheckForAttachmentsOwnerFourEyeCheck).
                                                                             FirstOrDefault().Value.ToString() == "True" ? true : false;
                        // The four PII settings all live on the EnableAuditLog element. PIIString
                        // and DefaultValForRecipientDomain are kept as text, while the other two
                        // are "Y" flags.
                        config.DisablePIILog                             = clientNode.Elements(Features).
                                                                           Elements(EnableAuditLog).
                                                                           Attributes(TurnOffPIICapture).
                                                                           FirstOrDefault().
                                                                           Value.ToString() == "Y" ? true : false;
                        config.PIIString                                 = clientNode.Elements(Features).
                                                                           Elements(EnableAuditLog).
                                                                           Attributes(PIIString).
                                                                           FirstOrDefault().
                                                                           Value.ToString();
                        config.CaptureRecipientDomain                    = clientNode.Elements(Features).
                                                                           Elements(EnableAuditLog).
                                                                           Attributes(CaptureRecipientDomain).
                                                                           FirstOrDefault().
                                                                           Value.ToString() == "Y" ? true : false;
                      config.DefaultValForRecipientDomain                = clientNode.Element(Features).
                                                                           Elements(EnableAuditLog).
                                                                           Attributes(DefaultValForRecipientDomain).
                                                                           FirstOrDefault().
                                                                           Value.ToString();
                        #endregion

                        #region POST - SEARCH
                        // Each list is empty unless that Precheck section's Enabled attribute is
                        // exactly "True"; see getPrecheckDetails.
                        config.PrecheckDetailsSubject                    = getPrecheckDetails(SubjectSearch, clientNode);
                        config.PrecheckDetailsBody                       = getPrecheckDetails(BodySearch, clientNode);
                        config.PrecheckDetailsAttachment                 = getPrecheckDetails(AttachmentSearch, clientNode);
                        // Bypass view settings are read only for Body and Attachment; there is no
                        // subject bypass view.
                        config.BodyBypassViewDetails                     = GetBypassViewDetails(BodySearch, clientNode);
                        config.AttachmentBypassViewDetails               = GetBypassViewDetails(AttachmentSearch, clientNode);
                        // The recipient precheck is on only when Precheck/Recipient has
                        // Enabled="True"; "true" or "Y" give false.
                        config.PrecheckRecipient                         = clientNode.Elements("Precheck").
                                                                           Elements("Recipient").
                                                                           Attributes("Enabled").FirstOrDefault().
                                                                           Value.ToString() == "True" ? true : false;
                        // IsAdvanceMatchingEnabled uses "Y" while the per-section AdvancedMatching
                        // flags use bool.Parse. The header and section attributes therefore expect
                        // different spellings.
                        config.IsAdvanceMatchingEnabled                  = clientNode.Elements(AdvancedMatching).Attributes("Enabled").
                                                                           FirstOrDefault().
                                                                           Value.ToString() == "Y" ? true : false;
                        config.KeyIdentifier                             = clientNode.Elements(AdvancedMatching).
                                                                           Attributes("KeyIdentifier").FirstOrDefault().Value.ToString();
                        // MinTargetMatchRequired must be an integer: "3" gives 3, and non-numeric
                        // text throws FormatException.
                        config.MinTargetMatchRequired                    = Convert.ToInt32(clientNode.Elements(AdvancedMatching).
                                                                           Attributes("MinTargetMatchRequired").FirstOrDefault().Value.ToString());
                        config.AttachmentMatchingDetails                 = GetAdvanceMatchingDetails(AttachmentSearch, clientNode);
                        config.SubjectMatchingDetails                    = GetAdvanceMatchingDetails(SubjectSearch, clientNode);
                        config.BodyMatchingDetails                       = GetAdvanceMatchingDetails(BodySearch, clientNode);
                        config.CatalogMaintenanceOptions                 = GetCatalogMaintenanceOptions("CatalogMaintenance", clientNode);
                        config.SupervisorMaintenanceOptions              = GetSupervisorMaintenanceOptions(SupervisorMaintenance, clientNode);
                        // AdvanceSearchByPassEVT is taken from the element's text. Its OnSuccess
                        // attribute becomes a flag only when it is exactly "True".
                        config.AdvanceSearchByPassEVT                    = clientNode.Elements(AdvancedMatching).Elements("AdvanceSearchByPassEVT").
                                                                           FirstOrDefault().
                                                                           Value.ToString();
                        config.AdvanceSearchByPassEVTOnSuccess           = clientNode.Elements(AdvancedMatching).Elements("AdvanceSearchByPassEVT").
                                                                           Attributes("OnSuccess").FirstOrDefault().Value.ToString() == "True" ? true : false;
                        config.AdvancedSearchRecepientsValidateAsError = clientNode.Elements(AdvancedMatching).Elements("RecipientValidationResult").
                                                                           Attributes("ValidateAsError").FirstOrDefault().Value.ToString() == "Y" ? true : false;
                        config.FourEyeCheckFeatures.AdvanceSearchRecipientSection    = xMLParser.GetXMLElementAttribute(FourEyecheckEnabled, clientNode.Element(AdvancedMatching).Element("RecipientValidationResult"));
                        // IgnoreUnexpectedHeader stays null unless AttachmentAdvanceSearch has the
                        // text "Y". In that case its IgnoreUnexpectedHeader attribute is
                        // converted, so text "Y" with IgnoreUnexpectedHeader="2" gives 2, and text
                        // "N" gives null without reading the attribute.
                        config.IgnoreUnexpectedHeader                    = (clientNode.Elements(AdvancedMatching).Elements("AttachmentAdvanceSearch").
                                                                           FirstOrDefault().Value.ToString() == "Y")
                                                                           ? (int?)Convert.ToInt32(clientNode.Elements(AdvancedMatching).Elements("AttachmentAdvanceSearch").
                                                                                                 Attributes("IgnoreUnexpectedHeader").FirstOrDefault().Value) : null;
                        // Each of the four advanced matching prechecks is on only when its Enabled
                        // attribute under Precheck is exactly "True".
                        config.AdvancedMatchingRecipientPrecheck         = clientNode.Elements("Precheck").Elements("AdvancedMatchingRecipientPrecheck").
                                                                           Attributes("Enabled").FirstOrDefault().Value.ToString() == "True" ? true : false;
                        config.AdvancedMatchingAttahmentPrecheck         = clientNode.Elements("Precheck").Elements("AdvancedMatchingAttachmentPrecheck").
                                                                           Attributes("Enabled").FirstOrDefault().Value.ToString() == "True" ? true : false;
                        config.AdvancedMatchingSubjectPrecheck           = clientNode.Elements("Precheck").Elements("AdvancedMatchingSubjectPrecheck").
                                                                           Attributes("Enabled").FirstOrDefault().Value.ToString() == "True" ? true : false;
                        config.AdvancedMatchingBodyPrecheck              = clientNode.Elements("Precheck").Elements("AdvancedMatchingBodyPrecheck").
                                                                           Attributes("Enabled").FirstOrDefault().Value.ToString() == "True" ? true : false;

                        // Only the presence of the IsWeb key in the application settings is
                        // tested, so any value, including "false", causes the three search
                        // managers to be built.
                        if (ConfigurationManager.AppSettings.AllKeys.Contains("IsWeb"))
                        {
                            // These empty lists and an empty sender address are passed to all
                            // three BuildSearchFeatures calls. Validators built here therefore
                            // start without real recipient data.
                            List<string> ToDomains = new List<string>();
                            List<string> CcDomains = new List<string>();
                            List<string> BccDomains = new List<string>();
                                                       
                                // The new SearchValidator is replaced by the return value of
                                // BuildSearchFeatures. That method returns null after any
                                // exception, so a search manager set here can be null.
                                SearchValidator searchValidatorInstance = new SearchValidator();
                                searchValidatorInstance = BuildSearchFeatures(clientNode, SubjectSearch, string.Empty, ToDomains, CcDomains, BccDomains);

                                #region VALIDATOR RESPECTIVE TO SUBJECT

                                config.searchManager.subjectSearchManager = searchValidatorInstance;

                                #endregion

                                //RESET THE OBJECT
                                searchValidatorInstance = new SearchValidator();
                                searchValidatorInstance = BuildSearchFeatures(clientNode, BodySearch, string.Empty, ToDomains, CcDomains, BccDomains);

                                config.searchManager.bodySearchManager = searchValidatorInstance;

                                //RESET THE OBJECT
                                searchValidatorInstance = new SearchValidator();
                                searchValidatorInstance = BuildSearchFeatures(clientNode, AttachmentSearch, string.Empty, ToDomains, CcDomains, BccDomains);

                                config.searchManager.attachmentSearchManager = searchValidatorInstance;

                        }
                        // Company-name prompts turn on when any precheck list has a
                        // CompanyNameCheck category whose mode is Required or NotRequired. Any
                        // other mode text, or different casing, does not count.
                        if (config.PrecheckDetailsSubject != null)
                        {
                            if (config.PrecheckDetailsSubject.Where(x => x.Category == "CompanyNameCheck" &&
                                (x.mode == "Required" || x.mode == "NotRequired")).ToList().Count > 0)
                            {
                                config.companyNameFeatures.IsEnabled = true;
                            }
                        }
                        if (config.PrecheckDetailsBody != null)
                        {
                            if (config.PrecheckDetailsBody.Where(x => x.Category == "CompanyNameCheck" &&
                                (x.mode == "Required" || x.mode == "NotRequired")).ToList().Count > 0)
                            {
                                config.companyNameFeatures.IsEnabled = true;
                            }
                        }
                        if (config.PrecheckDetailsAttachment != null)
                        {
                            if (config.PrecheckDetailsAttachment.Where(x => x.Category == "CompanyNameCheck" &&
                                (x.mode == "Required" || x.mode == "NotRequired")).ToList().Count > 0)
                            {
                                config.companyNameFeatures.IsEnabled = true;
                            }
                        }
                        // The CompanyNameFound flag from either bypass view also switches the
                        // prompts on. Both bypass objects were filled earlier in this pass.
                        if (config.BodyBypassViewDetails.CompanyNameFound || config.AttachmentBypassViewDetails.CompanyNameFound)
                        {
                            config.companyNameFeatures.IsEnabled = true;
                        }
                        // The prompt texts are read only when company-name checks are on. The
                        // CompanyNameInputPrompt element with its LabelText, TextBoxLabel and
                        // InformationText attributes is needed only then, and a missing one
                        // throws.
                        if (config.companyNameFeatures.IsEnabled)
                        {
                            config.companyNameFeatures.LabelText = clientNode.Elements("Features").
                                                                           Elements(CompanyNameInputPrompt).
                                                                           Attributes(LabelTextCompanyNameInputPrompt).FirstOrDefault().Value.ToString();
                            config.companyNameFeatures.TextBoxLabel = clientNode.Elements("Features").
                                                                           Elements(CompanyNameInputPrompt).
                                                                           Attributes(TextBoxLabelCompanyNameInputPrompt).FirstOrDefault().Value.ToString();
                            config.companyNameFeatures.InformationText = clientNode.Elements("Features").
                                                                           Elements(CompanyNameInputPrompt).
                                                                           Attributes(InformationTextCompanyNameInputPrompt).FirstOrDefault().Value.ToString();
                        }
                        config.ExcelHiddeninfo                             = GetExcelHiddeninfoDetails(clientNode);
                        #endregion

                        // A config object is added only after every read above has succeeded. Any
                        // exception leaves the method without returning a list at all.
                        configList.Add(config);
                    }
                }
            }

            return configList;
        }

        /// <summary>
        /// ExcelHidden needs the element text "Y". IsError and ErrorWith4EyeCheck are lower-cased
        /// before comparing with "true", so "True" and "TRUE" are accepted as well. All three
        /// values must be present.
        /// </summary>
        private ExcelHiddeninfo GetExcelHiddeninfoDetails(XElement clientNode)
        {
            return new ExcelHiddeninfo()
            {
                ExcelHidden = clientNode.Elements(Features).
                                                                  Elements(ExcelHiddeninfo).
                                                                  FirstOrDefault().Value.ToString() == "Y" ? true : false,
                ExcelHiddeninfoAsErrorWarning = clientNode.Elements(Features).
                                                           Elements(ExcelHiddeninfo).
                                                           Attributes("IsError").FirstOrDefault().
                                                           Value.ToString().ToLower() == "true" ? true : false,
                CheckForHiddenFourEyeCheckEnabled = clientNode.Elements(Features).
                                                               Elements(ExcelHiddeninfo).
                                                               Attributes("ErrorWith4EyeCheck").
                                                               FirstOrDefault().Value.ToString().ToLower() == "true" ? true : false
            };
        }
        /// <summary>
        /// Reads the four flags from BypassView/{section}. bool.Parse accepts "true" or "False" in
        /// any case, but text such as "Y" throws FormatException and a missing attribute throws
        /// NullReferenceException.
        /// </summary>
        private BypassViewDetails GetBypassViewDetails(string section, XElement node)
        {
            return new BypassViewDetails()
            {
                ErrorsFound = bool.Parse(node.Elements("BypassView").Elements(section).
                                         Attributes("ErrorsFound").FirstOrDefault().Value.ToString()),
                WarningsFound = bool.Parse(node.Elements("BypassView").Elements(section).
                                         Attributes("WarningsFound").FirstOrDefault().Value.ToString()),
                CompanyNameFound = bool.Parse(node.Elements("BypassView").Elements(section).
                                         Attributes("CompanyNameFound").FirstOrDefault().Value.ToString()),
                AlwaysRequireViewContent = bool.Parse(node.Elements("BypassView").Elements(section).
                                         Attributes("AlwaysRequireViewContent").FirstOrDefault().Value.ToString())
            };
        }

        /// <summary>
        /// Maps the values fromXML to PrecheckDetails obj
        /// </summary>
        /// <param name="section"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        private List<PrecheckDetails> getPrecheckDetails(string section, XElement node)
        {
            List<PrecheckDetails> _precheckDetails = new List<PrecheckDetails>();
            // The Enabled attribute must be exactly "True" for any categories to be read. The
            // Precheck section and its Enabled attribute must still exist, because a missing one
            // throws instead of giving an empty list.
            if (node.Elements("Precheck").Elements(section).Attributes("Enabled").FirstOrDefault().Value.ToString() == "True")
            {
                // Each PrecheckCategory child gives one entry: its text becomes Category and its
                // Mode attribute becomes mode. For example, <PrecheckCategory
                // Mode="Required">CompanyNameCheck</PrecheckCategory> gives that category in
                // Required mode, and a missing Mode attribute throws.
                foreach (var item in node.Elements("Precheck").Elements(section).Elements("PrecheckCategory"))
                {
                    PrecheckDetails details = new PrecheckDetails();
                    details.Category = item.Value.ToString();
                    details.mode = item.Attribute("Mode").Value.ToString();
                    _precheckDetails.Add(details);
                }
            }
            return _precheckDetails;
        }

        /// <summary>
        /// Gets search data based on search type
        /// </summary>
        /// <param name="clientNode"></param>
        /// <param name="type"></param>
        /// <param name="FromAddress"></param>
        /// <param name="ToDomains"></param>
        /// <param name="CcDomains"></param>
        /// <param name="BccDomains"></param>
        /// <returns></returns>
        public SearchValidator BuildSearchFeatures(XElement clientNode, string type, string FromAddress, List<string> ToDomains, List<string> CcDomains, List<string> BccDomains)
        {
            try
            {
                // type is compared with the section constants exactly. Any value other than
                // Subject, Body or Attachment returns null without reading the XML.
                if (type == SubjectSearch)
                {
                    // The client's AccountName is passed along so that GetTextSearchWordsManager
                    // can find this client again in freshly read configuration for its advanced
                    // search settings.
                    string accountName = clientNode.Attribute(AccountName).Value;
                    return GetTextSearchWordsManager(clientNode.Elements(TextSearch).Elements(SubjectSearch),
                                                     SubjectSearch, xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch).Element(SubjectSearch)),
                                                     FromAddress,
                                                     ToDomains,
                                                     CcDomains,
                                                     BccDomains,
                                                     accountName);

                }
                else if (type == BodySearch)
                {
                    string accountName = clientNode.Attribute(AccountName).Value;
                    return GetTextSearchWordsManager(clientNode.Elements(TextSearch).Elements(BodySearch),
                                                    BodySearch, xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch).Element(BodySearch)),
                                                    FromAddress,
                                                    ToDomains,
                                                    CcDomains,
                                                    BccDomains,
                                                    accountName);
                }
                else if (type == AttachmentSearch)
                {
                    string accountName = clientNode.Attribute(AccountName).Value;
                    return GetTextSearchWordsManager(clientNode.Elements(TextSearch).Elements(AttachmentSearch),
                                                     AttachmentSearch, xMLParser.GetXMLElementAttribute(SearchEnabled, clientNode.Element(TextSearch).Element(AttachmentSearch)),
                                                     FromAddress,
                                                     ToDomains,
                                                     CcDomains,
                                                     BccDomains,
                                                     accountName);
                }
                else
                    return null;

            }
            catch (Exception ex)
            {
                // Any exception in the branches above, such as a missing attribute or an invalid
                // regex pattern, is logged through the error logger and turned into a null result,
                // so callers must handle null.
                new BravaTo.EventLogger.ErrorLogger().LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Build Clinet details using Client Name
        /// </summary>
        /// <param name="clientName"></param>
        /// <returns></returns>
        public FourEyeCheckSupervisorDetails BuildConfigurationObject4EyeCheck(string clientName)
        {
            string isAdminBuild;
            string toolVersion;
            string languageCulture;

            FourEyeCheckSupervisorDetails fourEyeCheckSupervisorDetails = new FourEyeCheckSupervisorDetails();
            // The client node is looked up by name through the parser, with an empty second
            // argument. Only the language culture and admin build out values are used afterwards.
            XElement xNode = xMLParser.GetXMLElementsByClientName(clientName, string.Empty, out toolVersion, out isAdminBuild, out languageCulture);
            // The empty object created above is replaced by the one GetSupervisorDetails builds
            // from this client's FourEyeCheck element.
            fourEyeCheckSupervisorDetails = GetSupervisorDetails(xNode.Element(FourEyeCheck));
            fourEyeCheckSupervisorDetails.languageCulture = languageCulture;
            fourEyeCheckSupervisorDetails.SupervisorMaintenanceOptions = GetSupervisorMaintenanceOptions(SupervisorMaintenance, xNode);

            // isAdminBuild is kept as the raw string here, whereas BuildConfigurationObject turns
            // it into a bool that is true only for "Y".
            fourEyeCheckSupervisorDetails.IsAdminBuild = isAdminBuild;

            return fourEyeCheckSupervisorDetails;
        }

        /// <summary>
        /// Gets Audit mail box name
        /// </summary>
        /// <param name="clientName"></param>
        /// <returns></returns>
        public string GetAuditMailboxName(string clientName)
        {
            var toolVersion = string.Empty;
            var isAdminBuild = string.Empty;
            var languageCulture = string.Empty;

            // The full node is fetched only to read one attribute; the out values are discarded.
            var xNode = xMLParser.GetXMLElementsByClientName(clientName, string.Empty, out toolVersion, out isAdminBuild, out languageCulture);

            // Returns the client's MailboxName attribute text, which is what
            // ConfigurationObject.AuditMailbox also holds.
            return xNode.Attribute(AuditMailbox).Value.ToString();

        }

        #endregion

        #region Private Method

        /// <summary>
        /// Returns Pseudo name from Client Name
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private string GetPseudoNameFromDomain(string domain,int length)
        {
            // Math.Min keeps the cut within the name, so a length of 10 on "Alpha" uses all five
            // letters and gives "AHPLA". A negative length makes Substring throw
            // ArgumentOutOfRangeException. ToUpper follows the current culture.
            var chars                           = domain.Substring(0, Math.Min(length, domain.Length)).ToUpper().ToCharArray();
            Array.Reverse(chars);

            return new string(chars);
        }

        /// <summary>
        /// Builds one SearchValidator for a single search section: it fills recipient data, adds a
        /// validator for each non-empty Word and Regex entry, and then attaches the advanced search
        /// settings of the client whose AccountName matches.
        /// </summary>
        private SearchValidator GetTextSearchWordsManager(IEnumerable<XElement> xElements, string type,bool enabled,
                                                          string FromAddress, List<string> ToDomains, List<string> CcDomains, List<string> BccDomains,
                                                          string accountName = "")
        {
            SearchValidator sValidator = new SearchValidator();
            // The sender and recipient lists are stored on the validator as passed in; nothing
            // here fills or filters them.
            sValidator.RecipientData.EmailFrom = FromAddress;
            sValidator.RecipientData.RecipientTo = ToDomains;
            sValidator.RecipientData.RecipientCC = CcDomains;
            sValidator.RecipientData.RecipientBCC = BccDomains;

            sValidator.Type = type;
            sValidator.Enabled = enabled;

            // xElements holds the matching TextSearch section elements, and Elements(Word)
            // collects the Word children of all of them. Entries with empty text are skipped, so
            // <Word /> adds nothing.
            foreach (var element in xElements.Elements(Word))
            {
                if (!string.IsNullOrEmpty(element.Value))
                {
                // Each per-word option is read from the Word element's attributes through the
                // parser. The word itself is the element text, taken without trimming.
                sValidator.WordValidators.Add(new WordValidator()
                {
                    MatchCase           = xMLParser.GetXMLElementAttribute(MatchCase, element),
                    MatchWholeWord      = xMLParser.GetXMLElementAttribute(MatchWholeWord, element),
                    StartsWith          = xMLParser.GetXMLElementAttribute(StartsWith, element),
                    EndsWith            = xMLParser.GetXMLElementAttribute(EndsWith, element),
                    FourEyeCheck        = xMLParser.GetXMLElementAttribute(FourEyeCheck, element),
                    isEnabled           = xMLParser.GetXMLElementAttribute(EnabledConstant, element),
                    ValidateAsError     = xMLParser.GetXMLElementAttribute("ValidateAsError", element),
                    ReplacementText     = xMLParser.GetXMLElementAttributeString(ReplacementText, element),
                    ShowResultsOnUI     = xMLParser.GetXMLElementAttribute(ShowResultsOnUI, element),
                    Word                = element.Value,
                    SurroundedText      = xMLParser.GetXMLElementAttribute(SurroundedText, element),
                    SurroundedCount     = xMLParser.GetXMLElementAttributeInteger(SurroundedCount, element),
                    HighlightColor      = xMLParser.GetXMLElementAttributeString(HighlightColor, element),
                    HighlightText       = xMLParser.GetXMLElementAttribute(HighlightText, element),
                    IgnoreList          = xMLParser.GetXMLElementAttributeString(Ignore, element)
                });
                }
            }

            foreach (var element in xElements.Elements(Regex))
            {
                if (!string.IsNullOrEmpty(element.Value))
                {
                    // The Name attribute is required and becomes the key. The pattern text is
                    // trimmed and compiled with Multiline, so ^ and $ match at every line break.
                    // An invalid pattern throws ArgumentException, which BuildSearchFeatures
                    // catches and turns into null.
                    sValidator.RegexValidators.Add(new RegexValidator()
                    {
                        RegexValue              = new System.Collections.Generic.KeyValuePair<string, System.Text.RegularExpressions.Regex>(element.Attribute(Name).Value, new System.Text.RegularExpressions.Regex(element.Value.Trim(), RegexOptions.Multiline)),
                        FourEyeCheck            = xMLParser.GetXMLElementAttribute(FourEyeCheck, element),
                        isEnabled               = xMLParser.GetXMLElementAttribute(EnabledConstant, element),
                        MatchCount              = xMLParser.GetXMLElementAttributeInteger(MatchCount, element),
                        ValidateAsError         = xMLParser.GetXMLElementAttribute("ValidateAsError", element),
                        ReplacementText         = xMLParser.GetXMLElementAttributeString(ReplacementText, element),
                        ReplacementPattern      = xMLParser.GetXMLElementAttributeString(ReplacementPattern, element),
                        ShowResultsOnUI         = xMLParser.GetXMLElementAttribute(ShowResultsOnUI, element),
                        IgnoreList              = xMLParser.GetXMLElementAttributeString(Ignore, element),
                        SurroundedText          = xMLParser.GetXMLElementAttribute(SurroundedText, element),
                        SurroundedCount         = xMLParser.GetXMLElementAttributeInteger(SurroundedCount, element),
                        HighlightColor          = xMLParser.GetXMLElementAttributeString(HighlightColor, element),
                        HighlightText           = xMLParser.GetXMLElementAttribute(HighlightText, element)
                    });
                    
                }
            }

            string ToolVersion;
            string CopyRightsText;
            bool SeenDPText;
            string AdminBuild;
            string LanguageCulture;


            // The whole configuration is read again on every call. The loop keeps the advanced
            // search settings of the last client whose AccountName equals accountName, and no
            // match leaves AdvanceSearchValidator null.
            var configXML = xMLParser.GetToolVersion(out ToolVersion, out CopyRightsText, out SeenDPText, out AdminBuild, out LanguageCulture);
            if (configXML != null && configXML.Count > 0)
            {
                foreach(var clientNode in configXML)
                {
                    // Every non-null client node must have an AccountName attribute, or this
                    // comparison throws. The default empty accountName matches only a node whose
                    // AccountName is empty.
                    if(clientNode != null && clientNode.Attribute(AccountName).Value == accountName)
                    {
                        sValidator.AdvanceSearchValidator = GetAdvanceSearchValidator(type, clientNode);
                    }
                }
            }

            if (sValidator.AdvanceSearchValidator != null)
            {
                // The selected client is recorded only when a matching node was found; otherwise
                // the validator has no advanced search part.
                sValidator.AdvanceSearchValidator.SelectedClientNode = accountName;
            }

            return sValidator;
        }

        /// <summary>
        /// The argument is the FourEyeCheck element, not the client node. A null element makes the
        /// Elements and Attribute calls below throw.
        /// </summary>
        private FourEyeCheckSupervisorDetails GetSupervisorDetails(XElement clientNode)
        {
            FourEyeCheckSupervisorDetails fourEyeCheckSupervisorDetails = new FourEyeCheckSupervisorDetails();

            var supervisorMails                                     = clientNode.Elements(SupervisorMail);
            // TokenValidityInSeconds must be an integer, for example "300" gives 300. A missing
            // attribute throws at .Value.
            fourEyeCheckSupervisorDetails.tokenValidityInSeconds    = Convert.ToInt32(clientNode.Attribute(TokenValidityInSeconds).Value);
            foreach (var supervisor in supervisorMails)
            {

                // One entry is added per SupervisorMail child: its Id attribute becomes the code,
                // and its text with leading and trailing whitespace removed becomes the name. A
                // child without Id throws.
                fourEyeCheckSupervisorDetails.SupervisorDetails.Add(new SupervisorDetails()
                {
                    SupervisorCode = supervisor.Attribute("Id").Value,
                    SupervisorName = supervisor.Value.TrimStart().TrimEnd()
                });
            }
            // MapSupervisorDetailFromFile must be present on the FourEyeCheck element and is true
            // only for "Y".
            fourEyeCheckSupervisorDetails.MapSupervisorDetailFromFile = clientNode.Attributes("MapSupervisorDetailFromFile").FirstOrDefault().Value.ToString() == "Y" ? true : false;


            return fourEyeCheckSupervisorDetails;
        }

        /// <summary>
        /// Returns an object with default values unless IsReviewTimerRequired is "Y". Only in that
        /// case are the timer elements read.
        /// </summary>
        private ReviewTimeDetail getDefaultTimerDetails(string section, XElement node)
        {
            ReviewTimeDetail timeDetailObj = new ReviewTimeDetail();
            // The same IsReviewTimerRequired attribute read earlier in BuildConfigurationObject
            // decides here whether the timer elements are parsed.
            if (node.Elements(section).Attributes(IsReviewTimerRequired).FirstOrDefault().Value.ToString() == "Y")
            {

                try
                {
                    // DoubleConvert never throws, so the catch below is reached only when one of
                    // these child elements is missing. Unparsable text quietly becomes 0.
                    timeDetailObj.FromAddressRequiredTime = DoubleConvert(node.Elements(section).Elements("FromAddressRequiredTime").FirstOrDefault().Value.ToString());
                    timeDetailObj.RecipientRequiredTime = DoubleConvert(node.Elements(section).Elements("RecipientRequiredTime").FirstOrDefault().Value.ToString());
                    timeDetailObj.BodyRequiredTime = DoubleConvert(node.Elements(section).Elements("EmailBodyRequiredTime").FirstOrDefault().Value.ToString());
                    timeDetailObj.SubjectRequiredTime = DoubleConvert(node.Elements(section).Elements("SubjectRequiredTime").FirstOrDefault().Value.ToString());
                    timeDetailObj.AttachmentRequiredTime = DoubleConvert(node.Elements(section).Elements("AttachmentRequiredTime").FirstOrDefault().Value.ToString());
                    timeDetailObj.GraphicsRequiredTime = DoubleConvert(node.Elements(section).Elements("GraphicsRequiredTime").FirstOrDefault().Value.ToString());
                    timeDetailObj.ButtonDisplayTime = DoubleConvert(node.Elements(section).Elements("ButtonDisplayTime").FirstOrDefault().Value.ToString());
                    timeDetailObj.PenaltyTime = DoubleConvert(node.Elements(section).Elements("PenaltyTime").FirstOrDefault().Value.ToString());
                    // The review thresholds are cut to whole numbers without rounding: "3.9" gives
                    // 3.0 and "-2.5" gives -2.0.
                    timeDetailObj.ErrorReviewThreshold = Math.Truncate(DoubleConvert(node.Elements(section).Elements("ErrorReviewThreshold").FirstOrDefault().Value.ToString()));
                    timeDetailObj.WarningReviewThreshold = Math.Truncate(DoubleConvert(node.Elements(section).Elements("WarningReviewThreshold").FirstOrDefault().Value.ToString()));
                    timeDetailObj.LinkURL = node.Elements(section).Elements("LinkURL").FirstOrDefault().Value.ToString();
                    timeDetailObj.DataPrivacyRequiredTime = DoubleConvert(node.Elements(section).Elements("NavigationFinalapproval").FirstOrDefault().Value.ToString());
                    timeDetailObj.AttachmentTimerSizeThreshhold = DoubleConvert(node.Elements(section).Elements("AttachmentTimerSizeThreshhold").FirstOrDefault().Value.ToString());
                    timeDetailObj.LargeAttachmentRequiredTime = DoubleConvert(node.Elements(section).Elements("LargeAttachmentRequiredTime").FirstOrDefault().Value.ToString());
                    timeDetailObj.ExpectedReviewUpperThreshold = DoubleConvert(node.Elements(section).Elements("ExpectedReviewUpperThreshold").FirstOrDefault().Value.ToString());
                    // IsEnableReviewThreshold is an attribute of the ReviewTimer element and is
                    // assigned last. If an earlier read fails, it keeps its default value.
                    timeDetailObj.IsEnableReviewThreshold = node.Elements(section).Attributes("IsEnableReviewThreshold").FirstOrDefault().Value.ToString() == "Y" ? true : false;
                }
                catch (Exception)
                {
                    // Every time value is reset to 0 here, including ones read successfully before
                    // the failure. LinkURL gets a fixed fallback value, and
                    // IsEnableReviewThreshold is left untouched.
                    timeDetailObj.FromAddressRequiredTime = 0.0;
                    timeDetailObj.RecipientRequiredTime = 0.0;
                    timeDetailObj.BodyRequiredTime = 0.0;
                    timeDetailObj.SubjectRequiredTime = 0.0;
                    timeDetailObj.AttachmentRequiredTime = 0.0;
                    timeDetailObj.GraphicsRequiredTime = 0.0;
                    timeDetailObj.ButtonDisplayTime = 0.0;
                    timeDetailObj.PenaltyTime = 0.0;
                    timeDetailObj.ErrorReviewThreshold = 0.0;
                    timeDetailObj.WarningReviewThreshold = 0.0;
                    timeDetailObj.LinkURL = "https://learning.example/learner/coursedetail/1599985";
                    timeDetailObj.DataPrivacyRequiredTime = 0.0;
                    timeDetailObj.AttachmentTimerSizeThreshhold = 0.0;
                    timeDetailObj.LargeAttachmentRequiredTime = 0.0;
                    timeDetailObj.ExpectedReviewUpperThreshold = 0.0;
                }
            }
            return timeDetailObj;
        }

        /// <summary>
        /// Reads the advanced matching options of one section from AdvancedMatching/{section}.
        /// Flags go through bool.Parse, so each attribute must exist and read "true" or "false" in
        /// any case. The two colour values are kept as text.
        /// </summary>
        private AdvanceMatchingDetails GetAdvanceMatchingDetails(string section, XElement node)
        {
            return new AdvanceMatchingDetails()
            {
                Enabled = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("Enabled").FirstOrDefault().Value.ToString()),
                TargetSearch = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("TargetSearch").FirstOrDefault().Value.ToString()),
                ValidateTargetSearchAsError = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("ValidateTargetSearchAsError").FirstOrDefault().Value.ToString()),
                TargetSearchFourEyeCheck = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("TargetSearchFourEyeCheck").FirstOrDefault().Value.ToString()),
                HighlightTargetSearchText = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("HighlightTargetSearchText").FirstOrDefault().Value.ToString()),
                HighlightCatalogLable = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("HighlightCatalogLable").FirstOrDefault().Value.ToString()),
                HighlightTargetSearchColor = node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("HighlightTargetSearchColor").FirstOrDefault().Value.ToString(),
                TargetSearchShowResults = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("TargetSearchShowResults").FirstOrDefault().Value.ToString()),
                UnExpectedSearch = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("UnExpectedSearch").FirstOrDefault().Value.ToString()),
                ValidateUnExpectedSearchAsError = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("ValidateUnExpectedSearchAsError").FirstOrDefault().Value.ToString()),
                UnExpectedSearchFourEyeCheck = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("UnExpectedSearchFourEyeCheck").FirstOrDefault().Value.ToString()),
                HighlightUnexpectedSearchText = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("HighlightUnexpectedSearchText").FirstOrDefault().Value.ToString()),
                HighlightUnexpectedSearchColor = node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("HighlightUnexpectedSearchColor").FirstOrDefault().Value.ToString(),
                UnexpectedSearchShowResults = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("UnexpectedSearchShowResults").FirstOrDefault().Value.ToString())
            };
        }

        /// <summary>
        /// Reads catalog connection settings from AdvancedMatching/{section}. Port and
        /// CatalogFormat must be integers, CatalogUpateFrequency falls back to 0 when it cannot be
        /// parsed, and IsASEnabled repeats the AdvancedMatching Enabled "Y" check. Every child
        /// element listed must exist.
        /// </summary>
        private CatalogMaintenanceOptions GetCatalogMaintenanceOptions(string section, XElement node)
        {
            return new CatalogMaintenanceOptions()
            {
                ClientAccountName = node.Attribute(AccountName).Value.ToString(),
                ClinetName = node.Attribute(Name).Value.ToString(),
                CatalogConnectionType = node.Elements(AdvancedMatching).Elements(section).
                                                                    Elements("ConnectionType").
                                                                    FirstOrDefault().Value.ToString(),
                URL = node.Elements(AdvancedMatching).Elements(section).
                                                                    Elements("URL").
                                                                    FirstOrDefault().Value.ToString(),
                Path = node.Elements(AdvancedMatching).Elements(section).
                                                                    Elements("Path").
                                                                    FirstOrDefault().Value.ToString(),
                Server = node.Elements(AdvancedMatching).Elements(section).
                                                                    Elements("Server").
                                                                    FirstOrDefault().Value.ToString(),
                Port = Convert.ToInt32(node.Elements(AdvancedMatching).Elements(section).
                                                                    Elements("Port").
                                                                    FirstOrDefault().Value.ToString()),
                Username = node.Elements(AdvancedMatching).Elements(section).
                                                                    Elements("Username").
                                                                    FirstOrDefault().Value.ToString(),
                Password = node.Elements(AdvancedMatching).Elements(section).
                                                                    Elements("Password").
                                                                    FirstOrDefault().Value.ToString(),
                CatalogUpateFrequency = DoubleConvert(node.Elements(AdvancedMatching).Elements(section).
                                                                    Elements("CatalogUpateFrequency").
                                                                    FirstOrDefault().Value.ToString()),
                CatalogFormat = Convert.ToInt32(node.Elements(AdvancedMatching).Elements(section).
                                                                    Elements("CatalogFormat").
                                                                    FirstOrDefault().Value.ToString()),
                CatalogFileEncryption = node.Elements(AdvancedMatching).Elements(section).
                                                                    Elements("CatalogFileEncryption").
                                                                    FirstOrDefault().Value.ToString() == "Y" ? true : false,
                DownloadLatestCatalog = node.Elements(AdvancedMatching).Elements(section).
                                                                    Elements("DownloadLatestCatalog").
                                                                    FirstOrDefault().Value.ToString() == "Y" ? true : false,
                IsASEnabled = node.Elements(AdvancedMatching).Attributes("Enabled").
                                                                    FirstOrDefault().Value.ToString() == "Y" ? true : false
            };
        }
        /// <summary>
        /// Reads the supervisor file settings from FourEyeCheck/{section}. The element names, such
        /// as SupervisorUpateFrequency and SupervisorFileFileEncryption, must match the file
        /// exactly. The update frequency falls back to 0 when it cannot be parsed.
        /// </summary>
        private SupervisorMaintenanceOptions GetSupervisorMaintenanceOptions(string section, XElement node)
        {
            return new SupervisorMaintenanceOptions()
            {
                ClientAccountName = node.Attribute(AccountName).Value.ToString(),
                ClinetName = node.Attribute(Name).Value.ToString(),
                MapSupervisorDetailFromFile = node.Element(FourEyeCheck).Attributes("MapSupervisorDetailFromFile").FirstOrDefault().Value.ToString() == "Y" ? true : false,
                CatalogConnectionType = node.Element(FourEyeCheck).Elements(section).
                                                                    Elements("ConnectionType").
                                                                    FirstOrDefault().Value.ToString(),
                URL = node.Element(FourEyeCheck).Elements(section).
                                                                    Elements("URL").
                                                                    FirstOrDefault().Value.ToString(),
                Path = node.Element(FourEyeCheck).Elements(section).
                                                                    Elements("Path").
                                                                    FirstOrDefault().Value.ToString(),               
                Username = node.Element(FourEyeCheck).Elements(section).
                                                                    Elements("Username").
                                                                    FirstOrDefault().Value.ToString(),
                Password = node.Element(FourEyeCheck).Elements(section).
                                                                    Elements("Password").
                                                                    FirstOrDefault().Value.ToString(),
                SupervisorFileUpdateFrequency = DoubleConvert(node.Element(FourEyeCheck).Elements(section).
                                                                    Elements("SupervisorUpateFrequency").
                                                                    FirstOrDefault().Value.ToString()),
                SupervisorFileEncryption = node.Element(FourEyeCheck).Elements(section).
                                                                    Elements("SupervisorFileFileEncryption").
                                                                    FirstOrDefault().Value.ToString() == "Y" ? true : false,
                DownloadLatestSupervisorFile = node.Element(FourEyeCheck).Elements(section).
                                                                    Elements("DownloadLatestSupervisorFile").
                                                                    FirstOrDefault().Value.ToString() == "Y" ? true : false
            };
        }
        /// <summary>
        /// Combines the AdvancedMatching header attributes, the per-section flags, the bypass
        /// settings and the catalog options into one validator. IgnoreUnexpectedHeader follows the
        /// same "Y"-gated rule as in BuildConfigurationObject.
        /// </summary>
        private AdvanceSearchValidator GetAdvanceSearchValidator(string section, XElement node)
        {
            return new AdvanceSearchValidator()
            {
                AdvancedMatchingEnabled = node.Elements(AdvancedMatching).Attributes("Enabled").
                                                                         FirstOrDefault().Value.ToString(),
                AdvancedMatchKeyIdentifier = node.Elements(AdvancedMatching).Attributes("KeyIdentifier")
                                                                         .FirstOrDefault().Value.ToString(),
                MinTargetMatchRequired = Convert.ToInt32(node.Elements(AdvancedMatching).Attributes("MinTargetMatchRequired").
                                                                       FirstOrDefault().Value.ToString()),
                IgnoreUnexpectedHeader = (node.Elements(AdvancedMatching).Elements("AttachmentAdvanceSearch").
                                         FirstOrDefault().Value.ToString() == "Y") 
                                       ? (int?)Convert.ToInt32(node.Elements(AdvancedMatching).Elements("AttachmentAdvanceSearch").
                                                                  Attributes("IgnoreUnexpectedHeader").FirstOrDefault().Value) : null,
                AttachmentEnabled = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("Enabled").FirstOrDefault().Value.ToString()),
                SubjectEnabled = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("Enabled").FirstOrDefault().Value.ToString()),
                BodyEnabled = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("Enabled").FirstOrDefault().Value.ToString()),
                TargetSearch = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("TargetSearch").FirstOrDefault().Value.ToString()),
                ValidateTargetSearchAsError = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("ValidateTargetSearchAsError").FirstOrDefault().Value.ToString()),
                TargetSearchFourEyeCheck = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("TargetSearchFourEyeCheck").FirstOrDefault().Value.ToString()),
                HighlightTargetSearchText = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("HighlightTargetSearchText").FirstOrDefault().Value.ToString()),
                HighlightCatalogLable = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("HighlightCatalogLable").FirstOrDefault().Value.ToString()),
                HighlightTargetSearchColor = node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("HighlightTargetSearchColor").FirstOrDefault().Value.ToString(),
                TargetSearchShowResults = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("TargetSearchShowResults").FirstOrDefault().Value.ToString()),
                UnExpectedSearch = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("UnExpectedSearch").FirstOrDefault().Value.ToString()),
                ValidateUnExpectedSearchAsError = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("ValidateUnExpectedSearchAsError").FirstOrDefault().Value.ToString()),
                UnExpectedSearchFourEyeCheck = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("UnExpectedSearchFourEyeCheck").FirstOrDefault().Value.ToString()),
                HighlightUnexpectedSearchText = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("HighlightUnexpectedSearchText").FirstOrDefault().Value.ToString()),
                HighlightUnexpectedSearchColor = node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("HighlightUnexpectedSearchColor").FirstOrDefault().Value.ToString(),
                UnexpectedSearchShowResults = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("UnexpectedSearchShowResults").FirstOrDefault().Value.ToString()),
                IsBasicSearchEnabled = bool.Parse(node.Elements(AdvancedMatching).Elements(section).
                                         Attributes("IsBasicSearchEnabled").FirstOrDefault().Value.ToString()),
                AdvanceSearchByPassEVT = node.Elements(AdvancedMatching).Elements("AdvanceSearchByPassEVT").
                                                                         FirstOrDefault().Value.ToString(),
                AdvanceSearchByPassEVTOnSuccess = node.Elements(AdvancedMatching).Elements("AdvanceSearchByPassEVT").
                                                                         Attributes("OnSuccess").FirstOrDefault().Value.ToString() == "True" ? true : false,
                CatalogMaintenanceOptions = GetCatalogMaintenanceOptions("CatalogMaintenance", node)
            };
        }
        /// <summary>
        /// Parses with the current culture and returns 0 when parsing fails: "abc" and "" both give
        /// 0. In a culture that uses a comma as the decimal mark, "2.5" is not read as two and a
        /// half.
        /// </summary>
        private double DoubleConvert(string value)
        {
            double returnValue;
            double.TryParse(value, out returnValue);
            return returnValue;
        }

        /// <summary>
        /// Despite the parameter name, this checks for an attribute, not a child element. It
        /// returns true only when the node is non-null, the name is non-empty and an attribute with
        /// that name exists.
        /// </summary>
        private bool CheckElementExists(XElement xmlQuotes, string findElement)
        {
            if (xmlQuotes != null && !string.IsNullOrEmpty(findElement))
            {
                if (xmlQuotes.Attribute(findElement) != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets Client Bypass List
        /// </summary>
        /// <param name="clientNode"></param>
        /// <returns></returns>
        private List<ClientBypassList> GetClientBypassList(XElement clientNode)
        {
            var clientBypassListItems = new List<ClientBypassList>();
            // Collects every ClientBypassList child of the client node; the loop adds one entry
            // for each of them.
            var _clientBypassListNodes = clientNode.Elements(ClientBypassList);
            ClientBypassList clientByPassObject;
            foreach (var node in _clientBypassListNodes)
            {
                clientByPassObject = new ClientBypassList();
                clientByPassObject.Domains = GetClientBypassListData(_clientBypassListNodes, Domain);
                clientByPassObject.Emails = GetClientBypassListData(_clientBypassListNodes, WhiteListEmailIds);
                clientBypassListItems.Add(clientByPassObject);
            }
            return clientBypassListItems;

        }

        /// <summary>
        /// Gets Advance Match Key Word List
        /// </summary>
        /// <param name="clientNode"></param>
        /// <returns></returns>
        private List<AdvanceMatchKeywordList> GetAdvanceMatchKeywordList(XElement clientNode)
        {
            List<AdvanceMatchKeywordList> advanceMatchKeywordLists = new List<AdvanceMatchKeywordList>();
            AdvanceMatchKeywordList advanceMatchKeywordList;
            // Each AdvanceMatchKeywordList child is walked in turn, and every Word inside it
            // becomes one keyword entry.
            var matchKeywordNodes = clientNode.Elements(AdvanceMatchKeywordList);

            foreach (var items in matchKeywordNodes)
            {
                foreach (var item in items.Elements(Word))
                {
                    advanceMatchKeywordList = new AdvanceMatchKeywordList();
                    // A keyword counts as enabled only when its Enabled attribute is exactly
                    // "True"; a missing attribute throws.
                    advanceMatchKeywordList.Enabled = item.Attributes("Enabled").FirstOrDefault().Value.ToString() == "True" ? true : false;
                    advanceMatchKeywordList.Word = item.Value;
                    advanceMatchKeywordList.MatchCase = matchKeywordNodes.Attributes(MatchCase).FirstOrDefault().Value.ToString() == "True" ? true : false;
                    advanceMatchKeywordLists.Add(advanceMatchKeywordList);
                }
            }

            return advanceMatchKeywordLists;


        }

        /// <summary>
        /// Gets Client Bypass list data
        /// </summary>
        /// <param name="_clientBypassListNodes"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public List<String> GetClientBypassListData(IEnumerable<XElement> _clientBypassListNodes, string node)
        {
            // Gathers the text of every descendant element with the given name across all the
            // given nodes, lower-cased and trimmed: " Example.COM " becomes "example.com".
            var domainList = new List<string>();
            try
            {
                // The foreach casts each child node to XText. A child element or comment inside a
                // matching node throws InvalidCastException, which ends the loop.
                foreach (XText textNode
                    in _clientBypassListNodes.Descendants(node).Nodes())
                {
                    domainList.Add(textNode.Value.ToLower().Trim());
                }
            }
            catch (Exception)
            {
            }
            // The empty catch above means that on any failure the entries gathered so far are
            // returned, so the list may be partial or empty but is never null.
            return domainList;
        }

        #endregion
    }
}
