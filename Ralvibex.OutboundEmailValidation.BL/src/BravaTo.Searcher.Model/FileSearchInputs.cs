using System.Collections.Generic;
using BravaTo.LanguagePack;

namespace BravaTo.Searcher.Model
{
    /// <summary>
    /// Input of the advance-search engine for one document, body or subject
    /// </summary>
    public class FileSearchInputs
    {
        public string FileName { get; set; }

        public string FilePath { get; set; }

        public string SubjectContent { get; set; }

        public string LanguageCulture { get; set; }

        public EVTResourceManager ResourceManager { get; set; }

        public bool IsPassProtected { get; set; }

        public bool IsTargetSearch { get; set; }

        public bool IsUnExpectedSearch { get; set; }

        public bool HighlightTargetSearchText { get; set; }

        public bool HighlightCatalogLable { get; set; }

        public string HighlightTargetSearchColor { get; set; }

        public bool HighlightUnexpectedSearchText { get; set; }

        /// <summary>
        /// This is spelled with a capital U, unlike HighlightUnexpectedSearchColor in
        /// AdvanceMatchingSettings, so a case-sensitive name match between the two types misses it.
        /// </summary>
        public string HighlightUnExpectedSearchColor { get; set; }

        /// <summary>
        /// This is nullable, unlike MinTargetMatchRequired, and has the same type as
        /// AdvanceSearchValidator.IgnoreUnexpectedHeader, so a null value can be copied across
        /// unchanged.
        /// </summary>
        public int? IgnoreUnexpectedHeader { get; set; }

        public int MinTargetMatchRequired { get; set; }

        /// <summary>
        /// Values of other catalog entries, looked for by the unexpected search
        /// </summary>
        public List<string> UnexpectedValuesFromCatalog { get; set; }

        /// <summary>
        /// The recipient's catalog look-up values: label → "v1;v2"
        /// </summary>
        public Dictionary<string, string> SearchParameters { get; set; }
    }
}
