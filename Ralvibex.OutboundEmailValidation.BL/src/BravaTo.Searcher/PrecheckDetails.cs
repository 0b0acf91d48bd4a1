namespace BravaTo.Searcher
{
    /// <summary>
    /// One pre-check of a section, e.g. Category "CompanyNameCheck" with mode "Required" or "NotRequired"
    /// </summary>
    public class PrecheckDetails
    {
        public string Category { get; set; }

        public string mode { get; set; }
    }
}
