namespace BravaTo.Searcher
{
    /// <summary>
    /// Advanced-matching flags of one section, as the configuration object keeps them
    /// </summary>
    public class AdvanceMatchingDetails : AdvanceMatchingSettings
    {
        /// <summary>
        /// This is a bool here, while AdvanceSearchValidator keeps its enabled state as the "Y"/"N"
        /// string AdvancedMatchingEnabled.
        /// </summary>
        public bool Enabled { get; set; }
    }
}
