/*
 * Validation contract covering each section of a mail: recipients, sender, subject, body,
 * attachments and graphics, each with its own section model. The BuildErrorModel overloads take a
 * section model and return the same type. Recipient checks exist both as plain domain checks and
 * as an advance-search variant using catalog data. ReviewTimeDetail is derived separately from
 * item counts and a ConfigurationObject.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using System.Collections.Generic;
using System.Xml.Linq;
using ConfigurationObject = BRAVATO.ConfigurationManager.Entities.ConfigurationObject;

namespace Ralvibex.OutboundEmailValidation.BL
{
    public interface IEmailValidationManager
    {
        /// <summary>
        /// Six overloads, one per section model type, chosen at compile time by the static type of
        /// the argument.
        /// </summary>
        RecipientSectionModel BuildErrorModel(RecipientSectionModel recipientSectionModel);

        FromSectionModel BuildErrorModel(FromSectionModel fromSectionModel);

        SubjectSectionModel BuildErrorModel(SubjectSectionModel subjectSectionModel);

        BodySectionModel BuildErrorModel(BodySectionModel bodySectionModel);

        AttachmentSectionModel BuildErrorModel(AttachmentSectionModel attachmentSectionModel);

        GraphicSectionModel BuildErrorModel(GraphicSectionModel graphicSectionModel);

        /// <summary>
        /// Returns the model list directly rather than a Task. This overload takes many addresses
        /// together with blacklist and whitelist domains.
        /// </summary>
        List<RecipientSectionModel> CheckEmailAsync(string emailType, List<string> localEmailItem, List<string> blacklistDomains, bool blacklistCondition, List<string> whitelistDomains, bool blackListError, bool fourEyeCheckError, List<string> WhiteListedIds);

        /// <summary>
        /// Single-address overload, checked against validFromDomain and returning one
        /// FromSectionModel.
        /// </summary>
        FromSectionModel CheckEmailAsync(string emailType, string localEmailItem, List<string> validFromDomain);

        /// <summary>
        /// Every parameter after hiddeninfo is optional. isWebBrowser and both advance-search error
        /// flags default to false, while catalogFileData and advancedMatchCatalogData default to
        /// null, so callers may stop at hiddeninfo.
        /// </summary>
        AttachmentSectionModel ValidateEmailAttachment(string graphicPaths, List<string> encryptionCheckExtensions, List<string> graphicExtensions, List<string> restrictedExtensions, bool checkRestrictions, bool forceEncryption, bool checkFileFormat, string fileFormat, string fileNamePseudo, char[] fileNameSeparator, string fileNameDateFormat, List<string> allrecepientList, string clientDomain, bool checkRecipientAttachmentDomain, bool forceFileNameFormatError, SearchValidator searchValidator, bool isTextSearchEnabled, List<string> textSearchExtensions, bool checkRestrictionsWith4EyeCheck, bool forceEncryptionWith4EyeCheck, int count, bool AttachmentEncryption, bool checkForAttachmentsOwner, bool ValidateAttachmentsOwnerAsError, bool FourEyeCheckEnabledForAttachmentsOwner, bool ThresholdSizeCheck, string AttachmentThresholdFileSize, List<PrecheckDetails> precheckDetails, string CompanyName, BypassViewDetails bypassViewDetails, bool isAdminBuild, string languageCulture, EVTResourceManager resourceManager, ExcelHiddeninfo hiddeninfo, bool isWebBrowser = false, bool IsAdvanceSearchError = false, XDocument catalogFileData = null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData = null);

        /// <summary>
        /// Uses the same optional tail as the attachment method: null catalog data and a false
        /// overall-error flag unless given.
        /// </summary>
        BodySectionModel ValidateEmailBody(string email, string bodyType, string plainText, SearchValidator searchValidator, bool isTextSearchEnabled, List<PrecheckDetails> precheckDetails, List<string> Recipients, string CompanyName, BypassViewDetails bypassViewDetails, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData = null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData = null);

        /// <summary>
        /// Mirrors ValidateEmailBody's optional tail, with Recipients as an ordinary required
        /// argument.
        /// </summary>
        SubjectSectionModel ValidateEmailSubject(string subject, SearchValidator searchValidator, bool isTextSearchEnabled, List<PrecheckDetails> precheckDetails, string CompanyName, string languageCulture, EVTResourceManager resourceManager, List<string> Recipients, XDocument catalogFileData = null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData = null);

        GraphicSectionModel ValidateEmailGraphics(string graphicsPaths, List<string> graphicExtensions, int count);

        /// <summary>
        /// Takes an existing RecipientSectionModel and returns one. AllowedDomainsInRecipients is
        /// an int, and CheckBCCDomainCount is a separate flag for the BCC list.
        /// </summary>
        RecipientSectionModel ValidateMultipleDomainRecepients(object mailItem, RecipientSectionModel validationItem, List<string> recepientListTo, List<string> recepientListCC, List<string> recepientListBCC, bool multipleRecepientsValidateAsError, bool fourEyeCheckError, int AllowedDomainsInRecipients, bool CheckBCCDomainCount);

        /// <summary>
        /// Takes the item list, the single multiple-domain item and one error flag, and returns a
        /// list.
        /// </summary>
        List<ValidationItem> ValidateRecepientSectionErrors(List<ValidationItem> validationItems, ValidationItem multipleRecepientsDomainsValidationItems, bool multipleRecepientsValidateAsError);

        /// <summary>
        /// Works only from plain counts, two precheck flags and the configuration, so no mail item
        /// is needed.
        /// </summary>
        ReviewTimeDetail CalculateEmailItemTime(int recipientCount, int attachmentCount, int largeAttachmentCount, int graphicsFileCount, bool isSubjectPreCheck, bool isBodyPreCheck, ConfigurationObject configuration);

        /// <summary>
        /// Has the same parameter types in the same order as
        /// IAdvanceSearchEmailRecipientValidator.ValidateAdvanceSearchRecipients, so an
        /// implementation can forward the call positionally.
        /// </summary>
        List<RecipientSectionModel> ValidateAdvanceSearchRecipients(object mailItem, List<string> emails, List<string> recipientListTo, List<string> recipientListCC, List<string> recipientListBCC, bool validateAsError, bool fourEyeCheckError, List<string> blacklistDomains, bool blacklistCondition, string keyIdentifier, bool blacklistError, bool blacklistFourEyeCheckError, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData, List<string> BlacklistsDomains, string selectedclient, CatalogMaintenanceOptions CatalogMaintenanceOptions, AdvancedMatchCatalogData advancedMatchCatalogData, int minTargetMatchRequired);
    }
}
