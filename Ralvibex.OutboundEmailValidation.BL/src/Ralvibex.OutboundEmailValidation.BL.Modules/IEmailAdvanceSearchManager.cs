/*
 * Declares the advanced search checks for one outgoing mail: recipients, attachments, subject and
 * body. Each method receives the catalog XDocument, a resource manager with a language culture for
 * messages, and AdvancedMatchCatalogData. The attachment, subject and body checks return
 * SearchResults lists and take an overall advance search error flag. The attachment and body
 * checks report through out flags whether the company name, same-domain addresses or recipient
 * addresses were found.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Include methods of IEmailAdvanceSearchManager Module
    /// </summary>
    public interface IEmailAdvanceSearchManager
    {
        /// <summary>
        /// Takes the To, CC and BCC lists separately, alongside the combined emails list, the
        /// blacklist and whitelist domains and the catalog maintenance options.
        /// minTargetMatchRequired is passed as an int threshold.
        /// </summary>
        List<RecipientSectionModel> ValidateAdvanceSearchRecipients(dynamic mailItem, List<string> emails, List<string> recipientListTo, List<string> recipientListCC, List<string> recipientListBCC, bool validateAsError, bool fourEyeCheckError, List<string> blacklistDomains, bool blacklistCondition, string keyIdentifier, bool blacklistError, bool blacklistFourEyeCheckError, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData, List<string> WhitelistsDomains, string selectedclient, CatalogMaintenanceOptions CatalogMaintenanceOptions, AdvancedMatchCatalogData advancedMatchCatalogData,int minTargetMatchRequired);

        /// <summary>
        /// newFilePath is an out value, so callers receive a file path along with the results.
        /// isPassProtected marks the file as password protected.
        /// </summary>
        List<SearchResults> AdvanceSearchAttachmentValidations(SearchValidator attachmentSearchValidator, System.IO.FileInfo file, bool isPassProtected, List<string> textSearchExtensions, out string newFilePath, List<PrecheckDetails> precheckDetails, string CompanyName, List<string> AllRecipients, bool ByPassAttachmentOnCompanyName, out bool ContainsCompanyName, out bool ContainsSameDomainEmailAddresses, out bool ContainsRecipientEmailAddresses, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData, bool isAdvanceSearchOverallError, AdvancedMatchCatalogData advancedMatchCatalogData);

        List<SearchResults> AdvanceSearchSubjectValidations(SearchValidator subjectSearchValidator, string subjectData, EVTResourceManager resourceManager, string languageCulture, List<string> Recipients,XDocument catalogFileData, bool isAdvanceSearchOverallError, AdvancedMatchCatalogData advancedMatchCatalogData);

        List<SearchResults> AdvanceSearchBodyValidations(string dataToValidate, string bodyType, string plainText, SearchValidator searchValidator, bool isTextSearchEnabled, List<PrecheckDetails> precheckDetails, List<string> Recipients, string CompanyName, BypassViewDetails bypassViewDetails, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData, bool isAdvanceSearchOverallError, out bool ContainsCompanyName, out bool ContainsSameDomainEmailAddresses, out bool ContainsRecipientEmailAddresses, AdvancedMatchCatalogData advancedMatchCatalogData);
    }
}
