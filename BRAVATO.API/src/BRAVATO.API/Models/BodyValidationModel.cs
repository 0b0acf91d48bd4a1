/*
 * Input for body validation: email content, body type, plain text, a text-search flag and
 * recipients; nothing is initialised, so all start unset.
 */
using System.Collections.Generic;

namespace BRAVATO.API.Models
{
    public class BodyValidationModel
    {
        public string email { get; set; }
        public string bodyType { get; set; }
        public string plainText { get; set; }
        public bool isTextSearchEnabled { get; set; }
        public List<string> Recipients { get; set; }
        bool isAdvanceSearchOverallError { get; set; }
    }
}
