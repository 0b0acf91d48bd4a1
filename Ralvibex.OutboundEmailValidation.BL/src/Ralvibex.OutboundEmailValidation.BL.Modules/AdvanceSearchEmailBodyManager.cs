/*
 * Runs the catalog-driven advance search over an email subject or body and appends basic word
 * search results when the validator enables them. Both methods follow the same steps. First they
 * build a FileSearchInputs with GetSearchInput and replace its search parameters with the catalog
 * lookup dictionary. Then they run the matching EmailWordAdvanceSearchManager method, keep the
 * first result that has target matches, and hand the target and unexpected results to
 * BindAdvanceSearchResult. Exceptions in that phase are logged and, when an AdvanceSearchValidator
 * exists, turned into an error binding, and the basic search runs afterwards either way. The
 * subject search passes no file, while the body search wraps dataToValidate in a FileInfo.
 */
using BravaTo.Searcher;
using BravaTo.LanguagePack;
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Interface;
using BravaTo.EventLogger;
using System.Xml.Linq;
using BravaTo.Searcher.AdvanceSearchValidators;
using BravaTo.Searcher.Model;
using Ralvibex.OutboundEmailValidation.BL.Modules;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public class AdvanceSearchEmailBodyManager : IAdvanceSearchEmailBodyManager
    {
        private ICatalogFileReader _catalogFileReader { get; set; }
        private IBindAdvanceSearchResults _bindAdvanceSearchResults { get; set; }
        private IEmailWordAdvanceSearchManager _advanceSearchManager { get; set; }
        private EmailWordSearchManager _emailWordsearchManager = new EmailWordSearchManager();
        private ErrorLogger errorLogger = new ErrorLogger();
        /// <summary>
        /// Builds the advance search manager and the binder here; the basic search manager is
        /// created by its field initializer.
        /// </summary>
        public AdvanceSearchEmailBodyManager()
        {
            _advanceSearchManager = new EmailWordAdvanceSearchManager();
            _bindAdvanceSearchResults = new BindAdvanceSearchResults();
        }

        /// <summary>
        /// Returns the bound subject results followed by any basic subject results. The recipient
        /// that is checked is the first entry of advancedMatchCatalogData.EmailsInCatalog.
        /// </summary>
        public List<SearchResults> AdvanceSearchSubjectValidations(SearchValidator subjectSearchValidator, string subjectData, EVTResourceManager resourceManager,
                            string languageCulture, List<string> Recipients, XDocument catalogFileData, bool isAdvanceSearchOverallError, AdvancedMatchCatalogData advancedMatchCatalogData)
        {
            List<SearchResults> searchResults = new List<SearchResults>();
            List<string> AllreferenceValues = new List<string>();
            Dictionary<string, string> CatalogLookUpValue = new Dictionary<string, string>();

            string recipientToValidate = "";
            FileSearchInputs searchInput = new FileSearchInputs();
            SearchResults targetSearchResult = new SearchResults();
            SearchResults unexpectedSearchResult = new SearchResults();
            bool IsExecutionCompleted = false;
            bool isValidUnRegorgnizeFile=false;
            bool MinTargetMatchResult = false;
            try
            {
                List<string> recipientMatches = advancedMatchCatalogData.EmailsInCatalog;
                if (subjectSearchValidator != null && subjectSearchValidator.AdvanceSearchValidator != null)
                {
                    // Passes no file and false for the password-protected flag. If the validator
                    // or its AdvanceSearchValidator is null, a default FileSearchInputs is
                    // searched instead.
                    searchInput = _bindAdvanceSearchResults.GetSearchInput(null, subjectSearchValidator, languageCulture, resourceManager, advancedMatchCatalogData.UnexpectedValuesFromCatalog, false);
                }

                searchInput.SearchParameters = advancedMatchCatalogData.CatalogLookUpValue;
                // Set after GetSearchInput so that the subject text stays on the object that is
                // actually searched.
                searchInput.SubjectContent = subjectData;
                CatalogLookUpValue = advancedMatchCatalogData.CatalogLookUpValue;
                // An empty EmailsInCatalog gives null. A null list throws and ends in the catch,
                // where recipientToValidate is still the empty string.
                recipientToValidate = recipientMatches.FirstOrDefault();
                var advanceSearchResult = _advanceSearchManager.SubjectAdvanceSearchManager(searchInput, subjectSearchValidator);
                // Stops after the first result with target matches. When none has them,
                // targetSearchResult stays the empty instance but still gets the audit count from
                // the last pass, and MinTargetMatchResult holds the value from the last non-null
                // result. This loop copies no FileInfo.
                foreach (SearchResults advanceSearchResults in advanceSearchResult)
                {
                    int CatalogLookupOccurence = 0;
                    List<string> catalogLookUpUniqueValueAuditcount = new List<string>();
                    if (advanceSearchResults.AdvanceSearchResult != null)
                    {
                        if (advanceSearchResults.AdvanceSearchResult.TargetSearchResult != null && advanceSearchResults.AdvanceSearchResult.TargetSearchResult.Count > 0)
                        {

                             MinTargetMatchResult = advanceSearchResults.AdvanceSearchResult.MinTargetMatchResult;
                            targetSearchResult = _bindAdvanceSearchResults.BindTargetSearchResult(advanceSearchResults.AdvanceSearchResult.TargetSearchResult, advanceSearchResults.AdvanceSearchResult.HiddenExcelMessage, subjectSearchValidator,
                                                                                            null, languageCulture, resourceManager, CatalogLookUpValue, recipientToValidate,MinTargetMatchResult);
                            targetSearchResult.SearchType = SearchType.TargetSearch.ToString();
                            if (targetSearchResult.Matches != null && targetSearchResult.Matches.Count > 0)
                            {
                                foreach (string CatalogLookUpvalueAudit in targetSearchResult.Matches)
                                {
                                    if (!string.IsNullOrEmpty(CatalogLookUpvalueAudit))
                                    {
                                        // Example: matches ["PO:7", "REF:3", "note"] give
                                        // reference values ["7","3"] and an occurrence total of
                                        // 10, while "note" has only one piece and is skipped. If
                                        // IsNumeric accepts a value that Convert.ToInt32 cannot
                                        // convert, the exception sends the method to the catch.
                                        var tempcount = CatalogLookUpvalueAudit.Split(':').Where(e => !string.IsNullOrWhiteSpace(e)).ToArray();

                                        if (tempcount.Length > 1 && _bindAdvanceSearchResults.IsNumeric(tempcount[1].Trim()))
                                        {
                                            AllreferenceValues.Add(tempcount[1].Trim());
                                            CatalogLookupOccurence = CatalogLookupOccurence + Convert.ToInt32(tempcount[1]);
                                        }
                                    }


                                }
                                targetSearchResult.OccuranceLookUpValues = CatalogLookupOccurence;
                                targetSearchResult.ReferenceValues = AllreferenceValues;
                                // The count is Matches.Count minus two, floored at zero: three
                                // matches give 1 and one match gives 0. Empty entries still count
                                // toward Matches.Count even though the loop above skips them.
                                if (targetSearchResult.Matches.Count > 2)
                                {
                                    targetSearchResult.UniqueReference = targetSearchResult.Matches.Count - 2;
                                }
                                else
                                {
                                    targetSearchResult.UniqueReference = 0;
                                }
                            }
                            // Bound in the same pass as the target and given that result's tabular
                            // and blank-or-no-target flags, with a null file because this is
                            // subject text.
                            unexpectedSearchResult = _bindAdvanceSearchResults.BindUnexpectedSearchResult(advanceSearchResults.AdvanceSearchResult.UnExpectedSearchResult, advanceSearchResults.AdvanceSearchResult.IsTabularData, advanceSearchResults.AdvanceSearchResult.IsBlankOrNoTarget,
                                                                                                          subjectSearchValidator, null, languageCulture, resourceManager,MinTargetMatchResult);
                            unexpectedSearchResult.SearchType = SearchType.UnExpectedSearch.ToString();
                            IsExecutionCompleted = true;
                        }
                        else
                        {
                            MinTargetMatchResult = advanceSearchResults.AdvanceSearchResult.MinTargetMatchResult;
                        }

                    }
                    // Rebuilt on each pass from the same SearchParameters, so the stored value is
                    // always the total number of semicolon-split pieces over all non-empty lookup
                    // values; {"K1":"a;b;c"} gives 3.
                    foreach (var catalogLookupAudit in searchInput.SearchParameters.Values)
                    {
                        if (!string.IsNullOrEmpty(catalogLookupAudit))
                        {
                            foreach (var catalogval in catalogLookupAudit.Split(';'))
                            {
                                catalogLookUpUniqueValueAuditcount.Add(catalogval);
                            }
                        }
                    }

                    targetSearchResult.CatalogLookUpUniqueValueAudit = catalogLookUpUniqueValueAuditcount.Count;
                    if (IsExecutionCompleted)
                    {
                        break;
                    }
                }

                // The subject path passes false for isValidUnRegorgnizeFile here; only the catch
                // path passes true.
                searchResults = _bindAdvanceSearchResults.BindAdvanceSearchResult(targetSearchResult, unexpectedSearchResult, subjectSearchValidator, null, languageCulture, resourceManager,CatalogLookUpValue, recipientToValidate, isValidUnRegorgnizeFile,MinTargetMatchResult);
            }
            catch (Exception ex)
            {
                // With an AdvanceSearchValidator, the failure becomes a binding of two empty
                // results with the unrecognized-file flag true. Without one, the empty list from
                // the start is returned.
                errorLogger.LogException(ex);
                if (subjectSearchValidator != null && subjectSearchValidator.AdvanceSearchValidator != null)
                {
                    searchResults = _bindAdvanceSearchResults.BindAdvanceSearchResult(new SearchResults(), new SearchResults(), subjectSearchValidator, null, languageCulture, resourceManager, CatalogLookUpValue, recipientToValidate, true, MinTargetMatchResult);
                }
            }
            if (subjectSearchValidator != null && subjectSearchValidator.AdvanceSearchValidator != null && subjectSearchValidator.AdvanceSearchValidator.IsBasicSearchEnabled)
            {
                // Runs on the raw subject text rather than on searchInput; its results go after
                // the advance search results.
                List<SearchResults> searchresults = _emailWordsearchManager.SubjectSearchManager(subjectSearchValidator, subjectData, languageCulture, resourceManager, subjectSearchValidator);
                if (searchresults != null && searchresults.Count > 0)
                {
                    searchResults.AddRange(searchresults);
                }
            }
            return searchResults;
        }
        /// <summary>
        /// Returns the bound body results followed by basic body results. dataToValidate serves
        /// both as the FileInfo path for the advance search and as a raw argument to
        /// BodySearchManager, while plainText is used only by the basic search. Unlike the
        /// attachment manager, the three Contains flags stay false when basic search is off.
        /// </summary>
        public List<SearchResults> AdvanceSearchBodyValidations(string dataToValidate, string bodyType, string plainText, SearchValidator searchValidator, bool  isTextSearchEnabled,
                         List<PrecheckDetails> precheckDetails, List<string> Recipients, string CompanyName, BypassViewDetails bypassViewDetails, string languageCulture, EVTResourceManager resourceManager,
                         XDocument catalogFileData, bool isAdvanceSearchOverallError, out bool ContainsCompanyName, out bool ContainsSameDomainEmailAddresses, out bool ContainsRecipientEmailAddresses,
                         AdvancedMatchCatalogData advancedMatchCatalogData)
        {
            List<SearchResults> searchResults = new List<SearchResults>();
            Dictionary<string, string> CatalogLookUpValue = new Dictionary<string, string>();

            string recipientToValidate = "";
            FileSearchInputs searchInput = new FileSearchInputs();
            SearchResults targetSearchResult = new SearchResults();
            SearchResults unexpectedSearchResult = new SearchResults();
            bool IsExecutionCompleted = false;
            List<string> AllreferenceValues = new List<string>();

            // Built before the try, so a null or empty dataToValidate throws from the FileInfo
            // constructor straight to the caller and is not logged here.
            var file = new System.IO.FileInfo(dataToValidate);
            ContainsCompanyName = false;
            ContainsRecipientEmailAddresses = false;
            ContainsSameDomainEmailAddresses = false;
            bool isValidUnRegorgnizeFile = false;
            bool MinTargetMatchResult = false;
            try
            {
                List<string> recipientMatches = advancedMatchCatalogData.EmailsInCatalog;
                if (searchValidator != null && searchValidator.AdvanceSearchValidator != null)
                {
                    // Passes false for the password-protected flag on the body; an incomplete
                    // validator leaves the default FileSearchInputs in place.
                    searchInput = _bindAdvanceSearchResults.GetSearchInput(file, searchValidator, languageCulture, resourceManager, advancedMatchCatalogData.UnexpectedValuesFromCatalog, false);
                }
                searchInput.SearchParameters = advancedMatchCatalogData.CatalogLookUpValue;
                CatalogLookUpValue = advancedMatchCatalogData.CatalogLookUpValue;
                recipientToValidate = recipientMatches.FirstOrDefault();
                var advanceSearchResult = _advanceSearchManager.BodyAdvanceSearchManager(searchInput, searchValidator);
                // Unlike the subject loop, this one copies each result's FileInfo onto
                // targetSearchResult when it is present.
                foreach (SearchResults advanceSearchResults in advanceSearchResult)
                {
                    int CatalogLookupOccurence = 0;
                    List<string> catalogLookUpUniqueValueAuditcount = new List<string>();
                    if (advanceSearchResults.AdvanceSearchResult != null)
                    {
                        if (advanceSearchResults.AdvanceSearchResult.TargetSearchResult != null && advanceSearchResults.AdvanceSearchResult.TargetSearchResult.Count > 0)
                        {
                    
                            MinTargetMatchResult = advanceSearchResults.AdvanceSearchResult.MinTargetMatchResult;
                            targetSearchResult = _bindAdvanceSearchResults.BindTargetSearchResult(advanceSearchResults.AdvanceSearchResult.TargetSearchResult, advanceSearchResults.AdvanceSearchResult.HiddenExcelMessage, searchValidator, file, languageCulture, resourceManager,
                                                                                                   CatalogLookUpValue, recipientToValidate, MinTargetMatchResult);
                            targetSearchResult.SearchType = SearchType.TargetSearch.ToString();
                            if (targetSearchResult.Matches != null && targetSearchResult.Matches.Count > 0)
                            {
                                foreach (string CatalogLookUpvalueAudit in targetSearchResult.Matches)
                                {
                                    if (!string.IsNullOrEmpty(CatalogLookUpvalueAudit))
                                    {
                                        // "ID:42:x" splits into ["ID","42","x"]; only the second
                                        // piece is read, so 42 is added and "x" is ignored.
                                        var tempcount = CatalogLookUpvalueAudit.Split(':').Where(e => !string.IsNullOrWhiteSpace(e)).ToArray();

                                        if (tempcount.Length>1 && _bindAdvanceSearchResults.IsNumeric(tempcount[1].Trim()))
                                        {
                                            AllreferenceValues.Add(tempcount[1].Trim());
                                            CatalogLookupOccurence = CatalogLookupOccurence + Convert.ToInt32(tempcount[1]);
                                        }
                                    }


                                }
                                targetSearchResult.OccuranceLookUpValues = CatalogLookupOccurence;
                                targetSearchResult.ReferenceValues = AllreferenceValues;
                                // Keeps UniqueReference at zero or above; a Matches.Count of 4
                                // gives 2.
                                if (targetSearchResult.Matches.Count > 2)
                                {
                                    targetSearchResult.UniqueReference = targetSearchResult.Matches.Count - 2;
                                }
                                else
                                {
                                    targetSearchResult.UniqueReference = 0;
                                }
                            }
                            unexpectedSearchResult = _bindAdvanceSearchResults.BindUnexpectedSearchResult(advanceSearchResults.AdvanceSearchResult.UnExpectedSearchResult,advanceSearchResults.AdvanceSearchResult.IsTabularData,advanceSearchResults.AdvanceSearchResult.IsBlankOrNoTarget,
                                                                                                          searchValidator, file, languageCulture, resourceManager, MinTargetMatchResult);
                            unexpectedSearchResult.SearchType = SearchType.UnExpectedSearch.ToString();
                            IsExecutionCompleted = true;
                        }
                        else
                        {
                            MinTargetMatchResult = advanceSearchResults.AdvanceSearchResult.MinTargetMatchResult;
                        }

                    }
                    // Example: {"A":"x;;y","B":""} counts 3, because the empty piece between the
                    // semicolons is kept and the empty value B is skipped.
                    foreach (var catalogLookupAudit in searchInput.SearchParameters.Values)
                    {
                        if (!string.IsNullOrEmpty(catalogLookupAudit))
                        {
                            foreach (var catalogval in catalogLookupAudit.Split(';'))
                            {
                                catalogLookUpUniqueValueAuditcount.Add(catalogval);
                            }
                        }
                    }

                    targetSearchResult.CatalogLookUpUniqueValueAudit = catalogLookUpUniqueValueAuditcount.Count;
                    if (advanceSearchResults.FileInfo != null)
                    {
                        targetSearchResult.FileInfo = advanceSearchResults.FileInfo;
                    }
                    // Breaking after the FileInfo copy means the chosen result's file is what
                    // reaches the binder.
                    if (IsExecutionCompleted)
                    {
                        break;
                    }
                }
                // Passes the body FileInfo to the binder, with isValidUnRegorgnizeFile false as in
                // the subject search.
                searchResults = _bindAdvanceSearchResults.BindAdvanceSearchResult(targetSearchResult, unexpectedSearchResult, searchValidator, file, languageCulture, resourceManager, CatalogLookUpValue, recipientToValidate, isValidUnRegorgnizeFile,MinTargetMatchResult);
            }
            catch (Exception ex)
            {
                // After logging, an existing AdvanceSearchValidator turns the failure into an
                // error binding of two empty results; otherwise the empty starting list is kept.
                errorLogger.LogException(ex);
                if (searchValidator != null && searchValidator.AdvanceSearchValidator != null)
                {
                    searchResults = _bindAdvanceSearchResults.BindAdvanceSearchResult(new SearchResults(), new SearchResults(), searchValidator, file, languageCulture, resourceManager, CatalogLookUpValue, recipientToValidate, true, MinTargetMatchResult);
                }
            }
            // Only this branch sets the Contains flags from search results. It needs a non-null
            // bypassViewDetails, because CompanyNameFound is read while the arguments are built.
            if (searchValidator != null && searchValidator.AdvanceSearchValidator != null && searchValidator.AdvanceSearchValidator.IsBasicSearchEnabled)
            {
                List<SearchResults> searchresults = _emailWordsearchManager.BodySearchManager(searchValidator, plainText, dataToValidate, precheckDetails, CompanyName, Recipients, bypassViewDetails.CompanyNameFound, out ContainsCompanyName,
                                                       out ContainsSameDomainEmailAddresses, out ContainsRecipientEmailAddresses, languageCulture, resourceManager, searchValidator);
                if (searchresults != null && searchresults.Count > 0)
                {
                    searchResults.AddRange(searchresults);
                }
            }
            return searchResults;
        }
    }
}
