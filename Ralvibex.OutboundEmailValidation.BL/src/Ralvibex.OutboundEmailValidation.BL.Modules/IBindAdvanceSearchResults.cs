/*
 * Contract for turning advance-search outcomes into SearchResults. It prepares FileSearchInputs
 * for a file and binds target and unexpected results separately. BindAdvanceSearchResult then
 * takes both of those and returns the final list. A basic result set and a numeric test are also
 * exposed.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using BravaTo.Searcher.Model;
using System.Collections.Generic;
using System.IO;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public interface IBindAdvanceSearchResults
    {
        /// <summary>
        /// isPassProtected defaults to false, so callers may omit it.
        /// </summary>
        FileSearchInputs GetSearchInput(FileInfo file, SearchValidator attachmentSearchValidator, string languageCulture, EVTResourceManager resourceManager, List<string> UnexpectedValuesFromCatalog, bool isPassProtected = false);

        SearchResults BindTargetSearchResult(Dictionary<string, int> targetResultSet, string hiddenSheetMessage, SearchValidator attachmentSearchValidator, FileInfo file, string languageCulture, EVTResourceManager resourceManager, Dictionary<string, string> CatalogLookUpValue, string emailOrDomainSearched, bool minTargetMatchResult);

        SearchResults BindUnexpectedSearchResult(string UnexpectedStr, bool isTabularData, bool isBlankOrNoTarget, SearchValidator attachmentSearchValidator, FileInfo file, string languageCulture, EVTResourceManager resourceManager, bool minTargetMatchResult);

        SearchResults BindBasicResultSets(string languageCulture, EVTResourceManager resourceManager);

        /// <summary>
        /// Takes one target result and one unexpected result, of the kinds the two Bind methods
        /// above return, and yields a list rather than a single result.
        /// </summary>
        List<SearchResults> BindAdvanceSearchResult(SearchResults targetSearchResult, SearchResults unexpectedSearchResult, SearchValidator attachmentSearchValidator, FileInfo file, string languageCulture, EVTResourceManager resourceManager, Dictionary<string, string> CatalogLookUpValue, string emailOrDomainSearched, bool isUnRecognizedFile, bool minTargetMatchResult);

        bool IsNumeric(string value);
    }
}
