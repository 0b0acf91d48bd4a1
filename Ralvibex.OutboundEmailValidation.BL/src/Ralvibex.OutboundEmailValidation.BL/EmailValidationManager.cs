/*
 * Serves as the single entry point for outbound email checks, forwarding each call unchanged to
 * one of the helper objects built in the constructor. Address and recipient checks go to the
 * address validator, body and subject checks to the body validator, attachment and graphic checks
 * to the attachment validator, display models to the error builder, review time to the review-time
 * manager, and advance-search recipient checks to the advance-search manager. Between calls it
 * keeps no state beyond these references. Dispose clears three of them, so the manager must not be
 * used for those checks after disposal.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ConfigurationObject = BRAVATO.ConfigurationManager.Entities.ConfigurationObject;

namespace Ralvibex.OutboundEmailValidation.BL
{
    /// <summary>
    /// Manages all email validations
    /// </summary>
    public class EmailValidationManager : IEmailValidationManager, IDisposable
    {
        /// <summary>
        /// Serves both ValidateEmailBody and ValidateEmailSubject.
        /// </summary>
        private IEmailBodyValidator emailBodyValidator;
        /// <summary>
        /// Serves both CheckEmailAsync overloads, ValidateMultipleDomainRecepients and
        /// ValidateRecepientSectionErrors.
        /// </summary>
        private IEmailAddressValidator emailAddressValidator;
        /// <summary>
        /// Serves ValidateEmailAttachment and ValidateEmailGraphics.
        /// </summary>
        private IEmailAttachmentValidator emailAttachmentValidator;
        private IEmailWordSearchManager emailWordSearchValidator;
        /// <summary>
        /// Shared by all six BuildErrorModel overloads.
        /// </summary>
        private IEmailErrorBuilder emailErrorBuilder;
        private IFourEyeCheckManager fourEyeCheckManager;
        /// <summary>
        /// Set once by Dispose(bool), so later Dispose calls do nothing.
        /// </summary>
        private bool disposedValue;
        private IEmailReviewTimeManager emailReviewTimeManager;
        /// <summary>
        /// Used only by ValidateAdvanceSearchRecipients.
        /// </summary>
        private IEmailAdvanceSearchManager emailAdvanceSearchManager;
        #region Member Variables


        #region Public Members

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="EmailValidationManager"/> class.
        /// </summary>
        public EmailValidationManager()
        {
            // Each helper is created directly here, so every manager owns its own set and none can
            // be supplied from outside.
            emailBodyValidator = new EmailBodyValidator();
            emailAddressValidator = new EmailAddressValidator();
            emailAttachmentValidator = new EmailAttachmentValidator();
            emailWordSearchValidator = new EmailWordSearchManager();
            fourEyeCheckManager = new FourEyeCheckManager();
            emailErrorBuilder = new EmailErrorBuilder();
            emailReviewTimeManager= new EmailReviewTimeManager();
            emailAdvanceSearchManager = new EmailAdvanceSearchManager();
        }
        #endregion
        #endregion
        #region Methods

        #region Public methods
        /// <summary>
        /// Builds display model for recipients
        /// </summary>
        /// <param name="recipientSectionModel">Recipient section model</param>
        /// <returns>Recipient section model</returns>
        public RecipientSectionModel BuildErrorModel(RecipientSectionModel recipientSectionModel)
        {
            // The overload is picked at compile time from the argument's declared type; a bare
            // null argument does not compile because it fits all six overloads.
            return emailErrorBuilder.BuildErrorModel(recipientSectionModel);
        }

        /// <summary>
        /// Builds display model for from section
        /// </summary>
        /// <param name="fromSectionModel">From section model</param>
        /// <returns>Recipient section model</returns>
        public FromSectionModel BuildErrorModel(FromSectionModel fromSectionModel)
        {
            return emailErrorBuilder.BuildErrorModel(fromSectionModel);
        }

        /// <summary>
        /// Builds display model for subject section
        /// </summary>
        /// <param name="subjectSectionModel">Subject section model</param>
        /// <returns>Recipient section model</returns>
        public SubjectSectionModel BuildErrorModel(SubjectSectionModel subjectSectionModel)
        {
            return emailErrorBuilder.BuildErrorModel(subjectSectionModel);
        }

        /// <summary>
        /// Builds display model for body section
        /// </summary>
        /// <param name="bodySectionModel">Body section model</param>
        /// <returns>Recipient section model</returns>
        public BodySectionModel BuildErrorModel(BodySectionModel bodySectionModel)
        {
            return emailErrorBuilder.BuildErrorModel(bodySectionModel);
        }

        /// <summary>
        /// Builds display model for attachments section
        /// </summary>
        /// <param name="attachmentSectionModel">Attachment section model</param>
        /// <returns>Recipient section model</returns>
        public AttachmentSectionModel BuildErrorModel(AttachmentSectionModel attachmentSectionModel)
        {
            return emailErrorBuilder.BuildErrorModel(attachmentSectionModel);
        }

        /// <summary>
        /// Builds display model for the graphics in email
        /// </summary>
        /// <param name="graphicSectionModel">Graphic section model</param>
        /// <returns>Recipient section model</returns>
        public GraphicSectionModel BuildErrorModel(GraphicSectionModel graphicSectionModel)
        {
            return emailErrorBuilder.BuildErrorModel(graphicSectionModel);
        }

        /// <summary>
        /// Checks a list of addresses against the blacklist and whitelist domains and the
        /// whitelisted ids; despite the name, the list is returned directly with no task involved.
        /// </summary>
        public List<RecipientSectionModel> CheckEmailAsync(string emailType, List<string> emails, List<string> blacklistDomains, bool blacklistCondition, List<string> whitelistDomains, bool blackListError, bool fourEyeCheckError, List<string> WhiteListedIds)
        {
            // Arguments are forwarded in the same order as this method's parameters.
            return emailAddressValidator.ValidateEmailAddressAsync(emailType, emails, blacklistDomains, blacklistCondition, whitelistDomains, blackListError, fourEyeCheckError, WhiteListedIds);
        }

        /// <summary>
        /// Validates the from address in email
        /// </summary>
        /// <returns>From section model</returns>
        public FromSectionModel CheckEmailAsync(string emailType, string emails, List<string> validFromDomains)
        {
            // Single-address overload for the sender, checked against the allowed from-domains,
            // unlike the list overload above.
            return emailAddressValidator.ValidateEmailAddressAsync(emailType, emails, validFromDomains);
        }

        /// <summary>
        /// The trailing parameters have defaults, so callers that omit them pass false or null,
        /// running without advance-search catalog data.
        /// </summary>
        public AttachmentSectionModel ValidateEmailAttachment(string graphicPaths, List<string> encryptionCheckExtensions, List<string> graphicExtensions, List<string> restrictedExtensions,
           bool checkRestrictions, bool forceEncryption, bool checkFileFormat, string fileFormat, string fileNamePseudo, char[] fileNameSeparator, string fileNameDateFormat, List<string> allrecepientList, string clientDomain,
           bool checkRecipientAttachmentDomain, bool forceFileNameFormatError, SearchValidator searchValidator, bool isTextSearchEnabled, List<string> textSearchExtensions, bool checkRestrictionsWith4EyeCheck,
           bool forceEncryptionWith4EyeCheck, int count, bool AttachmentEncryption, bool checkForAttachmentsOwner, bool ValidateAttachmentsOwnerAsError, bool FourEyeCheckEnabledForAttachmentsOwner, bool ThresholdSizeCheck, string AttachmentThresholdFileSize,List<PrecheckDetails> precheckDetails,string CompanyName,BypassViewDetails bypassViewDetails,bool isAdminBuild,string languageCulture, BravaTo.LanguagePack.EVTResourceManager resourceManager, ExcelHiddeninfo hiddeninfo, bool isWebBrowser = false, bool IsAdvanceSearchError=false, XDocument catalogFileData=null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData=null)
        {
            // Arguments are positional and their order differs from this method's own list:
            // CompanyName goes before ThresholdSizeCheck, and hiddeninfo after isWebBrowser. Edits
            // must follow ValidateAttachment's parameter order, not this signature's, or values
            // shift into the wrong parameters.
            return emailAttachmentValidator.ValidateAttachment(graphicPaths, encryptionCheckExtensions, graphicExtensions, restrictedExtensions,
            checkRestrictions, forceEncryption, checkFileFormat, fileFormat, fileNamePseudo, fileNameSeparator, fileNameDateFormat, allrecepientList, clientDomain,
            checkRecipientAttachmentDomain, forceFileNameFormatError, searchValidator, isTextSearchEnabled, textSearchExtensions, checkRestrictionsWith4EyeCheck,
            forceEncryptionWith4EyeCheck, count, AttachmentEncryption, checkForAttachmentsOwner, ValidateAttachmentsOwnerAsError, FourEyeCheckEnabledForAttachmentsOwner, CompanyName,ThresholdSizeCheck, AttachmentThresholdFileSize, precheckDetails, bypassViewDetails, isAdminBuild,  languageCulture, resourceManager, isWebBrowser,hiddeninfo, IsAdvanceSearchError, catalogFileData,isAdvanceSearchOverallError,advancedMatchCatalogData);
        }

        /// <summary>
        /// catalogFileData, isAdvanceSearchOverallError and advancedMatchCatalogData default to
        /// null, false and null, matching the subject and attachment methods.
        /// </summary>
        public BodySectionModel ValidateEmailBody(string email, string bodyType, string plainText, SearchValidator searchValidator, bool isTextSearchEnabled, List<PrecheckDetails> precheckDetails,List<string> Recipients,string CompanyName, BypassViewDetails bypassViewDetails,string languageCulture,EVTResourceManager resourceManager, XDocument catalogFileData = null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData=null)
        {
            // Forwarded in the same order as this method's parameters.
            return emailBodyValidator.ValidateEmailBody(email, bodyType, plainText, searchValidator, isTextSearchEnabled, precheckDetails,Recipients,CompanyName,bypassViewDetails,languageCulture, resourceManager,catalogFileData,isAdvanceSearchOverallError, advancedMatchCatalogData);
        }

        /// <summary>
        /// Recipients is optional here, null when omitted, whereas ValidateEmailBody requires it.
        /// </summary>
        public SubjectSectionModel ValidateEmailSubject(string subject, SearchValidator searchValidator, bool isTextSearchEnabled, List<PrecheckDetails> precheckDetails, string CompanyName,string languageCulture, EVTResourceManager resourceManager, List<string> Recipients = null,  XDocument catalogFileData=null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData=null)
        {
            return emailBodyValidator.ValidateEmailSubject(subject, searchValidator, isTextSearchEnabled, precheckDetails, CompanyName,languageCulture, resourceManager,Recipients, catalogFileData, isAdvanceSearchOverallError, advancedMatchCatalogData);
        }

        public GraphicSectionModel ValidateEmailGraphics(string graphicPaths, List<string> graphicExtensions, int count)
        {
            // graphicPaths is a single string, as in ValidateEmailAttachment, and count is passed
            // through as given.
            return emailAttachmentValidator.ValidateEmailGraphics(graphicPaths, graphicExtensions, count);
        }

        /// <summary>
        /// mailItem is typed object and is handed on untouched; To, CC and BCC lists arrive
        /// separately along with the allowed domain count and the BCC flag.
        /// </summary>
        public RecipientSectionModel ValidateMultipleDomainRecepients(object mailItem, RecipientSectionModel lastValidationItem, List<string> recepientListTo, List<string> recepientListCC,
            List<string> recepientListBCC, bool multipleRecepientsValidateAsError, bool fourEyeCheckError, int AllowedDomainsInRecipients, bool CheckBCCDomainCount)
        {
            return emailAddressValidator.ValidateMultipleDomainRecepients(mailItem, lastValidationItem, recepientListTo, recepientListCC, recepientListBCC, multipleRecepientsValidateAsError, fourEyeCheckError, AllowedDomainsInRecipients, CheckBCCDomainCount);
        }

        public List<ValidationItem> ValidateRecepientSectionErrors(List<ValidationItem> validationItems, ValidationItem multipleRecepientsDomainsValidationItems, bool multipleRecepientsValidateAsError)
        {
            // The returned list is whatever the address validator produces.
            return emailAddressValidator.ValidateRecepientSectionErrors(validationItems, multipleRecepientsDomainsValidationItems, multipleRecepientsValidateAsError);
        }
        /// <summary>
        /// ConfigurationObject is the using alias above, resolving to
        /// BRAVATO.ConfigurationManager.Entities.ConfigurationObject.
        /// </summary>
        public ReviewTimeDetail CalculateEmailItemTime(int recipientCount, int attachmentCount, int largeAttachmentCount, int graphicsFileCount, bool isSubjectPreCheck, bool isBodyPreCheck, ConfigurationObject configuration)
        {
            return emailReviewTimeManager.CalculateEmailItemTime(recipientCount, attachmentCount, largeAttachmentCount, graphicsFileCount, isSubjectPreCheck, isBodyPreCheck, configuration);
        }

        public List<RecipientSectionModel> ValidateAdvanceSearchRecipients(object mailItem, List<string> emails, List<string> recipientListTo, List<string> recipientListCC,
                List<string> recipientListBCC, bool validateAsError, bool fourEyeCheckError, List<string> blacklistDomains, bool blacklistCondition, string keyIdentifier,
                bool blacklistError, bool blacklistFourEyeCheckError, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData, List<string> WhitelistsDomains,
                string selectedclient, CatalogMaintenanceOptions CatalogMaintenanceOptions, AdvancedMatchCatalogData advancedMatchCatalogData, int minTargetMatchRequired)
        {
            // All twenty arguments are forwarded in the same order as the parameters, ending with
            // minTargetMatchRequired.
            return emailAdvanceSearchManager.ValidateAdvanceSearchRecipients(mailItem, emails, recipientListTo, recipientListCC, recipientListBCC,
                validateAsError, fourEyeCheckError, blacklistDomains, blacklistCondition, keyIdentifier, blacklistError, blacklistFourEyeCheckError, languageCulture, resourceManager, catalogFileData,
                WhitelistsDomains, selectedclient, CatalogMaintenanceOptions, advancedMatchCatalogData, minTargetMatchRequired);
           
        }



        #endregion
        #region IDisposable Support

        /// <summary>
        /// No finalizer is declared, so this is the only call path into Dispose(bool) within this
        /// class.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls harmless.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only the references are dropped; the helpers themselves are not disposed.
                    // Afterwards CheckEmailAsync, ValidateEmailBody, ValidateEmailSubject,
                    // ValidateEmailAttachment, ValidateEmailGraphics and the recipient-domain
                    // methods throw NullReferenceException, while BuildErrorModel,
                    // CalculateEmailItemTime and ValidateAdvanceSearchRecipients keep working.
                    emailBodyValidator = null;
                    emailAddressValidator = null;
                    emailAttachmentValidator = null;
                }
                // Set even when disposing is false, so the flag marks the object disposed either
                // way.
                disposedValue = true;
            }
        }

        #endregion


        #endregion
    }
}
