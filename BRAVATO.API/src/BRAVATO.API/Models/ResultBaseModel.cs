/*
 * Shared shape of a section result shown to a user: display text and recipient, checkbox and
 * visibility flags, message lists for warnings, errors, overrides and successes, and counts. The
 * counts are plain properties set apart from the lists, so nothing keeps ErrorCount equal to
 * Errors.Count; whoever fills a result must set both. SearchResults, also here, is one text-search
 * hit set with its key and error state.
 */
using System.Collections.Generic;
using System.Web;

namespace BRAVATO.API.Models
{
    public partial class ResultBaseModel
    {

        public string Displaytext { get; set; }
        public string recipientEmail { get; set; }
        public bool isCheckboxEnabled { get; set; }
        public bool isCheckboxChecked { get; set; }
        public bool sectionIsVisible { get; set; }

        public List<string> Warnings { get; set; }
        public List<string> Errors { get; set; }
        public List<string> OverrideErrors { get; set; }
        public List<string> SuccessMessages { get; set; }
        public int WarningCount { get; set; }
        public int InspectManualCount { get; set; }
        public int ErrorCount { get; set; }
        public int OverridesCount { get; set; }
        public bool IsWarningVisible { get; set; }
        public bool IsErrorVisible { get; set; }
        public bool IsSuccessVisible { get; set; }
        public bool IsAdvanceSearchSuccessVisible { get; set; }
        public bool IsAdvanceSearchInspectManualVisible { get; set; }
        public bool IsOverridesVisible { get; set; }
        public int TotalErrorCount { get; set; }
        public string SingleErrorMessage { get; set; }
        public bool IsPreChecked { get; set; }
        /// <summary>
        /// WarningList, ErrorsList and OverridesList are integers, not lists.
        /// </summary>
        public int WarningList { get; set; }
        public int ErrorsList { get; set; }
        public int OverridesList { get; set; }
        public bool IsAdvanceSearchError { get; set; }
    }

    public partial class SearchResults
    {
        public List<string> Matches { get; set; }
        public bool isError { get; set; }
        public string ErrorString { get; set; }
        public string Key { get; set; }
    }
}
