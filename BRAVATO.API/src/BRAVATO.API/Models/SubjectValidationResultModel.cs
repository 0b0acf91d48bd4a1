/*
 * Result of checking a subject: validity flag, subject checked, text-search results, warnings and
 * errors; the constructor creates the three lists empty.
 */
using System.Collections.Generic;
using System.Web;

namespace BRAVATO.API.Models
{
    public class SubjectValidationResultModel
    {
        public SubjectValidationResultModel()
        {
            Warnings = new List<string>();
            Errors = new List<string>();
            searchResults = new List<SearchResults>();
        }

        public bool isSubjectValid { get; set; }
        public string EmailSubject { get; set; }
        public List<SearchResults> searchResults { get; set; }
        public List<string> Warnings { get; set; }
        public List<string> Errors { get; set; }
    }
}
