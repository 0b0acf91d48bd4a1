using System.Collections.Generic;
using BravaTo.Searcher;

namespace Ralvibex.OutboundEmailValidation.BL.Models
{
    public class SubjectSectionModel : SectionModel
    {
        public string EmailSubject { get; set; }

        /// <summary>
        /// Starts null, unlike the message lists inherited from SectionModel.
        /// </summary>
        public List<SearchResults> searchResults { get; set; }

        public bool ContainsCompanyName { get; set; }
    }
}
