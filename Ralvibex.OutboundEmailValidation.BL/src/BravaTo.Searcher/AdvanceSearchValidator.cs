namespace BravaTo.Searcher
{
    /// <summary>
    /// Advanced-matching (catalog) settings of one section, as the searches use them
    /// </summary>
    public class AdvanceSearchValidator : AdvanceMatchingSettings
    {
        /// <summary>
        /// "Y" or "N"
        /// </summary>
        public string AdvancedMatchingEnabled { get; set; }

        /// <summary>
        /// "Email", "Domain" or "Both"
        /// </summary>
        public string AdvancedMatchKeyIdentifier { get; set; }

        /// <summary>
        /// This defaults to 0 when the configuration does not set it.
        /// </summary>
        public int MinTargetMatchRequired { get; set; }

        public int? IgnoreUnexpectedHeader { get; set; }

        public bool AttachmentEnabled { get; set; }

        public bool SubjectEnabled { get; set; }

        public bool BodyEnabled { get; set; }

        /// <summary>
        /// This is a string, unlike the bool AdvanceSearchByPassEVTOnSuccess, and its allowed
        /// values are not fixed here.
        /// </summary>
        public string AdvanceSearchByPassEVT { get; set; }

        public bool AdvanceSearchByPassEVTOnSuccess { get; set; }

        /// <summary>
        /// Account name of the client whose catalog is searched
        /// </summary>
        public string SelectedClientNode { get; set; }

        /// <summary>
        /// This stays null unless assigned, so check it before reading any catalog setting.
        /// </summary>
        public CatalogMaintenanceOptions CatalogMaintenanceOptions { get; set; }
    }
}
