using System.Collections.Generic;

namespace BravaTo.Searcher
{
    /// <summary>
    /// One search rule that hit (or one advance-search finding)
    /// </summary>
    public class SearchResults
    {
        /// <summary>
        /// Rule key: the regex name, "Word Search- (word)" or the advance-search key identifier
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Entries are trimmed and may repeat. Their number can differ from the count in
        /// ErrorString.
        /// </summary>
        public List<string> Matches { get; set; }

        public bool isError { get; set; }

        /// <summary>
        /// When set, this decides the message kind ahead of isError.
        /// </summary>
        public bool isFourEyeCheck { get; set; }

        /// <summary>
        /// The translated message shown to the user
        /// </summary>
        public string ErrorString { get; set; }

        public bool ShowResults { get; set; }

        public string Color { get; set; }

        /// <summary>
        /// Null for the subject and for a body given as HTML.
        /// </summary>
        public string fileName { get; set; }

        public bool isSuccess { get; set; }

        public bool isManualInspect { get; set; }

        public bool MinTargetMatchResult { get; set; }

        public string SearchType { get; set; }

        public string HiddenExcelString { get; set; }

        public int CatalogLookUpUniqueValueAudit { get; set; }

        public int OccuranceLookUpValues { get; set; }

        public int UniqueReference { get; set; }

        public List<string> ReferenceValues { get; set; }

        public AdvanceSearchResult AdvanceSearchResult { get; set; }

        public SearchFileInfo FileInfo { get; set; }
    }
}
