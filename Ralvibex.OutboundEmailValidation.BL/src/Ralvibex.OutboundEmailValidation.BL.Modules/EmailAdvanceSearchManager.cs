/*
 * Gives callers one entry point for the advance-search checks on an outgoing email: recipients,
 * attachments, subject and body. The constructor creates concrete collaborators, and each public
 * method forwards its arguments unchanged to one of them and returns that result, passing out
 * parameters straight through. Subject and body checks share one collaborator. None of these
 * methods adds validation or exception handling of its own, so anything a collaborator throws
 * reaches the caller.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using BravaTo.Searcher.AdvanceSearchValidators;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Interface;
using Ralvibex.OutboundEmailValidation.BL.Models;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public class EmailAdvanceSearchManager : IEmailAdvanceSearchManager
    {
        private EmailWordSearchManager _emailWordsearchManager = new EmailWordSearchManager();
        private IAdvanceSearchAttachmentManager _advanceSearchAttachmentManager { get; set; }

        private ICatalogFileReader _catalogFileReader { get; set; }

        private IBindAdvanceSearchResults _bindAdvanceSearchResults { get; set; }

        private IEmailWordAdvanceSearchManager _advanceSearchManager { get; set; }

        private IAdvanceSearchEmailRecipientValidator _advanceSearchRecipientValidator { get; set; }

        private IAdvanceSearchEmailBodyManager _advanceSearchEmailBodyManager { get; set; }

        /// <summary>
        /// Each instance builds its own collaborators here as fixed concrete types, and the
        /// forwarding methods below depend on these assignments having run.
        /// </summary>
        public EmailAdvanceSearchManager()
        {
            this._advanceSearchAttachmentManager = new AdvanceSearchAttachmentManager();
            this._advanceSearchRecipientValidator = new AdvanceSearchEmailRecipientValidator();
            this._advanceSearchManager = new EmailWordAdvanceSearchManager();
            this._bindAdvanceSearchResults = new BindAdvanceSearchResults();
            this._advanceSearchEmailBodyManager = new AdvanceSearchEmailBodyManager();
        }

        /// <summary>
        /// Forwards to the recipient validator with the same arguments in the same order. The
        /// blacklist, four-eye and whitelist options and the catalog data travel with each call;
        /// this class does not hold them.
        /// </summary>
        public List<RecipientSectionModel> ValidateAdvanceSearchRecipients(object mailItem,
                                        List<string> emails,
                                        List<string> recipientListTo,
                                        List<string> recipientListCC,
                                        List<string> recipientListBCC,
                                        bool validateAsError,
                                        bool fourEyeCheckError,
                                        List<string> blacklistDomains,
                                        bool blacklistCondition,
                                        string keyIdentifier,
                                        bool blacklistError,
                                        bool blacklistFourEyeCheckError,
                                        string languageCulture,
                                        EVTResourceManager resourceManager,
                                        XDocument catalogFileData,
                                        List<string> WhitelistsDomains,
                                        string selectedclient,
                                        CatalogMaintenanceOptions CatalogMaintenanceOptions,
                                        AdvancedMatchCatalogData advancedMatchCatalogData,
                                        int minTargetMatchRequired)
        {
            return this._advanceSearchRecipientValidator.ValidateAdvanceSearchRecipients(mailItem,
                emails, recipientListTo, recipientListCC, recipientListBCC, validateAsError, fourEyeCheckError, blacklistDomains, blacklistCondition,
                keyIdentifier, blacklistError, blacklistFourEyeCheckError, languageCulture, resourceManager, catalogFileData, WhitelistsDomains, selectedclient, CatalogMaintenanceOptions, advancedMatchCatalogData, minTargetMatchRequired);
        }

        /// <summary>
        /// Passes through to the attachment manager, so newFilePath and the three Contains flags
        /// are whatever that manager assigns. advancedMatchCatalogData defaults to null here, and
        /// that null is forwarded as is.
        /// </summary>
        public List<SearchResults> AdvanceSearchAttachmentValidations(SearchValidator attachmentSearchValidator, FileInfo file,
        bool isPassProtected, List<string> textSearchExtensions, out string newFilePath,
        List<PrecheckDetails> precheckDetails, string CompanyName, List<string> AllRecipients, bool ByPassAttachmentOnCompanyName, out bool ContainsCompanyName,
        out bool ContainsSameDomainEmailAddresses, out bool ContainsRecipientEmailAddresses, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData,
        bool isAdvanceSearchOverallError, AdvancedMatchCatalogData advancedMatchCatalogData = null)
        {
            return _advanceSearchAttachmentManager.AdvanceSearchAttachmentValidations(attachmentSearchValidator, file,
            isPassProtected, textSearchExtensions, out newFilePath,
            precheckDetails, CompanyName, AllRecipients, ByPassAttachmentOnCompanyName, out ContainsCompanyName,
             out ContainsSameDomainEmailAddresses, out ContainsRecipientEmailAddresses, languageCulture, resourceManager, catalogFileData, isAdvanceSearchOverallError, advancedMatchCatalogData);
        }

        /// <summary>
        /// Subject checks go to the same collaborator as body checks, with the same language,
        /// catalog and overall-error inputs.
        /// </summary>
        public List<SearchResults> AdvanceSearchSubjectValidations(SearchValidator subjectSearchValidator, string subjectData, EVTResourceManager resourceManager, string languageCulture, List<string> Recipients, XDocument catalogFileData, bool isAdvanceSearchOverallError, AdvancedMatchCatalogData advancedMatchCatalogData)
        {
            return this._advanceSearchEmailBodyManager.AdvanceSearchSubjectValidations(subjectSearchValidator, subjectData, resourceManager, languageCulture, Recipients, catalogFileData, isAdvanceSearchOverallError, advancedMatchCatalogData);
        }

        /// <summary>
        /// The raw data, body type, plain text and bypass details all reach the body collaborator
        /// unchanged, and the three out flags come back exactly as it sets them.
        /// </summary>
        public List<SearchResults> AdvanceSearchBodyValidations(string dataToValidate, string bodyType, string plainText,
             SearchValidator searchValidator, bool isTextSearchEnabled, List<PrecheckDetails> precheckDetails, List<string> Recipients,
             string CompanyName, BypassViewDetails bypassViewDetails, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData,
              bool isAdvanceSearchOverallError, out bool ContainsCompanyName, out bool ContainsSameDomainEmailAddresses, out bool ContainsRecipientEmailAddresses,
             AdvancedMatchCatalogData advancedMatchCatalogData
        )
        {
            return this._advanceSearchEmailBodyManager.AdvanceSearchBodyValidations(dataToValidate, bodyType, plainText,
             searchValidator, isTextSearchEnabled, precheckDetails, Recipients, CompanyName, bypassViewDetails, languageCulture, resourceManager, catalogFileData,
             isAdvanceSearchOverallError, out ContainsCompanyName, out ContainsSameDomainEmailAddresses, out ContainsRecipientEmailAddresses, advancedMatchCatalogData);
        }
    }
}
