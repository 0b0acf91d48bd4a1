using System.Collections.Generic;
using BravaTo.Searcher;

namespace Ralvibex.OutboundEmailValidation.BL.Models
{
    public class AttachmentSectionModel : SectionModel
    {
        public List<SearchResults> searchResults { get; set; }

        public bool IsAdvanceSearchSuccessVisible { get; set; }
    }
}
