/*
 * Runs the catalog-driven advance search over one attachment and then, if the validator enables
 * it, appends the basic word search results. The caller's AdvancedMatchCatalogData supplies the
 * lookup values, the unexpected-value list and the catalog emails. GetSearchInput builds the
 * search input, EmailWordAdvanceSearchManager runs it, and BindAdvanceSearchResults turns the raw
 * target and unexpected matches into SearchResults. The advance search loop stops at the first
 * result that has target matches. Failures in the advance phase are logged and replaced by an
 * error binding, while the basic search and the out flags are handled after the try block, so they
 * run either way.
 */
using BravaTo.EventLogger;
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using BravaTo.Searcher.AdvanceSearchValidators;
using BravaTo.Searcher.Model;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Interface;
using Ralvibex.OutboundEmailValidation.Logger.Implementations;
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    internal class AdvanceSearchAttachmentManager : IAdvanceSearchAttachmentManager
    {
        private ErrorLogger errorLogger = new ErrorLogger();
        private const string Email = "Email";
        private const string Domain = "Domain";
        private const string Both = "Both";
        private bool  IsAdvanceSearchLoggingEnabled = true;
        private IEmailWordSearchManager _emailWordSearchManager { get; set; }
        private IEmailWordAdvanceSearchManager _advanceSearchManager { get; set; }
        private ILogger _logger { get; set; }
        private ICatalogFileReader _catalogFileReader { get; set; }
        private IBindAdvanceSearchResults _bindAdvanceSearchResults { get; set; }
        /// <summary>
        /// Creates its collaborators directly with new and takes no constructor arguments, so this
        /// class always works with the concrete search managers and binder.
        /// </summary>
        public AdvanceSearchAttachmentManager()
        {
            _logger = new Ralvibex.OutboundEmailValidation.Logger.Implementations.Logger();
            _advanceSearchManager = new EmailWordAdvanceSearchManager();
            _emailWordSearchManager = new EmailWordSearchManager();
            _bindAdvanceSearchResults = new BindAdvanceSearchResults();
        }

        /// <summary>
        /// Returns the bound advance search results followed by any basic search results. When
        /// IsBasicSearchEnabled is set, newFilePath and the three Contains flags come from the
        /// basic search; otherwise newFilePath is the attachment's full path and all three flags
        /// are true. The advance search is called even when the validator or its
        /// AdvanceSearchValidator is null, and then it works on a default FileSearchInputs.
        /// </summary>
        public List<SearchResults> AdvanceSearchAttachmentValidations(SearchValidator attachmentSearchValidator, FileInfo file, bool isPassProtected, List<string> textSearchExtensions, out string newFilePath,
                    List<PrecheckDetails> precheckDetails, string CompanyName, List<string> AllRecipients, bool ByPassAttachmentOnCompanyName, out bool ContainsCompanyName, out bool ContainsSameDomainEmailAddresses, out bool ContainsRecipientEmailAddresses,
                    string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData, bool isAdvanceSearchOverallError, AdvancedMatchCatalogData advancedMatchCatalogData)
        {
            List<SearchResults> attachmentSearchresults = new List<SearchResults>();
            Dictionary<string, string> CatalogLookUpValue = new Dictionary<string, string>();
            string recipientToValidate = "";
            FileSearchInputs searchInput = new FileSearchInputs();
            SearchResults targetSearchResult = new SearchResults();
            SearchResults unexpectedSearchResult = new SearchResults();
            List<string> AllreferenceValues = new List<string>();
            bool IsExecutionCompleted = false;
            bool isValidUnRegorgnizeFile=false;
            bool MinTargetMatchResult = false;
            // These start false, and both branches after the try overwrite them before the method
            // returns.
            ContainsCompanyName = false;
            ContainsRecipientEmailAddresses = false;
            ContainsSameDomainEmailAddresses = false;
            try
            {
                // A null advancedMatchCatalogData throws here and a null EmailsInCatalog throws at
                // FirstOrDefault below; both cases end in the catch.
                List<string> recipientMatches = advancedMatchCatalogData.EmailsInCatalog;
                if (attachmentSearchValidator != null && attachmentSearchValidator.AdvanceSearchValidator != null)
                {
                    searchInput = _bindAdvanceSearchResults.GetSearchInput(file, attachmentSearchValidator, languageCulture, resourceManager, advancedMatchCatalogData.UnexpectedValuesFromCatalog, isPassProtected);
                }
                // Set after GetSearchInput because that call replaces searchInput with a new
                // object. The catalog lookup dictionary overrides any search parameters it built
                // and also feeds the audit count below.
                searchInput.SearchParameters = advancedMatchCatalogData.CatalogLookUpValue;
                CatalogLookUpValue = advancedMatchCatalogData.CatalogLookUpValue;
                // Only the first catalog email is validated; an empty list gives null.
                recipientToValidate = recipientMatches.FirstOrDefault();
                var advanceSearchResult = _advanceSearchManager.AttachmentAdvanceSearchManager(searchInput, attachmentSearchValidator);
                // Walks the results until one has target matches. If none has them,
                // targetSearchResult stays the empty instance from the start, MinTargetMatchResult
                // keeps the value from the last non-null result, and the audit count and FileInfo
                // come from the last pass.
                foreach (SearchResults advanceSearchResults in advanceSearchResult)
                {
                    int CatalogLookupOccurence = 0;
                    List<string> catalogLookUpUniqueValueAuditcount = new List<string>();
                    if (advanceSearchResults.AdvanceSearchResult != null)
                    {
                         // Overwritten on every pass that has an AdvanceSearchResult, so the value
                         // from the last pass before the loop ends reaches the binder.
                         isValidUnRegorgnizeFile = advanceSearchResults.AdvanceSearchResult.IsValidUnRegorgnizeFile;
                        if (advanceSearchResults.AdvanceSearchResult.TargetSearchResult != null && advanceSearchResults.AdvanceSearchResult.TargetSearchResult.Count > 0)
                        {
                             MinTargetMatchResult = advanceSearchResults.AdvanceSearchResult.MinTargetMatchResult;
                            targetSearchResult = _bindAdvanceSearchResults.BindTargetSearchResult(advanceSearchResults.AdvanceSearchResult.TargetSearchResult,advanceSearchResults.AdvanceSearchResult.HiddenExcelMessage, attachmentSearchValidator, file, languageCulture,resourceManager, CatalogLookUpValue, recipientToValidate, MinTargetMatchResult);
                            targetSearchResult.SearchType = SearchType.TargetSearch.ToString();
                            if (targetSearchResult.Matches != null && targetSearchResult.Matches.Count > 0)
                            {
                                foreach (string CatalogLookUpvalueAudit in targetSearchResult.Matches)
                                {
                                    if (!string.IsNullOrEmpty(CatalogLookUpvalueAudit))
                                    {
                                        // Each match is split on colons and blank pieces are
                                        // dropped. For example "INV:12" gives ["INV","12"], adds
                                        // "12" to the reference values and 12 to the occurrence
                                        // total, while "INV:" leaves one piece and is skipped.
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
                                // Five matches give a UniqueReference of 3; two or fewer give 0,
                                // so the value never goes negative.
                                if (targetSearchResult.Matches.Count > 2)
                                {
                                    targetSearchResult.UniqueReference = targetSearchResult.Matches.Count - 2;
                                }
                                else
                                {
                                    targetSearchResult.UniqueReference = 0;
                                }
                            }
                            // The unexpected result is bound only in the pass that has target
                            // matches, so an attachment with no target leaves
                            // unexpectedSearchResult empty.
                            unexpectedSearchResult = _bindAdvanceSearchResults.BindUnexpectedSearchResult(advanceSearchResults.AdvanceSearchResult.UnExpectedSearchResult, advanceSearchResults.AdvanceSearchResult.IsTabularData, advanceSearchResults.AdvanceSearchResult.IsBlankOrNoTarget, attachmentSearchValidator, file, languageCulture,
                                                                                                  resourceManager,MinTargetMatchResult);
                            unexpectedSearchResult.SearchType = SearchType.UnExpectedSearch.ToString();
                            IsExecutionCompleted = true;
                        }
                        else
                        {
                            MinTargetMatchResult = advanceSearchResults.AdvanceSearchResult.MinTargetMatchResult;
                        }
                    }
                    // Counts every semicolon-separated piece of every non-empty lookup value, with
                    // duplicates and empty pieces included; {A:"x;y", B:"x"} gives 3. A null
                    // SearchParameters throws and ends in the catch.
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
                    // Copied only when present, so an earlier FileInfo on targetSearchResult is
                    // not cleared.
                    if (advanceSearchResults.FileInfo != null)
                    {
                        targetSearchResult.FileInfo = advanceSearchResults.FileInfo;
                    }
                    // The break comes after the audit count and FileInfo are set, so the chosen
                    // result carries both.
                    if (IsExecutionCompleted)
                    {
                        break;
                    }
                }
                attachmentSearchresults = _bindAdvanceSearchResults.BindAdvanceSearchResult(targetSearchResult, unexpectedSearchResult,attachmentSearchValidator, file, languageCulture, resourceManager, CatalogLookUpValue, recipientToValidate,isValidUnRegorgnizeFile,MinTargetMatchResult);
            }
            catch (Exception ex)
            {
                // When an AdvanceSearchValidator exists, the error is reported as a binding of two
                // empty results with isValidUnRegorgnizeFile true. Otherwise the empty initial
                // list remains, because the assignment at the end of the try never completed.
                errorLogger.LogException(ex);
                if (attachmentSearchValidator != null && attachmentSearchValidator.AdvanceSearchValidator != null)
                {
                    attachmentSearchresults = _bindAdvanceSearchResults.BindAdvanceSearchResult(new SearchResults(), new SearchResults(), attachmentSearchValidator, file, languageCulture, resourceManager, CatalogLookUpValue, recipientToValidate, true, MinTargetMatchResult);
                }
            }
            if (attachmentSearchValidator != null && attachmentSearchValidator.AdvanceSearchValidator != null && attachmentSearchValidator.AdvanceSearchValidator.IsBasicSearchEnabled)
            {
                // Prefers the path that GetSearchInput put on searchInput and falls back to the
                // attachment's own path when that path is empty or GetSearchInput was never
                // reached because of an exception.
                string choosenFilepath = "";
                if (!string.IsNullOrEmpty(searchInput.FilePath))
                {
                    choosenFilepath = searchInput.FilePath;
                }
                else
                {
                    choosenFilepath = file.FullName;
                }
                List<SearchResults> searchresults = _emailWordSearchManager.AttachmentSearchManager(attachmentSearchValidator, choosenFilepath, textSearchExtensions, out newFilePath, precheckDetails, CompanyName, AllRecipients, ByPassAttachmentOnCompanyName, out ContainsCompanyName, out ContainsSameDomainEmailAddresses,
                                                       out ContainsRecipientEmailAddresses, languageCulture, resourceManager, attachmentSearchValidator, isPassProtected);
                // Basic results go after the advance ones; a null or empty list adds nothing.
                if (searchresults != null && searchresults.Count > 0)
                {
                    attachmentSearchresults.AddRange(searchresults);
                }
            }
            else
            {
                // With basic search off, newFilePath is the unchanged attachment path and all
                // three Contains flags are reported as true.
                newFilePath = file.FullName;
                ContainsCompanyName = true;
                ContainsSameDomainEmailAddresses = true;
                ContainsRecipientEmailAddresses = true;
            }
            return attachmentSearchresults;
        }
    }
}
