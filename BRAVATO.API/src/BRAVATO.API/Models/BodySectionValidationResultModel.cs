/*
 * Result of checking an email body: validity flag, the body checked, text-search results, warnings
 * and errors. The constructor creates the three lists empty, while EmailBody stays null.
 */
using System.Collections.Generic;
using System.Web;

namespace BRAVATO.API.Models
{
    public class BodySectionValidationResultModel
    {
        public BodySectionValidationResultModel()
        {
            Warnings = new List<string>();
            Errors = new List<string>();
            searchResults = new List<SearchResults>();
        }

        public bool isBodyValid { get; set; }
        public string EmailBody { get; set; }
        public List<SearchResults> searchResults { get; set; }
        public List<string> Warnings { get; set; }
        public List<string> Errors { get; set; }
    }
}
