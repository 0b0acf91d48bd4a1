/*
 * Extends the recipient data with validation settings: allowed sender domains, all recipient
 * addresses, blocklist and whitelist domains and ids, flags for error or four-eye handling, a key
 * identifier and locale; the added lists start null.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web;

namespace BRAVATO.API.Models
{
    public class RecipientValidationModel : RecipientModel
    {
        public List<string> ValidFromDomains { get; set; }
        public List<string> allRecipientsEmails { get; set; }
        public List<string> BlocklistDomains { get; set; }
        public bool IsBlocklistCondition { get; set; }
        public List<string> whitelistDomains { get; set; }
        public bool IsBlockListError { get; set; }
        public bool IsFourEyeCheckError { get; set; }
        public List<string> WhiteListedIds { get; set; }
        public bool IsvalidateAsError { get; set; }
        public string keyIdentifier { get; set; }
        public bool IsblacklistFourEyeCheckError { get; set; }
        public string languageCulture { get; set; }
    }
}
