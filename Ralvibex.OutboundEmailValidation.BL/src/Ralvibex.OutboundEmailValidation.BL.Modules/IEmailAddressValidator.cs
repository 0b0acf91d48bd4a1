using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using System.Collections.Generic;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Both ValidateEmailAddressAsync overloads return their results directly, not a Task. Callers
    /// therefore get them synchronously despite the name.
    /// </summary>
    public interface IEmailAddressValidator
    {
        /// <summary>
        /// E-MailAdresse/-n des Absenders/der Empfänger wird/werden validiert
        /// </summary>
        /// <param name="emailType">Validierungstyp angabe ob es sich um Empfänger oder Absender handelt</param>
        /// <param name="dataToValidate">E-MailAdresse/-n</param>
        /// <param name="blacklistDomains">Blacklist Domains</param>
        /// <param name="blacklistCondition">Der boolesche Wert, der die E-Mail-Blacklist-Bedingung anzeigt</param>
        /// <param name="whitelistDomains">Whitelist Domains</param>
        /// <param name="blackListError">Der boolesche Wert, der die E-Mail-Blacklist-Error prüfung anzeigt</param>
        /// <param name="fourEyeCheckError">Der boolesche Wert, der die 4-Augen-Checkfehlerprüfung anzeigt</param>
        /// <returns>Validierungsergebnisse</returns>
        List<RecipientSectionModel> ValidateEmailAddressAsync(string emailType, List<string> dataToValidate, List<string> blacklistDomains, bool blacklistCondition, List<string> whitelistDomains, bool blackListError, bool fourEyeCheckError, List<string> WhiteListedIds);

        /// <summary>
        /// E-MailAdresse/-n des Absenders/der Empfänger wird/werden validiert
        /// </summary>
        /// <param name="emailType">Validierungstyp angabe ob es sich um Empfänger oder Absender handelt</param>
        /// <param name="dataToValidate">E-MailAdresse/-n</param>
        /// <returns>Validierungsergebnisse</returns>
        FromSectionModel ValidateEmailAddressAsync(string emailType, string dataToValidate, List<string> validFromDomains);

        /// <summary>
        /// mailItem is dynamic, so member access on it binds at run time. A member the object lacks
        /// fails with a runtime exception, not a compile error.
        /// </summary>
        RecipientSectionModel ValidateMultipleDomainRecepients(dynamic mailItem, RecipientSectionModel validationItem, List<string> recepientListTo, List<string> recepientListCC, List<string> recepientListBCC, bool MultipleRecepientsValidateAsError, bool fourEyeCheckError, int AllowedDomainsInRecipients, bool CheckBCCDomainCount);

        /// <summary>
        /// Takes the existing items plus one multi-domain item and returns a list, so callers
        /// should use the returned list.
        /// </summary>
        List<ValidationItem> ValidateRecepientSectionErrors(List<ValidationItem> validationItems, ValidationItem multipleRecepientsDomainsValidationItems, bool multipleRecepientsValidateAsError);
    }
}
