using BravaTo.Searcher;

namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// The text-search settings of each section
    /// </summary>
    public class SearchManager
    {
        /// <summary>
        /// Each section has its own validator. None is created here, so each stays null until set.
        /// </summary>
        public SearchValidator subjectSearchManager { get; set; }

        public SearchValidator bodySearchManager { get; set; }

        public SearchValidator attachmentSearchManager { get; set; }
    }
}
