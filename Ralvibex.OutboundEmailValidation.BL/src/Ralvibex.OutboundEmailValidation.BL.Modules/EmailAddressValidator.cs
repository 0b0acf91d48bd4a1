/*
 * Checks outgoing email addresses against domain lists and builds section models that carry the
 * findings for display and logging. Each recipient address goes through the whitelist check and
 * then the blacklist check, and both write onto the same RecipientSectionModel. The From address
 * goes through its own domain check. A separate pass counts distinct recipient domains and
 * compares that count with a limit and with the domains found in an earlier message's header text.
 * Each finding is recorded three ways: a translated message in a list, a visibility flag with
 * counters, and a code/message pair on LogEntity.
 */
using BravaTo.EventLogger;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public class EmailAddressValidator : IEmailAddressValidator
    {
        /// <summary>
        /// Used by the catch blocks below to log exceptions before they fall back to a default
        /// outcome; ValidateRecepientSectionErrors swallows its exception without logging it.
        /// </summary>
        private ErrorLogger errorLogger = new ErrorLogger();
        /// <summary>
        /// Builds one RecipientSectionModel per address, in input order, and an empty input list
        /// gives an empty result. The whitelist check runs before the blacklist check, so when an
        /// address matches both, the BlackList category set later wins.
        /// </summary>
        public List<RecipientSectionModel> ValidateEmailAddressAsync(string emailType, List<string> dataToValidate, List<string> blacklistDomains, bool blacklistCondition, List<string> whitelistDomains, bool blackListError, bool fourEyeCheckError, List<string> WhiteListedIds)
        {
            List<RecipientSectionModel> items = new List<RecipientSectionModel>();

            foreach (string mail in dataToValidate)
            {
                RecipientSectionModel item = new RecipientSectionModel();
                // The type label is followed directly by the address, with no separator added.
                item.Displaytext = emailType + mail;
                item.LogEntity.ItemCategory = "Recipient Validation-" + emailType;
                item.recipientEmail = mail;

                ValidateDomain(whitelistDomains, mail, item, WhiteListedIds);
                ValidateDomainBlackListed(blacklistDomains, blacklistCondition, mail, item, blackListError, fourEyeCheckError);

                // This is recomputed after both checks and replaces any checkbox state the
                // blacklist check set, so only a hard error disables the checkbox; a warning or an
                // override error does not.
                item.isCheckboxEnabled = item.Errors.Count == 0;
                item.isCheckboxChecked = false;

                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Validates the single From address. The ValidateDomain overload reports an unmatched
        /// domain or an unparsable address with the generic invalid-domain warning, and this method
        /// then swaps that warning for the From-specific one.
        /// </summary>
        public FromSectionModel ValidateEmailAddressAsync(string emailType, string dataToValidate, List<string> validFromDomains)
        {
            FromSectionModel item = new FromSectionModel();
            item.LogEntity.ItemCategory = "From Validation ";
            item.Displaytext = emailType + dataToValidate;

            ValidateDomain(validFromDomains, dataToValidate, item);

            if (item.Warnings.Contains(Constants.translatedDomainIsInvalid))
            {
                // Replacing the list instead of adding to it removes the generic warning, so
                // exactly one warning shows and each counter rises by one.
                item.Warnings = new List<string>();
                item.LogEntity.WarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.FromDomainIsInvalidWarningCode, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.FromDomainIsInvalidWarningCode)));
                item.Warnings.Add(Constants.translatedFromDomainIsInvalid);
                item.IsWarningVisible = true;
                item.WarningCount = item.WarningCount + 1;
                item.TotalErrorCount = item.TotalErrorCount + 1;
            }

            // Unlike recipients, the From checkbox stays enabled whatever was found.
            item.isCheckboxEnabled = true;
            item.isCheckboxChecked = false;
            return item;
        }

        /// <summary>
        /// Adds at most one domain-count finding to validationItem, which is changed in place and
        /// returned. The previous message's header text is parsed from mailItem. When it shows one
        /// domain or none, the current count is checked against AllowedDomainsInRecipients; when it
        /// shows several, a different warning can fire instead.
        /// </summary>
        public RecipientSectionModel ValidateMultipleDomainRecepients(object mailItem, RecipientSectionModel validationItem, List<string> recepientListTo, List<string> recepientListCC, List<string> recepientListBCC, bool MultipleRecepientsValidateAsError, bool fourEyeCheckError, int AllowedDomainsInRecipients, bool CheckBCCDomainCount)
        {
            try
            {
                // This is null when the header text cannot be parsed, so CountPrevious stays 0 and
                // the normal limit check runs.
                List<string> recepientsList = GetMultipleDomains(mailItem);
                int multipleDomainCount = 0;
                int CountPrevious = 0;

                if (recepientsList != null)
                {
                    CountPrevious = recepientsList.Where(recepient => recepient.Contains("@")).Select(recepient => recepient.Split('@')[1].ToLower()).Distinct().Count();
                }

                multipleDomainCount = recepientListTo.Concat(recepientListCC).Where(recepient => recepient.Contains("@")).Select(recepient => recepient.Split('@')[1].ToLower()).Distinct().Count();

                if (CountPrevious == 1 || CountPrevious == 0)
                {
                    if (CheckBCCDomainCount)
                    {
                        multipleDomainCount = recepientListTo.Concat(recepientListCC).Concat(recepientListBCC).Where(recepient => recepient.Contains("@")).Select(recepient => recepient.Split('@')[1].ToLower()).Distinct().Count();
                        
                        if (multipleDomainCount > AllowedDomainsInRecipients)
                        {
                            // The severity follows a ladder: an error with the four-eye check
                            // becomes an override error, an error without it becomes a blocking
                            // error, and anything else becomes a warning. TotalErrorCount rises in
                            // all three cases.
                            if (MultipleRecepientsValidateAsError)
                            {
                                if (fourEyeCheckError)
                                {
                                    validationItem.OverrideErrors.Add(Constants.translatedMultipleDomainErrorBCC);
                                    validationItem.IsOverridesVisible = true;
                                    validationItem.OverridesCount = validationItem.OverridesCount + 1;
                                    validationItem.TotalErrorCount = validationItem.TotalErrorCount + 1;
                                    validationItem.LogEntity.ErrorWithFourEyeCheckList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.MultipleDomainErrorCodeBCC, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.MultipleDomainErrorCodeBCC)));
                                }
                                else
                                {
                                    validationItem.Errors.Add(Constants.translatedMultipleDomainErrorBCC);
                                    validationItem.IsErrorVisible = true;
                                    validationItem.ErrorCount = validationItem.ErrorCount + 1;
                                    validationItem.TotalErrorCount = validationItem.TotalErrorCount + 1;
                                    validationItem.LogEntity.ErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.MultipleDomainErrorCodeBCC, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.MultipleDomainErrorCodeBCC)));
                                }
                            }
                            else
                            {
                                validationItem.Warnings.Add(Constants.translatedMultipleDomainWarningBCC);
                                validationItem.IsWarningVisible = true;
                                validationItem.WarningCount = validationItem.WarningCount + 1;
                                validationItem.TotalErrorCount = validationItem.TotalErrorCount + 1;
                                validationItem.LogEntity.WarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.MultipleDomainWarningCodeBCC, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.MultipleDomainWarningCodeBCC)));

                            }
                        }
                    }
                    else
                    {
                        // This is the same To and Cc count computed above, so Bcc addresses never
                        // affect the result on this path.
                        multipleDomainCount = recepientListTo.Concat(recepientListCC).Where(recepient => recepient.Contains("@")).Select(recepient => recepient.Split('@')[1].ToLower()).Distinct().Count();
                       
                        if (multipleDomainCount > AllowedDomainsInRecipients)
                        {
                            if (MultipleRecepientsValidateAsError)
                            {
                                if (fourEyeCheckError)
                                {
                                    validationItem.OverrideErrors.Add(Constants.translatedMultipleDomainError);
                                    validationItem.IsOverridesVisible = true;
                                    validationItem.OverridesCount = validationItem.OverridesCount + 1;
                                    validationItem.TotalErrorCount = validationItem.TotalErrorCount + 1;
                                    validationItem.LogEntity.ErrorWithFourEyeCheckList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.MultipleDomainErrorCode, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.MultipleDomainErrorCode)));
                                }
                                else
                                {
                                    validationItem.Errors.Add(Constants.translatedMultipleDomainError);
                                    validationItem.IsErrorVisible = true;
                                    validationItem.ErrorCount = validationItem.ErrorCount + 1;
                                    validationItem.TotalErrorCount = validationItem.TotalErrorCount + 1;
                                    validationItem.LogEntity.ErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.MultipleDomainErrorCode, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.MultipleDomainErrorCode)));
                                }
                            }
                            else
                            {
                                validationItem.Warnings.Add(Constants.translatedMultipleDomainWarning);
                                validationItem.IsWarningVisible = true;
                                validationItem.WarningCount = validationItem.WarningCount + 1;
                                validationItem.TotalErrorCount = validationItem.TotalErrorCount + 1;
                                validationItem.LogEntity.WarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.MultipleDomainWarningCode, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.MultipleDomainWarningCode)));

                            }
                        }
                    }
                }

                else if (CountPrevious > 1 && multipleDomainCount != 1)
                {
                    validationItem.LogEntity.WarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.MultipleDomainPreviousEmailWarningCode, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.MultipleDomainPreviousEmailWarningCode)));
                    validationItem.Warnings.Add(Constants.translatedMultipleDomainPreviousEmailWarning);
                    validationItem.IsWarningVisible = true;
                    validationItem.WarningCount = validationItem.WarningCount + 1;
                    validationItem.TotalErrorCount = validationItem.TotalErrorCount + 1;
                }
                return validationItem;
            }
            catch (Exception ex)
            {
                // A null To or Cc list, among other failures, lands here, and findings added
                // before the exception stay on the returned item.
                errorLogger.LogException(ex);
                return validationItem;
            }
        }

        /// <summary>
        /// Extracts addresses from header-style text: the segment that starts at 'To:' (or at
        /// 'Cc:', then 'Bcc:', if the earlier markers are absent) and ends before 'Subject:'. Only
        /// To and Cc addresses are returned. It returns null on any exception, including when Item
        /// is not a string, and when 'Subject:' is missing or comes first, which gives Substring a
        /// negative length.
        /// </summary>
        private List<string> GetMultipleDomains(object Item)
        {
            try
            {
                string recipientList = string.Empty;
                string RecepientsTo = string.Empty;
                string RecepientsCc = string.Empty;

                List<string> recepientsList = new List<string>();
                string recipients = Item as string;

                recipientList = recipients.IndexOf("To:") > 0 ? recipients.Substring(recipients.IndexOf("To:"), recipients.IndexOf("Subject:") - recipients.IndexOf("To:")).Trim() :
                recipients.IndexOf("Cc:") > 0 ? recipients.Substring(recipients.IndexOf("Cc:"), recipients.IndexOf("Subject:") - recipients.IndexOf("Cc:")).Trim() :
                recipients.IndexOf("Bcc:") > 0 ? recipients.Substring(recipients.IndexOf("Bcc:"), recipients.IndexOf("Subject:") - recipients.IndexOf("Bcc:")).Trim() : string.Empty;

                if (recipientList.IndexOf("To:") >= 0)
                {
                    if (recipientList.IndexOf("Cc:") > 0)
                    {
                        RecepientsTo = recipientList.Substring(recipientList.IndexOf("To:"), recipientList.IndexOf("Cc:") - recipientList.IndexOf("To:")).Replace("To:", " ").Trim();
                    }
                    else if (recipientList.IndexOf("Bcc:") > 0)
                    {
                        RecepientsTo = recipientList.Substring(recipientList.IndexOf("To:"), recipientList.IndexOf("Bcc:") - recipientList.IndexOf("To:")).Replace("To:", " ").Trim();
                    }
                    else
                    {
                        RecepientsTo = recipientList.Replace("To:", " ");
                    }
                }

                if (recipientList.IndexOf("Cc:") >= 0)
                {
                    if (recipientList.IndexOf("Bcc:") > 0)
                    {
                        RecepientsCc = recipientList.Substring(recipientList.IndexOf("Cc:"), recipientList.IndexOf("Bcc:") - recipientList.IndexOf("Cc:")).Replace("Cc:", " ").Trim();
                    }
                    else
                    {
                        RecepientsCc = recipientList.Substring(recipientList.IndexOf("Cc:"), recipientList.Length - recipientList.IndexOf("Cc:")).Replace("Cc:", " ").Trim();
                    }
                }



                // Entries are split on ';' and cut at the first ':', keeping the text before it.
                // An empty section still yields one empty entry, which the domain count later
                // ignores because it has no '@'.
                foreach (var item in RecepientsTo.Split(';'))
                {
                    string recepient = item.Split(':')[0].Trim();                   
                    recepientsList.Add(recepient);
                }

                foreach (var item in RecepientsCc.Split(';'))
                {
                    string recepient = item.Split(':')[0].Trim();                    
                    recepientsList.Add(recepient);
                }
                return recepientsList;
            }
            catch (Exception ex)
            {
                errorLogger.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Merges the multiple-domain finding into the last item of validationItems, changing it in
        /// place. If that item already has a message, its message, a newline and the new message
        /// are appended to OriginalText, and Message becomes the combined multiple-errors text;
        /// otherwise the new message is used directly. TextColor is always taken from the new
        /// finding. An empty list makes LastOrDefault return null, and the method then returns null
        /// without logging.
        /// </summary>
        public List<ValidationItem> ValidateRecepientSectionErrors(List<ValidationItem> validationItems, ValidationItem multipleRecepientsDomainsValidationItems, bool multipleRecepientsValidateAsError)
        {

            try
            {
                if (!string.IsNullOrEmpty(validationItems.LastOrDefault().Message))
                {
                    validationItems.LastOrDefault().OriginalText += validationItems.LastOrDefault().Message;
                    validationItems.LastOrDefault().OriginalText += Environment.NewLine;
                    validationItems.LastOrDefault().OriginalText += multipleRecepientsDomainsValidationItems.Message;
                    validationItems.LastOrDefault().Message = Constants.translatedMultipleErrors;
                }
                else
                {
                    validationItems.LastOrDefault().Message = multipleRecepientsDomainsValidationItems.Message;
                }
                validationItems.LastOrDefault().TextColor = multipleRecepientsDomainsValidationItems.TextColor;
                return validationItems;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Marks the recipient as WhiteList when its domain is in validDomains or the whole address
        /// is in WhiteListedEmailIds. A match adds no finding. The domain is the raw text after the
        /// first '@', lower-cased and trimmed, while the address lookup lower-cases without
        /// trimming, so list entries match only in lower case.
        /// </summary>
        private void ValidateDomain(List<string> validDomains, string mail, RecipientSectionModel item, List<string> WhiteListedEmailIds)
        {
            try
            {
                if (validDomains.Contains(mail.Split('@')[1].ToLower().Trim()))
                {
                    item.EmailCategory = (int)EmailCategory.WhiteList;
                }                
                if (WhiteListedEmailIds.Contains(mail.ToLower()))
                {
                    item.EmailCategory = (int)EmailCategory.WhiteList;
                }
            }
            catch (Exception ex)
            {
                // An address without '@' makes Split('@')[1] throw, and a non-blank value without
                // '@' then gets the distribution-list warning. Other failures, such as a null
                // list, are only logged.
                errorLogger.LogException(ex);
                if (!mail.ToString().Contains("@") && !string.IsNullOrWhiteSpace(mail))
                {
                    item.Warnings.Add(Constants.translatedWarningMessage);
                    item.TotalErrorCount = item.TotalErrorCount + 1;
                    item.IsWarningVisible = true;
                    item.WarningCount = item.WarningCount + 1;
                    item.LogEntity.WarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.WarningMessageDistributionListWarningCode, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.WarningMessageDistributionListWarningCode)));
                }
            }
        }

        private void ValidateDomain(List<string> validDomains, string mail, FromSectionModel item)
        {
            try
            {
                MailAddress address = new MailAddress(mail);

                if (!validDomains.Contains(address.Host.ToLower().Trim()))
                {
                    item.Warnings.Add(Constants.translatedDomainIsInvalid);
                }
                else
                {
                    item.SuccessMessages.Add("");
                    item.IsSuccessVisible = true;
                    item.EmailCategory = (int)EmailCategory.WhiteList;
                }
            }
            catch (Exception ex)
            {
                errorLogger.LogException(ex);
                item.Warnings.Add(Constants.translatedDomainIsInvalid);
            }
        }

        /// <summary>
        /// blacklistCheck flips how invalidDomains is read. When true, the list is the allowed set
        /// and any host outside it is flagged; when false, only hosts in the list are flagged.
        /// Example with the list ['corp.com'] and host 'other.com': the address is flagged when
        /// true and passes when false. A flagged address gets the BlackList category and one
        /// finding from the error, override or warning ladder; an unflagged one gets an empty
        /// success message.
        /// </summary>
        private void ValidateDomainBlackListed(List<string> invalidDomains, bool blacklistCheck, string mail, RecipientSectionModel item, bool blackListError, bool fourEyeCheckError)
        {
            try
            {
                MailAddress address = new MailAddress(mail);
                if (blacklistCheck)
                {
                    if (!invalidDomains.Contains(address.Host.ToLower().Trim()))
                    {
                        item.EmailCategory = (int)EmailCategory.BlackList;
                        if (blackListError)
                        {
                            if (fourEyeCheckError)
                            {
                                item.isCheckboxEnabled = true;
                                item.OverrideErrors.Add(Constants.translatedErrorWith4EyeCheckProhibitedDomain);
                                item.IsOverridesVisible = true;
                                item.OverridesCount = item.OverridesCount + 1;
                                item.TotalErrorCount = item.TotalErrorCount + 1;
                                item.LogEntity.ErrorWithFourEyeCheckList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.FourEyeCheckBlackList, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.FourEyeCheckBlackList)));
                            }
                            else
                            {
                                item.Errors.Add(Constants.translatedProhibitedDomain);
                                item.isCheckboxEnabled = false;
                                item.IsErrorVisible = true;
                                item.ErrorCount = item.ErrorCount + 1;
                                item.TotalErrorCount = item.TotalErrorCount + 1;
                                item.LogEntity.ErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.ProhibitedDomainErrorCode, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.ProhibitedDomainErrorCode)));

                            }
                        }
                        else
                        {
                            item.LogEntity.WarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.DomainIsInvalidWarningCode, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.DomainIsInvalidWarningCode)));
                            item.Warnings.Add(Constants.translatedDomainIsInvalid);
                            item.IsWarningVisible = true;
                            item.WarningCount = item.WarningCount + 1;
                            item.TotalErrorCount = item.TotalErrorCount + 1;
                            item.isCheckboxEnabled = true;
                        }
                    }
                    else
                    {
                        item.SuccessMessages.Add("");
                        item.isCheckboxEnabled = true;
                        item.IsSuccessVisible = true;
                    }
                }
                else
                {
                    if (invalidDomains.Contains(address.Host.ToLower().Trim()))
                    {
                        item.EmailCategory = (int)EmailCategory.BlackList;
                        if (blackListError)
                        {
                            if (fourEyeCheckError)
                            {
                                item.isCheckboxEnabled = true;
                                item.OverrideErrors.Add(Constants.translatedErrorWith4EyeCheckProhibitedDomain);
                                item.IsOverridesVisible = true;
                                item.OverridesCount = item.OverridesCount + 1;
                                item.TotalErrorCount = item.TotalErrorCount + 1;
                                item.LogEntity.ErrorWithFourEyeCheckList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.FourEyeCheckBlackList, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.FourEyeCheckBlackList)));
                            }
                            else
                            {
                                item.Errors.Add(Constants.translatedProhibitedDomain);
                                item.isCheckboxEnabled = false;
                                item.IsErrorVisible = true;
                                item.ErrorCount = item.ErrorCount + 1;
                                item.TotalErrorCount = item.TotalErrorCount + 1;
                                item.LogEntity.ErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.ProhibitedDomainErrorCode, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.ProhibitedDomainErrorCode)));
                            }
                        }
                        else
                        {
                            item.Warnings.Add(Constants.translatedDomainIsInvalid);
                            item.isCheckboxEnabled = true;
                            item.IsWarningVisible = true;
                            item.WarningCount = item.WarningCount + 1;
                            item.TotalErrorCount = item.TotalErrorCount + 1;
                            item.LogEntity.WarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.DomainIsInvalidWarningCode, MessageManager.Instance.GetErrorWarningKeyValue(ErrorCodeEnum.DomainIsInvalidWarningCode)));
                        }
                    }
                    else
                    {
                        item.SuccessMessages.Add("");
                        item.IsSuccessVisible = true;
                        item.isCheckboxEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A MailAddress parse failure adds no finding here. For non-blank text without
                // '@', the whitelist check has already added the distribution-list warning.
                errorLogger.LogException(ex);
                item.isCheckboxEnabled = true;
            }
        }
    }
}
