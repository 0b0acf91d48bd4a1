/*
 * Input for subject validation: subject text, text-search and overall advanced-search flags,
 * company name, locale and recipients.
 */
using System.Collections.Generic;
using System.Web;

namespace BRAVATO.API.Models
{
    public class SubjectValidationModel
    {
        public string Subject { get; set; }
        public bool IsTextSearchEnabled { get ; set ; }
        public string CompanyName { get; set; }
        public string LanguageCulture { get; set; }
        public List<string> Recipients { get; set; }
        public bool IsAdvanceSearchOverallError { get; set; }
    }
}
