using System.Collections.Generic;
using BravaTo.Searcher;

namespace Ralvibex.OutboundEmailValidation.BL.Models
{
    public class AttachmentSectionModel : SectionModel
    {
        /// <summary>
        /// Starts null, unlike the message lists inherited from SectionModel.
        /// </summary>
        public List<SearchResults> searchResults { get; set; }

        public bool IsAdvanceSearchSuccessVisible { get; set; }

        /// <summary>
        /// The size of the file, as "12.3KB"
        /// </summary>
        public string FileSize { get; set; }
    }
}
