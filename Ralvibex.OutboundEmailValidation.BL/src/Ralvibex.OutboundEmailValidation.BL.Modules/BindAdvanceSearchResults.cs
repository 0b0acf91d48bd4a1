/*
 * Turns the outcome of a file's target search and unexpected-value search into SearchResults
 * records, and builds the FileSearchInputs used to configure such a search. BindTargetSearchResult
 * and BindUnexpectedSearchResult each produce one record: translated message lines, success and
 * manual-inspect flags, a colour, and settings copied from the validator's AdvanceSearchValidator.
 * BindAdvanceSearchResult then chooses which of those records to return, or substitutes two
 * placeholder records when the target record has no Matches list. The class has no fields, so
 * calls share no state and may come in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using BravaTo.Searcher.Model;
using Ralvibex.OutboundEmailValidation.BL.Entities;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public class BindAdvanceSearchResults : IBindAdvanceSearchResults
    {
        public SearchResults BindTargetSearchResult(Dictionary<string, int> targetResultSet,
            string hiddenSheetMessage, SearchValidator attachmentSearchValidator, FileInfo file,
            string languageCulture, EVTResourceManager resourceManager, Dictionary<string, string> CatalogLookUpValue, string emailOrDomainSearched, bool minTargetMatchResult)
        {
            var v_ST = new SearchResults();
            var v_FileSearchResponseAdvanceResultForTargetSearch = new List<string>();

            bool v_isSuccess = false;

            // Count is read here, so targetResultSet must not be null.
            if (targetResultSet.Count > 0)
            {
                v_isSuccess = true;
                if (!string.IsNullOrWhiteSpace(emailOrDomainSearched))
                {
                    v_FileSearchResponseAdvanceResultForTargetSearch.Add(resourceManager.GetTranslatedText("AS_Attach_KeyUser", languageCulture));
                    v_FileSearchResponseAdvanceResultForTargetSearch.Add(emailOrDomainSearched);
                }

            }
            else
            {
                v_isSuccess = false;
                if (!string.IsNullOrWhiteSpace(emailOrDomainSearched))
                {
                    v_FileSearchResponseAdvanceResultForTargetSearch.Add(resourceManager.GetTranslatedText("AS_Attach_KeyUser", languageCulture));
                    v_FileSearchResponseAdvanceResultForTargetSearch.Add(emailOrDomainSearched);
                }

                // Only the catalog values are listed, not their keys, and only when the set is
                // empty; the loop over targetResultSet below then adds nothing.
                foreach (var value in CatalogLookUpValue)
                {
                    v_FileSearchResponseAdvanceResultForTargetSearch.Add(value.Value);
                }
                
            }
            // A false minTargetMatchResult overrides success even when the set has entries.
            if (!minTargetMatchResult) {
                v_isSuccess = false;
            }
            // Line order in Matches: the key-user label and searched text, then the catalog values
            // (empty set only), then the entries in dictionary order.
            foreach (var results in targetResultSet)
            {
                v_FileSearchResponseAdvanceResultForTargetSearch.Add(results.Key + ": " + results.Value);
            }


            // attachmentSearchValidator and its AdvanceSearchValidator must be non-null. fileName
            // is null when no file is given.
            return new SearchResults
            {
                Matches = v_FileSearchResponseAdvanceResultForTargetSearch,
                isSuccess = v_isSuccess,
                isError = attachmentSearchValidator.AdvanceSearchValidator.ValidateTargetSearchAsError,
                isFourEyeCheck = attachmentSearchValidator.AdvanceSearchValidator.TargetSearchFourEyeCheck,
                HiddenExcelString = hiddenSheetMessage,
                ShowResults = attachmentSearchValidator.AdvanceSearchValidator.TargetSearch,
                Key = attachmentSearchValidator.AdvanceSearchValidator.AdvancedMatchKeyIdentifier,
                Color = targetResultSet != null && targetResultSet.Count == 0 ? "#ff0000" : "#ff6600",
                fileName = file != null ? file.FullName : null,
                MinTargetMatchResult = minTargetMatchResult
            };
        }

        /// <summary>
        /// Three cases, chosen from UnexpectedStr. Blank text gives the not-performed message with
        /// manual inspection when isBlankOrNoTarget is set, and the success message otherwise.
        /// Exactly "Inspect Manually" gives the not-performed message with manual inspection. Any
        /// other text gives the failed message followed by that text, with isSuccess false.
        /// </summary>
        public SearchResults BindUnexpectedSearchResult(string UnexpectedStr, bool isTabularData, bool isBlankOrNoTarget, SearchValidator attachmentSearchValidator, FileInfo file, string languageCulture, EVTResourceManager resourceManager, bool minTargetMatchResult)
        {
            var v_ST = new SearchResults();
            var v_FileSearchResponseAdvanceResultForUnexpected = new List<string>();

            // isSuccess starts true, so the manual-inspect cases also report success; only the
            // last branch sets it false.
            bool v_isSuccess = true;
            bool v_isManualInspect = false;
            if (string.IsNullOrWhiteSpace(UnexpectedStr))
            {
                if (isBlankOrNoTarget)
                {
                    v_FileSearchResponseAdvanceResultForUnexpected.Add(resourceManager.GetTranslatedText("AS_Attach_UnexpectedNotPerformed_Msg", languageCulture));
                    v_isManualInspect = true;
                }
                else
                {
                    v_FileSearchResponseAdvanceResultForUnexpected.Add(resourceManager.GetTranslatedText("AS_Attach_UnexpectedSuccess_Msg", languageCulture));
                    v_isSuccess = true;
                }
            }
            else if (!string.IsNullOrWhiteSpace(UnexpectedStr) && UnexpectedStr.Equals("Inspect Manually"))
            {
                v_FileSearchResponseAdvanceResultForUnexpected.Add(resourceManager.GetTranslatedText("AS_Attach_UnexpectedNotPerformed_Msg", languageCulture));
                v_isManualInspect = true;
            }
            else
            {
                v_FileSearchResponseAdvanceResultForUnexpected.Add(resourceManager.GetTranslatedText("AS_Attach_UnexpectedFailed_Msg", languageCulture));
                v_FileSearchResponseAdvanceResultForUnexpected.Add(UnexpectedStr);
                v_isSuccess = false;
            }
            // The colour is red for any non-blank UnexpectedStr, including "Inspect Manually", and
            // orange only when the string is blank.
            return new SearchResults
            {
                Matches = v_FileSearchResponseAdvanceResultForUnexpected,
                isSuccess = v_isSuccess,
                isManualInspect = v_isManualInspect,
                isError = attachmentSearchValidator.AdvanceSearchValidator.ValidateUnExpectedSearchAsError,
                isFourEyeCheck = attachmentSearchValidator.AdvanceSearchValidator.UnExpectedSearchFourEyeCheck,
                ShowResults = attachmentSearchValidator.AdvanceSearchValidator.UnExpectedSearch,
                Key = attachmentSearchValidator.AdvanceSearchValidator.AdvancedMatchKeyIdentifier,
                Color = !string.IsNullOrWhiteSpace(UnexpectedStr) ? "#ff0000" : "#ff6600",
                fileName = file != null ? file.FullName : null,
                MinTargetMatchResult = minTargetMatchResult
            };
        }

        /// <summary>
        /// Returns a new SearchResults with every property at its default value.
        /// </summary>
        public SearchResults BindBasicResultSets(string languageCulture, EVTResourceManager resourceManager)
        {
            return new SearchResults();
        }

        /// <summary>
        /// A null targetSearchResult yields an empty list whatever unexpectedSearchResult holds. A
        /// target with a Matches list is returned, followed by the unexpected record when both
        /// conditions below hold. A target whose Matches is null is replaced by two red placeholder
        /// records.
        /// </summary>
        public List<SearchResults> BindAdvanceSearchResult(SearchResults targetSearchResult,
            SearchResults unexpectedSearchResult, SearchValidator attachmentSearchValidator, FileInfo file,
            string languageCulture, EVTResourceManager resourceManager, Dictionary<string,string> CatalogLookUpValue, string emailOrDomainSearched, bool isUnRecognizedFile, bool minTargetMatchResult)
        {
            var lstStandardResultsToReturn = new List<SearchResults>();
            bool isManualInspect = false;
            /*If target search got matches then return them as results*/
            if (targetSearchResult != null && targetSearchResult.Matches != null)
            {
                lstStandardResultsToReturn.Add(targetSearchResult);
            }

            /* If target got matches then and only then bring the results for Unexpected*/
            if (targetSearchResult != null && targetSearchResult.Matches != null && targetSearchResult.Matches.Count>1 && unexpectedSearchResult != null && unexpectedSearchResult.Matches != null && unexpectedSearchResult.Matches.Count>0)
            {
                lstStandardResultsToReturn.Add(unexpectedSearchResult);
            }
            /* If Target is blank and then return null kind of results. */
            if (targetSearchResult != null && targetSearchResult.Matches == null)
            {
                var v_FileSearchResponseAdvanceResultForTargetSearch = new List<string>();
                // An unrecognized file gets only the recipient-validation message and is flagged
                // for manual inspection. Otherwise the key-user lines, or that message when no
                // email or domain was searched, are followed by one line per catalog entry.
                if (!isUnRecognizedFile)
                {
                    if (!string.IsNullOrWhiteSpace(emailOrDomainSearched))
                    {
                        v_FileSearchResponseAdvanceResultForTargetSearch.Add(resourceManager.GetTranslatedText("AS_Attach_KeyUser", languageCulture));
                        v_FileSearchResponseAdvanceResultForTargetSearch.Add(emailOrDomainSearched);
                    }
                    else
                    {
                        v_FileSearchResponseAdvanceResultForTargetSearch.Add(resourceManager.GetTranslatedText("AS_Recipient_Validation_Msg", languageCulture));
                    }
                    foreach (var catalogEntry in CatalogLookUpValue)
                    {
                        // Unlike BindTargetSearchResult, each line here keeps the key: a pair
                        // ("Name", "X") gives "Name [X] ", including the trailing space.
                        v_FileSearchResponseAdvanceResultForTargetSearch.Add(catalogEntry.Key + " [" + catalogEntry.Value + "] ");
                    }
                }
                else
                {
                    v_FileSearchResponseAdvanceResultForTargetSearch.Add(resourceManager.GetTranslatedText("AS_Recipient_Validation_Msg", languageCulture));
                    isManualInspect = true;
                }
                

                // The audit value and FileInfo are carried over from the incoming target record.
                // isSuccess is left at its default, and ErrorString holds the translated overall
                // message.
                var blankTargetResult = new SearchResults
                {
                    Matches = v_FileSearchResponseAdvanceResultForTargetSearch,
                    isError = attachmentSearchValidator.AdvanceSearchValidator.ValidateTargetSearchAsError,
                    isFourEyeCheck = attachmentSearchValidator.AdvanceSearchValidator.TargetSearchFourEyeCheck,
                    ErrorString = resourceManager.GetTranslatedText("AdvanceSearch_Attach_OverAll_Msg", languageCulture),
                    ShowResults = attachmentSearchValidator.AdvanceSearchValidator.TargetSearch,
                    Key = attachmentSearchValidator.AdvanceSearchValidator.AdvancedMatchKeyIdentifier,
                    isManualInspect = isManualInspect,
                    Color = "#ff0000",
                    fileName = file != null ? file.FullName : null,
                    SearchType = SearchType.TargetSearch.ToString(),
                    CatalogLookUpUniqueValueAudit = targetSearchResult.CatalogLookUpUniqueValueAudit,
                    FileInfo =  targetSearchResult.FileInfo,
                    MinTargetMatchResult=minTargetMatchResult
                };

                // The unexpected placeholder has an empty Matches list and the not-performed
                // message as its error text. It copies FileInfo but not the catalog audit value.
                var blankUnexpectedResult = new SearchResults
                {
                    Matches = new List<string>(),
                    isError = attachmentSearchValidator.AdvanceSearchValidator.ValidateUnExpectedSearchAsError,
                    isFourEyeCheck = attachmentSearchValidator.AdvanceSearchValidator.UnExpectedSearchFourEyeCheck,
                    ErrorString = resourceManager.GetTranslatedText("AS_Attach_UnexpectedNotPerformed_Msg", languageCulture),
                    ShowResults = attachmentSearchValidator.AdvanceSearchValidator.UnExpectedSearch,
                    Key = attachmentSearchValidator.AdvanceSearchValidator.AdvancedMatchKeyIdentifier,
                    Color = "#ff0000",
                    fileName = file != null ? file.FullName : null,
                    SearchType = SearchType.UnExpectedSearch.ToString(),
                    FileInfo = targetSearchResult.FileInfo,
                    MinTargetMatchResult=minTargetMatchResult
                };

                lstStandardResultsToReturn.Add(blankTargetResult);
                lstStandardResultsToReturn.Add(blankUnexpectedResult);
                return lstStandardResultsToReturn;
            }
           
            // Reached when targetSearchResult is null or its Matches was non-null, so the list
            // holds zero, one or two records.
            return lstStandardResultsToReturn;
        }
        /// <summary>
        /// The file name and path are null when file is null, and isPassProtected is false unless
        /// passed. Search switches and highlight settings come from the validator's
        /// AdvanceSearchValidator, while the resource manager, culture and catalog values are
        /// passed through unchanged.
        /// </summary>
        public FileSearchInputs GetSearchInput(FileInfo file, SearchValidator attachmentSearchValidator, string languageCulture, EVTResourceManager resourceManager, List<string> unexpectedValuesFromCatalog, bool isPassProtected = false)
        {
            var fileSearchInputToBuild = new FileSearchInputs();
            fileSearchInputToBuild.FileName = file != null ? file.Name : null;
            fileSearchInputToBuild.FilePath = file != null ? file.FullName : null;
            fileSearchInputToBuild.IsPassProtected = isPassProtected;
            // The object returned is this new instance, so the values assigned to
            // fileSearchInputToBuild above are not part of the result.
            return new FileSearchInputs
            {
                FileName = file != null ? file.Name : null,
                FilePath = file != null ? file.FullName : null,
                IsPassProtected = isPassProtected,
                IgnoreUnexpectedHeader = attachmentSearchValidator.AdvanceSearchValidator.IgnoreUnexpectedHeader,
                IsTargetSearch = attachmentSearchValidator.AdvanceSearchValidator.TargetSearch,
                IsUnExpectedSearch = attachmentSearchValidator.AdvanceSearchValidator.UnExpectedSearch,
                HighlightTargetSearchText =  attachmentSearchValidator.AdvanceSearchValidator.HighlightTargetSearchText,
                HighlightCatalogLable = attachmentSearchValidator.AdvanceSearchValidator.HighlightCatalogLable,
                HighlightTargetSearchColor = attachmentSearchValidator.AdvanceSearchValidator.HighlightTargetSearchColor,
                HighlightUnexpectedSearchText = attachmentSearchValidator.AdvanceSearchValidator.HighlightUnexpectedSearchText,
                HighlightUnExpectedSearchColor = attachmentSearchValidator.AdvanceSearchValidator.HighlightUnexpectedSearchColor,
                ResourceManager = resourceManager,
                LanguageCulture = languageCulture,
                UnexpectedValuesFromCatalog = unexpectedValuesFromCatalog,
                MinTargetMatchRequired = attachmentSearchValidator.AdvanceSearchValidator.MinTargetMatchRequired
            };
        }

        /// <summary>
        /// Returns false for null or empty input. char.IsNumber accepts any Unicode numeric
        /// character, so "123" and "½" pass, while "-1", "1.5" and " 1" fail on the sign, the point
        /// and the space.
        /// </summary>
        public bool IsNumeric(string value)
        {
            return !string.IsNullOrEmpty(value) && value.All(char.IsNumber);
        }
    }
}
