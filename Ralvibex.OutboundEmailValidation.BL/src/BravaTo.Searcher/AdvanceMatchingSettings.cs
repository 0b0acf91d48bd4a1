namespace BravaTo.Searcher
{
    /// <summary>
    /// The advanced-matching flags of one section: the target search (the recipient's catalog values) and the
    /// unexpected search (other catalog entries' values)
    /// </summary>
    public abstract class AdvanceMatchingSettings
    {
        /// <summary>
        /// These members are shared by AdvanceMatchingDetails and AdvanceSearchValidator, so
        /// copying through this base type moves only these flags.
        /// </summary>
        public bool IsBasicSearchEnabled { get; set; }

        public bool TargetSearch { get; set; }

        public bool ValidateTargetSearchAsError { get; set; }

        public bool TargetSearchFourEyeCheck { get; set; }

        public bool HighlightTargetSearchText { get; set; }

        public bool HighlightCatalogLable { get; set; }

        /// <summary>
        /// Colors are free strings, and nothing in this type checks their format.
        /// </summary>
        public string HighlightTargetSearchColor { get; set; }

        public bool TargetSearchShowResults { get; set; }

        public bool UnExpectedSearch { get; set; }

        public bool ValidateUnExpectedSearchAsError { get; set; }

        public bool UnExpectedSearchFourEyeCheck { get; set; }

        public bool HighlightUnexpectedSearchText { get; set; }

        /// <summary>
        /// FileSearchInputs spells this HighlightUnExpectedSearchColor, so map the two by hand.
        /// </summary>
        public string HighlightUnexpectedSearchColor { get; set; }

        public bool UnexpectedSearchShowResults { get; set; }
    }
}
