using System.Collections.Generic;
using Ralvibex.OutboundEmailValidation.BL.Entities;

namespace Ralvibex.OutboundEmailValidation.BL.Models
{
    /// <summary>
    /// What the validation found in one section of an email (an address, the subject, the body, an
    /// attachment, a graphic), and how it is shown
    /// </summary>
    public abstract class SectionModel
    {
        public string Displaytext { get; set; }

        public bool isCheckboxEnabled { get; set; }

        public bool isCheckboxChecked { get; set; }

        /// <summary>
        /// The message lists start empty rather than null, so callers can add to them at once.
        /// </summary>
        public List<string> Warnings { get; set; } = new List<string>();

        public List<string> Errors { get; set; } = new List<string>();

        public List<string> OverrideErrors { get; set; } = new List<string>();

        public List<string> SuccessMessages { get; set; } = new List<string>();

        /// <summary>
        /// The counts are set separately from the lists above. Nothing here keeps WarningCount
        /// equal to Warnings.Count.
        /// </summary>
        public int WarningCount { get; set; }

        public int ErrorCount { get; set; }

        public int OverridesCount { get; set; }

        public int TotalErrorCount { get; set; }

        public string SingleErrorMessage { get; set; }

        public bool IsWarningVisible { get; set; }

        public bool IsErrorVisible { get; set; }

        public bool IsOverridesVisible { get; set; }

        public bool IsSuccessVisible { get; set; }

        public bool IsAdvanceSearchError { get; set; }

        public bool IsAdvanceSearchValidationFailed { get; set; }

        public bool IsAdvanceSearchInspectManualVisible { get; set; }

        /// <summary>
        /// The advance-search (catalog) findings of the section, when it was searched
        /// </summary>
        public SectionModel AdvanceSearchResult { get; set; }

        /// <summary>
        /// Each model gets its own LogEntity.
        /// </summary>
        public LogEntity LogEntity { get; set; } = new LogEntity();
    }
}
