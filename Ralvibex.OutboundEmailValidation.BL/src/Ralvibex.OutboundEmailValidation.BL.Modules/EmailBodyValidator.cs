/*
 * Fills the body and subject sections of a validation result with text-search findings. Each
 * method sets up a section model and then picks a search engine. The advanced search manager runs
 * when advanced matching is "Y", that section's check is on and no overall advanced-search error
 * is flagged. Otherwise the basic word search manager runs under its own conditions. The returned
 * results are then sorted into the section's log lists, each entry prefixed with a message looked
 * up by error code: four-eyes-check entries, errors, and warnings. Results whose ErrorString
 * equals the configured errorString setting are never logged, and errors and four-eyes entries
 * also skip errorStringInspect.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public class EmailBodyValidator : IEmailBodyValidator
    {
        /// <summary>
        /// Both search managers are created once per validator instance and shared by the body and
        /// subject methods.
        /// </summary>
        private readonly EmailWordSearchManager searchManager = new EmailWordSearchManager();
        private readonly IEmailAdvanceSearchManager _emailAdvanceSearchManager = new EmailAdvanceSearchManager();

        /// <summary>
        /// Returns a BodySectionModel holding search results and the company-name, same-domain and
        /// recipient-address flags from whichever search ran. Searching is considered when text
        /// search is on with an enabled validator, when precheck entries exist, or when
        /// bypassViewDetails already reports the company name as found. bypassViewDetails is read
        /// whenever the first of these conditions fails.
        /// </summary>
        public BodySectionModel ValidateEmailBody(string dataToValidate, string bodyType, string plainText, SearchValidator searchValidator, // Search Placeholder
            bool isTextSearchEnabled, List<PrecheckDetails> precheckDetails, List<string> Recipients, string CompanyName, BypassViewDetails bypassViewDetails, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData = null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData = null)
        {
            BodySectionModel section = new(languageCulture, resourceManager);
            bool ContainsCompanyName = false;
            bool ContainsSameDomainEmailAddresses = false;
            bool ContainsRecipientEmailAddresses = false;

            section.LogEntity.ItemCategory = "Body Validation ";
            section.Displaytext = bodyType;
            section.EmailBody = dataToValidate;
            section.isCheckboxChecked = false;
            section.isCheckboxEnabled = false;
            bool IsAdvanceSearchOverallError = isAdvanceSearchOverallError;// Advance Search Placeholder
            if ((isTextSearchEnabled && searchValidator != null && searchValidator.Enabled) || ((precheckDetails != null && precheckDetails.Count > 0) || bypassViewDetails.CompanyNameFound))
            {
                // Word search
                if ((bodyType == "HTML"))
                {
                    // Only an HTML body is searched. Any other body type takes the else branch,
                    // which shows the plain text and runs no search.
                    WmlToHTMLConverter newHtmlConvertor = new();
                    List<SearchResults> searchResults = new();

                    // Advance Search Placeholder - Start
                    if (searchValidator?.AdvanceSearchValidator?.AdvancedMatchingEnabled == "Y" && searchValidator.AdvanceSearchValidator.BodyEnabled && !IsAdvanceSearchOverallError)
                    {
                        // Advanced search writes its list straight into the section and reports
                        // the three Contains flags through out parameters. Because the basic
                        // search below is an else-if, a body handled here never also gets basic
                        // results, and the local searchResults stays empty.
                        section.searchResults = _emailAdvanceSearchManager.AdvanceSearchBodyValidations(dataToValidate, bodyType, plainText, searchValidator, isTextSearchEnabled,
                                                                                                        precheckDetails, Recipients, CompanyName, bypassViewDetails, languageCulture, resourceManager,
                                                                                                        catalogFileData, isAdvanceSearchOverallError, out ContainsCompanyName, out ContainsSameDomainEmailAddresses, out ContainsRecipientEmailAddresses, advancedMatchCatalogData);
                    }
                    else if (searchValidator != null && (searchValidator.AdvanceSearchValidator == null || (searchValidator.AdvanceSearchValidator.AdvancedMatchingEnabled == "Y" && searchValidator.AdvanceSearchValidator.BodyEnabled && searchValidator.AdvanceSearchValidator.IsBasicSearchEnabled)
                             || (searchValidator.AdvanceSearchValidator.AdvancedMatchingEnabled == "N" || (searchValidator.AdvanceSearchValidator.AdvancedMatchingEnabled == "Y" && searchValidator.AdvanceSearchValidator.IsBasicSearchEnabled))))
                    {
                        // The basic search runs only when the advanced search did not and one of
                        // these holds: there is no advanced config, matching is "N", or matching
                        // is "Y" with basic search enabled. Example: matching "Y" with an overall
                        // advanced error and basic search off runs neither search, so no results
                        // are returned and the flags stay false. A null searchValidator also runs
                        // neither.
                        searchResults = searchManager.BodySearchManager(searchValidator, plainText, dataToValidate, precheckDetails, CompanyName, Recipients, bypassViewDetails.CompanyNameFound, out ContainsCompanyName, out ContainsSameDomainEmailAddresses, out ContainsRecipientEmailAddresses, languageCulture, resourceManager, searchValidator);
                    }
                    // Advance Search Placeholder - End
                    if (searchResults != null && searchResults.Count > 0)
                    {
                        // Basic results are appended if the section already holds a list, and
                        // assigned otherwise.
                        if (section.searchResults != null)
                        {
                            section.searchResults.AddRange(searchResults);
                        }
                        else
                        {
                            section.searchResults = searchResults;
                        }
                    }

                    // The flags are copied after either search. They stay false when no search
                    // ran.
                    section.ContainsCompanyName = ContainsCompanyName;
                    section.ContainsRecipientEmailAddresses = ContainsRecipientEmailAddresses;
                    section.ContainsSameDomainEmailAddresses = ContainsSameDomainEmailAddresses;
                }
                else
                {
                    // For a non-HTML body the displayed body becomes the plain text, and the
                    // Contains flags are left at their defaults.
                    section.EmailBody = plainText;
                }
            }

            // set error list and warning list, error with 4eyes check list
            if (section.searchResults != null && section.searchResults.Count > 0)
            {
                //validation for 4 Eyes Check in advance search
                foreach (var item in section.searchResults.Where(x => x.isFourEyeCheck))
                {
                    // Four-eyes entries are logged whatever their isError value, so they never
                    // also reach the error or warning loops, which both exclude isFourEyeCheck.
                    if (item != null && item.ErrorString != null && item.ErrorString != ConfigurationManager.AppSettings["errorString"]
                           && item.ErrorString != ConfigurationManager.AppSettings["errorStringInspect"])
                    {
                        section.LogEntity.ErrorWithFourEyeCheckList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.FourEyeCheckBodySearch,
                           MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.FourEyeCheckBodySearch) + ":- " + item.ErrorString));
                    }

                }

                //Validation for normal search
                foreach (var item in section.searchResults.Where(x => x.isError && !x.isFourEyeCheck))
                {
                    // Non-four-eyes errors go to ErrorList under BodySearchError, with the same
                    // two configured strings filtered out.
                    if (item != null && item.ErrorString != null && item.ErrorString != ConfigurationManager.AppSettings["errorString"]
                        && item.ErrorString != ConfigurationManager.AppSettings["errorStringInspect"])
                    {
                        section.LogEntity.ErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.BodySearchError,
                            MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.BodySearchError) + ":- " + item.ErrorString));
                    }
                }
                foreach (var item in section.searchResults.Where(x => !x.isError && !x.isFourEyeCheck))
                {
                    // Warnings are results that are neither errors nor four-eyes checks. Unlike
                    // errors, a result whose text equals errorStringInspect is still logged here.
                    if (item != null && item.ErrorString != null && item.ErrorString != ConfigurationManager.AppSettings["errorString"])
                    {
                        section.LogEntity.WarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.BodySearchWarning,
                        MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.BodySearchWarning) + ":- " + item.ErrorString));
                    }
                }
            }

            return section;
        }

        /// <summary>
        /// Returns a SubjectSectionModel with the subject text, a company-name flag and search
        /// results. dataToValidate is trimmed on every call, and precheckDetails is queried
        /// whenever text search is enabled.
        /// </summary>
        public SubjectSectionModel ValidateEmailSubject(string dataToValidate, SearchValidator searchValidator, // Search Placeholder
            bool isTextSearchEnabled, List<PrecheckDetails> precheckDetails, string CompanyName, string languageCulture, EVTResourceManager resourceManager, List<string> Recipients, XDocument catalogFileData = null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData = null)
        {
            SubjectSectionModel section = new();
            if (isTextSearchEnabled)
            {
                // Check if subject contains a company name
                if ((precheckDetails.Where(x => x.Category == "CompanyNameCheck" && x.mode == "Required").ToList().Count > 0) &&
                     CompanyName != null && dataToValidate.ToLower().Contains(CompanyName.ToLower()))
                {
                    // Set only when a Required CompanyNameCheck precheck exists and the subject
                    // contains the company name, ignoring case. Example: subject "Offer from
                    // EXAMPLE Corp" with company "Example Corp" sets it. With a null company name
                    // the flag stays false.
                    section.ContainsCompanyName = true;
                }
            }

            section.LogEntity.ItemCategory = "Email subject validation";

            // Don't add anything to email subject if the email is empty
            if (dataToValidate.Trim() == String.Empty)
            {
                // A blank or whitespace-only subject shows a placeholder label. EmailSubject below
                // still keeps the raw text.
                section.Displaytext = Constants.LabelNoSubjectAdded;
            }
            else
            {
                section.Displaytext = dataToValidate;
            }

            section.EmailSubject = dataToValidate;
            section.isCheckboxEnabled = false;
            section.isCheckboxChecked = false;

            bool IsAdvanceSearchOverallError = isAdvanceSearchOverallError; // Advance Search Placeholder

            if (isTextSearchEnabled && searchValidator != null && searchValidator.Enabled)
            {
                // Advance Search Placeholder - Start
                if (searchValidator?.AdvanceSearchValidator?.AdvancedMatchingEnabled == "Y" && searchValidator.AdvanceSearchValidator.SubjectEnabled && !IsAdvanceSearchOverallError)
                {
                    // Advanced subject search replaces the section's results. Unlike the body
                    // version, it reports no Contains flags.
                    section.searchResults = _emailAdvanceSearchManager.AdvanceSearchSubjectValidations(searchValidator, dataToValidate, resourceManager, languageCulture, Recipients, catalogFileData, isAdvanceSearchOverallError, advancedMatchCatalogData);
                }
                else if ((searchValidator.AdvanceSearchValidator.AdvancedMatchingEnabled == "Y" && searchValidator.AdvanceSearchValidator.SubjectEnabled && searchValidator.AdvanceSearchValidator.IsBasicSearchEnabled)
                    || (searchValidator.AdvanceSearchValidator.AdvancedMatchingEnabled == "N" || (searchValidator.AdvanceSearchValidator.AdvancedMatchingEnabled == "Y" && searchValidator.AdvanceSearchValidator.IsBasicSearchEnabled)))
                {
                    // Basic subject search follows the same matching rules as the body search,
                    // with SubjectEnabled in place of BodyEnabled. Its list replaces any previous
                    // results.
                    section.searchResults = searchManager.SubjectSearchManager(searchValidator, dataToValidate, languageCulture, resourceManager, searchValidator);
                }
            }

            // set error list and warning list, error with 4eyes check list
            if (section.searchResults != null && section.searchResults.Count > 0)
            {
                //validation for 4 Eyes Check in advance search
                foreach (var item in section.searchResults.Where(x => x.isFourEyeCheck))
                {
                    // Subject four-eyes entries are filtered the same way as in the body, but are
                    // logged under the subject error code.
                    if (item != null && item.ErrorString != null && item.ErrorString != ConfigurationManager.AppSettings["errorString"]
                           && item.ErrorString != ConfigurationManager.AppSettings["errorStringInspect"])
                    {
                        section.LogEntity.ErrorWithFourEyeCheckList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.FourEyeCheckSubjectSearch,
                           MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.FourEyeCheckSubjectSearch) + ":- " + item.ErrorString));
                    }
                }

                //Validation for normal search
                foreach (var item in section.searchResults.Where(x => x.isError && !x.isFourEyeCheck))
                {
                    // Subject errors exclude both configured strings and are logged under
                    // SubjectSearchError.
                    if (item != null && item.ErrorString != null && item.ErrorString != ConfigurationManager.AppSettings["errorString"]
                        && item.ErrorString != ConfigurationManager.AppSettings["errorStringInspect"])
                    {
                        section.LogEntity.ErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.SubjectSearchError,
                           MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.SubjectSearchError) + ":- " + item.ErrorString));
                    }
                }
                foreach (var item in section.searchResults.Where(x => !x.isError && !x.isFourEyeCheck))
                {
                    // Subject warnings exclude only errorString, so an errorStringInspect result
                    // is still logged as a warning.
                    if (item != null && item.ErrorString != null && item.ErrorString != ConfigurationManager.AppSettings["errorString"])
                    {
                        section.LogEntity.WarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.SubjectSearchWarning,
                        MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.SubjectSearchWarning) + ":- " + item.ErrorString));
                    }
                }
            }
            return section;
        }
    }
}
