namespace BravaTo.Searcher
{
    /// <summary>
    /// When a section's content view may be skipped
    /// </summary>
    public class BypassViewDetails
    {
        /// <summary>
        /// All four flags start false when not set.
        /// </summary>
        public bool ErrorsFound { get; set; }

        public bool WarningsFound { get; set; }

        public bool CompanyNameFound { get; set; }

        public bool AlwaysRequireViewContent { get; set; }
    }
}
