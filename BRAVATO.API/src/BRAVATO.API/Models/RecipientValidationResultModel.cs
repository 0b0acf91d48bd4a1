/*
 * Recipient check result: overall and all-whitelisted flags, the sender result, per-recipient
 * results grouped under string keys, and a multi-domain result.
 */
using System.Collections.Generic;
using System.Web;

namespace BRAVATO.API.Models
{
    public class RecipientValidationResultModel
    {
        public bool isRecipientValid { get; set; }
        public bool IsAllRecipientWhiteListed { get; set; }
        public FromSectionValidationResultModel FromEmailValidationResult { get; set; }
        public Dictionary<string,List<RecipientSectionValidationResultModel>> RecipientEmailValidationResult { get; set; }
        public MultiDomainValidationResultModel ValidateMultipleDomainRecipients { get; set; }
    }
}
