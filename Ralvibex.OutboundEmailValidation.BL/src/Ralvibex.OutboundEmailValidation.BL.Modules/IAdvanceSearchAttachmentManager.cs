/*
 * Declares the advance-search check for a single attachment file, returning a list of
 * SearchResults.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public interface IAdvanceSearchAttachmentManager
    {
        /// <summary>
        /// newFilePath and the three Contains flags are out parameters, so every implementation
        /// must assign them. isPassProtected and ByPassAttachmentOnCompanyName arrive as plain
        /// flags.
        /// </summary>
        List<SearchResults> AdvanceSearchAttachmentValidations(SearchValidator attachmentSearchValidator, FileInfo file, bool isPassProtected, List<string> textSearchExtensions, out string newFilePath, List<PrecheckDetails> precheckDetails, string CompanyName, List<string> AllRecipients, bool ByPassAttachmentOnCompanyName, out bool ContainsCompanyName, out bool ContainsSameDomainEmailAddresses, out bool ContainsRecipientEmailAddresses, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData, bool isAdvanceSearchOverallError, AdvancedMatchCatalogData advancedMatchCatalogData);
    }
}
