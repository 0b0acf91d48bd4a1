namespace BravaTo.Searcher
{
    /// <summary>
    /// What a configured search word and a configured regex share: how a hit is reported
    /// </summary>
    public abstract class SearchRule
    {
        /// <summary>
        /// In the message, a four-eye check takes precedence over ValidateAsError.
        /// </summary>
        public bool FourEyeCheck { get; set; }

        /// <summary>
        /// SearchText skips rules where this is false.
        /// </summary>
        public bool isEnabled { get; set; }

        public bool ValidateAsError { get; set; }

        public bool ShowResultsOnUI { get; set; }

        public bool SurroundedText { get; set; }

        public int SurroundedCount { get; set; }

        public bool HighlightText { get; set; }

        /// <summary>
        /// Copied as is to SearchResults.Color.
        /// </summary>
        public string HighlightColor { get; set; }

        public string ReplacementText { get; set; }

        /// <summary>
        /// ';'-separated addresses, domains or from/to/cc/bcc whose matches are ignored
        /// </summary>
        public string IgnoreList { get; set; }
    }
}
