using System.Collections.Generic;

namespace BravaTo.Searcher
{
    /// <summary>
    /// What the advance-search engine found in a document, body or subject
    /// </summary>
    public class AdvanceSearchResult
    {
        /// <summary>
        /// Catalog value → occurrences found
        /// </summary>
        public Dictionary<string, int> TargetSearchResult { get; set; }

        /// <summary>
        /// Values of other catalog entries found, or "Inspect Manually"
        /// </summary>
        public string UnExpectedSearchResult { get; set; }

        /// <summary>
        /// Until the engine sets them, flags default to false and the dictionary and strings stay
        /// null, so readers must allow for a null TargetSearchResult.
        /// </summary>
        public bool IsTabularData { get; set; }

        public bool IsBlankOrNoTarget { get; set; }

        public bool IsValidUnRegorgnizeFile { get; set; }

        public bool MinTargetMatchResult { get; set; }

        public string HiddenExcelMessage { get; set; }
    }
}
