/*
 * Declares the advance-search checks for a mail's subject and for its body. Each check returns a
 * list of SearchResults built from a SearchValidator, the catalog XML and
 * AdvancedMatchCatalogData.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Interface
{
    public interface IAdvanceSearchEmailBodyManager
    {
        List<SearchResults> AdvanceSearchSubjectValidations(SearchValidator subjectSearchValidator, string subjectData, EVTResourceManager resourceManager, string languageCulture, List<string> Recipients, XDocument catalogFileData, bool isAdvanceSearchOverallError, AdvancedMatchCatalogData advancedMatchCatalogData);

        /// <summary>
        /// Besides the result list, this method reports three out flags: ContainsCompanyName,
        /// ContainsSameDomainEmailAddresses and ContainsRecipientEmailAddresses. Every
        /// implementation must assign all three before it returns normally.
        /// </summary>
        List<SearchResults> AdvanceSearchBodyValidations(string dataToValidate, string bodyType, string plainText, SearchValidator searchValidator, bool isTextSearchEnabled, List<PrecheckDetails> precheckDetails, List<string> Recipients, string CompanyName, BypassViewDetails bypassViewDetails, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData, bool isAdvanceSearchOverallError, out bool ContainsCompanyName, out bool ContainsSameDomainEmailAddresses, out bool ContainsRecipientEmailAddresses, AdvancedMatchCatalogData advancedMatchCatalogData);
    }
}
