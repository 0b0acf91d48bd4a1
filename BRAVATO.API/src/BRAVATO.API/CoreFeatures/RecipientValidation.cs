/*
 * Checks an outbound email's sender and recipients against configured domain and address lists,
 * sends each check to the injected email validation manager, and reshapes the manager's results
 * into API models. RecipientPreValidationResultAsync runs the sender-domain check and the
 * all-whitelisted test. RecipientValidationResultAsync runs the multiple-domain check and the
 * per-section To, CC and BCC checks, then combines them into one validity flag. The private
 * helpers do their work synchronously and return already-completed tasks, so each Task.WhenAll
 * here finishes at once. Exceptions are caught rather than thrown, and most are logged and turned
 * into a null result or a false flag.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Models;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using BRAVATO.API.Models;
using BRAVATO.ConfigurationManager;
using BRAVATO.ConfigurationManager.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BRAVATO.API.CoreFeatures
{
    public class RecipientValidation : IRecipientValidation
    {
        /// <summary>
        /// Injected manager that performs every actual check. The methods below only prepare its
        /// inputs and convert its outputs.
        /// </summary>
        private IEmailValidationManager _emailValidationManager;
        private object recipients;
        public RecipientValidation(IEmailValidationManager emailValidationManager)
        {
            _emailValidationManager = emailValidationManager;
        }
        #region Emmail Validation Methods
        /// <summary>
        /// Runs only when CheckFromValidation is set. It passes the sender address and the allowed
        /// From domains to the manager, then copies the manager's display text and warnings into
        /// the result.
        /// </summary>
        private Task<FromSectionValidationResultModel> CheckFromEmailAsync(ConfigurationObject appConfiguration, EmailItemsModel emailItems)
        {
            try
            {
                if (appConfiguration.CheckFromValidation)
                {
                    RecipientValidationModel Validation = new RecipientValidationModel();
                    Validation.EmailType = emailItems.Recipient.EmailType;
                    Validation.From = emailItems.Recipient.From;
                    Validation.ValidFromDomains = appConfiguration.FromDomains;

                    // The manager returns its model synchronously, and the label constant tags the
                    // result as the From section.
                    FromSectionModel emailResult = _emailValidationManager.CheckEmailAsync(Ralvibex.OutboundEmailValidation.BL.Entities.Constants.translatedFrom, Validation.From, Validation.ValidFromDomains);
                    FromSectionValidationResultModel ValidationResult = new FromSectionValidationResultModel();
                    ValidationResult.FromEmail = emailResult.Displaytext;
                    ValidationResult.Warnings = emailResult.Warnings;
                    return Task.FromResult(ValidationResult);
                }
                else
                {
                    // Returns a null task rather than a task holding null, so
                    // RecipientPreValidationResultAsync tests for null before adding it to its
                    // wait list.
                    return null;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteToErrLog(ex, "CheckFromEmailAsync");
                return null;
            }
        }
        /// <summary>
        /// Checks one recipient section against the blacklisted domains, whitelisted domains and
        /// whitelisted addresses. On an exception it logs and returns null. CheckEmailRecipients
        /// then throws when it iterates that null, and its catch sets the overall flag to false.
        /// </summary>
        private List<RecipientSectionModel> CheckRecipientsEmailAsync(ConfigurationObject appConfiguration, EmailItemsModel emailItems, List<string> recipientList, string DisplayText)
        {
            try
            {
                return _emailValidationManager.CheckEmailAsync(DisplayText, recipientList, appConfiguration.BlacklistsDomains,
                        appConfiguration.BlacklistDomainCheck, appConfiguration.WhiteListDomains, appConfiguration.BlacklistBlockError, false, appConfiguration.WhiteListEmailIds);
            }
            catch (Exception ex)
            {
                Logger.WriteToErrLog(ex, "CheckRecipientsEmailAsync");
                return null;
            }
        }
        private Task<bool> IsAllRecipientWhiteListed(List<string> recipients, ConfigurationObject appConfiguration)
        {
            bool isWhitelisted = false;
            int count = 0;
            try
            {
                foreach (string mail in recipients)
                {
                    // Only the domain is normalised, so the whole address is compared
                    // case-sensitively with the whitelisted IDs. An address without '@' makes
                    // index [1] throw, and the method then returns false.
                    if (appConfiguration.WhiteListDomains.Contains(mail.Split('@')[1].ToLower().Trim()) || appConfiguration.WhiteListEmailIds.Any(x => x.ToString() == mail)) { count++; }
                    else { return Task.FromResult(false); }
                }
                // The loop returns early on any miss, so reaching here means every address was
                // counted.
                if (count == recipients.Count)
                {
                    return Task.FromResult(true);
                }
            }
            catch (Exception) { }
            return Task.FromResult(isWhitelisted);
        }
        /// <summary>
        /// Combines the section check and the multiple-domain check into isRecipientValid. The
        /// section result is copied only when the caller passes isRecipientValid as true. After
        /// that, a multiple-domain warning or error can only turn the flag false. Per-section
        /// details and the multiple-domain result are attached to the model. The method returns
        /// null on any exception.
        /// </summary>
        public async Task<BRAVATO.API.Models.RecipientValidationResultModel> RecipientValidationResultAsync(ConfigurationObject appConfiguration, EmailItemsModel emailItems, bool isRecipientValid)
        {
            try
            {
                List<Task> taskList = new List<Task>();
                // Concat throws if To, CC or BCC is null, which sends the method to its catch and
                // makes it return null.
                List<string> recipients = emailItems.Recipient.To.Concat(emailItems.Recipient.CC).Concat(emailItems.Recipient.BCC).ToList();
                RecipientValidationResultModel ValidationResult = new RecipientValidationResultModel();
                if (!ValidationResult.IsAllRecipientWhiteListed)
                {
                    Task<MultiDomainValidationResultModel> t1_ValidateMultiDomain = null;
                    // When this setting is off, t1 stays null and every later use of its result is
                    // skipped through the null checks.
                    if (appConfiguration.MultipleDomainBlockWarning)
                    {
                        // Passes a new empty section model as the last validation item and false
                        // for the four-eye error flag.
                        t1_ValidateMultiDomain = ValidateMultipleDomainRecepients(emailItems.Body.Body, new RecipientSectionModel(), emailItems.Recipient.To, emailItems.Recipient.CC, emailItems.Recipient.BCC,
                                appConfiguration.MultipleRecepientsValidateAsError, false, appConfiguration.AllowedDomainsInRecipients, appConfiguration.CheckBCCDomainCount);
                    }

                    // CheckEmailRecipients catches its own errors and always returns a completed
                    // task, so reading .Result below does not block.
                    Task<Tuple<bool, Dictionary<string, List<RecipientSectionValidationResultModel>>>> t3_EmailRecipientValidation = CheckEmailRecipients(emailItems, appConfiguration);

                    if (t1_ValidateMultiDomain != null) { taskList.Add(t1_ValidateMultiDomain); }
                    if (t3_EmailRecipientValidation != null) { taskList.Add(t3_EmailRecipientValidation); }

                    await Task.WhenAll(taskList);

                    // When the caller passes false, the section outcome is not copied, and the
                    // flag keeps the model's initial value.
                    if (isRecipientValid)
                    {
                        if (t3_EmailRecipientValidation?.Result != null)
                        {
                            ValidationResult.isRecipientValid = t3_EmailRecipientValidation.Result.Item1;
                        }
                    }

                    // The multiple-domain result can lower validity but never raise it. For
                    // example, a valid flag with one multiple-domain warning becomes false.
                    if (ValidationResult.isRecipientValid)
                    {
                        if (t1_ValidateMultiDomain?.Result != null) { ValidationResult.isRecipientValid = t1_ValidateMultiDomain.Result.Warnings.Count > 0 || t1_ValidateMultiDomain.Result.Errors.Count > 0 ? false : true; }
                    }

                    // The dictionary holds only the sections that were enabled and non-empty,
                    // under the keys "ToValidation", "CCValidation" and "BCCValidation".
                    ValidationResult.RecipientEmailValidationResult = t3_EmailRecipientValidation.Result.Item2;
                    ValidationResult.ValidateMultipleDomainRecipients = t1_ValidateMultiDomain?.Result;
                }
                return await Task.FromResult(ValidationResult);
            }
            catch (Exception ex)
            {

                Logger.WriteToErrLog(ex, "RecipientValidationResultAsync");
                return null;
            }
        }
        /// <summary>
        /// Pre-check run before recipient validation. It starts as valid, marks the result invalid
        /// if the From check reports any warning, and records whether every recipient is
        /// whitelisted. It returns null on any exception.
        /// </summary>
        public async Task<BRAVATO.API.Models.RecipientValidationResultModel> RecipientPreValidationResultAsync(ConfigurationObject appConfiguration, EmailItemsModel emailItems)
        {
            try
            {
                List<Task> taskList = new List<Task>();
                List<string> recipients = emailItems.Recipient.To.Concat(emailItems.Recipient.CC).Concat(emailItems.Recipient.BCC).ToList();
                RecipientValidationResultModel ValidationResult = new RecipientValidationResultModel();
                // Starts as true so that a disabled or failed From check leaves the email valid.
                ValidationResult.isRecipientValid = true;
                        Task<FromSectionValidationResultModel> t2_FromEmailValidation = null;
                        // Null when From validation is disabled or the check failed.
                        t2_FromEmailValidation = CheckFromEmailAsync(appConfiguration, emailItems);

                        // This helper never returns null, so the .Result read below is always
                        // available.
                        Task<bool> t4_IsAllRecipientWhiteListed = IsAllRecipientWhiteListed(recipients, appConfiguration);

                        if (t2_FromEmailValidation != null) { taskList.Add(t2_FromEmailValidation); }
                        if (t4_IsAllRecipientWhiteListed != null) { taskList.Add(t4_IsAllRecipientWhiteListed); }

                        await Task.WhenAll(taskList);
                        if (t2_FromEmailValidation == null) { ValidationResult.isRecipientValid = true; }
                        // Zero From warnings keeps the flag true, and one or more sets it to
                        // false.
                        if (t2_FromEmailValidation?.Result != null) { ValidationResult.isRecipientValid = t2_FromEmailValidation.Result.Warnings.Count > 0 ? false : true; }


                        ValidationResult.IsAllRecipientWhiteListed = t4_IsAllRecipientWhiteListed.Result;
                        ValidationResult.FromEmailValidationResult = t2_FromEmailValidation?.Result;
                    return await Task.FromResult(ValidationResult);
            }
            catch (Exception ex)
            {

                Logger.WriteToErrLog(ex, "RecipientPreValidationResultAsync");
                return null;
            }
        }

        /// <summary>
        /// Forwards the recipient lists and limits to the manager and copies its response into the
        /// API model through Common.CopyProperties. It returns a null task on an exception, and
        /// RecipientValidationResultAsync checks for that before waiting.
        /// </summary>
        private Task<MultiDomainValidationResultModel> ValidateMultipleDomainRecepients(object mailItem,
                    RecipientSectionModel lastValidationItem, List<string> recepientListTo, List<string> recepientListCC, List<string> recepientListBCC,
                    bool multipleRecepientsValidateAsError, bool fourEyeCheckError, int AllowedDomainsInRecipients, bool CheckBCCDomainCount, bool IsWebBrowser = false)
        {
            try
            {
                var response = _emailValidationManager.ValidateMultipleDomainRecepients(mailItem, lastValidationItem, recepientListTo, recepientListCC,
                                recepientListBCC, multipleRecepientsValidateAsError, fourEyeCheckError, AllowedDomainsInRecipients, CheckBCCDomainCount);
                MultiDomainValidationResultModel outputResult = new MultiDomainValidationResultModel();
                Common.CopyProperties(response, outputResult);
                return Task.FromResult(outputResult);
            }
            catch (Exception ex)
            {
                Logger.WriteToErrLog(ex, "ValidateMultipleDomainRecepients");
                return null;
            }
        }
        /// <summary>
        /// Validates To, CC and BCC in that order. Each section runs only when its config flag is
        /// set and its list is non-empty. Each manager result is converted to an API model, and the
        /// section is marked invalid if any item has warnings or errors. After an exception the
        /// method returns false together with whatever sections it added before the failure.
        /// </summary>
        private Task<Tuple<bool, Dictionary<string, List<RecipientSectionValidationResultModel>>>> CheckEmailRecipients(EmailItemsModel emailItem, ConfigurationObject appConfiguration)
        {
            bool isvalid = true;
            Dictionary<string, List<RecipientSectionValidationResultModel>> ValidationDictionary = new Dictionary<string, List<RecipientSectionValidationResultModel>>();
            try
            {
                if (appConfiguration.CheckToValidation)
                {
                    if (emailItem.Recipient.To?.Count > 0)
                    {
                        List<RecipientSectionModel> toEmailResult = CheckRecipientsEmailAsync(appConfiguration, emailItem, emailItem.Recipient.To, Ralvibex.OutboundEmailValidation.BL.Entities.Constants.translatedTo);
                        List<RecipientSectionValidationResultModel> ToValidationResult = new List<RecipientSectionValidationResultModel>();
                        foreach (RecipientSectionModel toitem in toEmailResult)
                        {
                            RecipientSectionValidationResultModel ToValidationResultItem = new RecipientSectionValidationResultModel();
                            Common.CopyProperties(toitem, ToValidationResultItem);
                            ToValidationResult.Add(ToValidationResultItem);
                        }
                        // The first section sets the flag directly.
                        isvalid = ToValidationResult.FindAll(x => x.Warnings.Count > 0 || x.Errors.Count > 0).Count > 0 ? false : true;
                        ValidationDictionary.Add("ToValidation", ToValidationResult);
                    }
                }
                if (appConfiguration.CheckCCValidation)
                {
                    if (emailItem.Recipient.CC?.Count > 0)
                    {
                        List<RecipientSectionModel> ccEmailResult = CheckRecipientsEmailAsync(appConfiguration, emailItem, emailItem.Recipient.CC, Ralvibex.OutboundEmailValidation.BL.Entities.Constants.translatedCc);
                        List<RecipientSectionValidationResultModel> CCValidationResult = new List<RecipientSectionValidationResultModel>();
                        foreach (RecipientSectionModel ccitem in ccEmailResult)
                        {
                            RecipientSectionValidationResultModel CCValidationResultItem = new RecipientSectionValidationResultModel();
                            Common.CopyProperties(ccitem, CCValidationResultItem);
                            CCValidationResult.Add(CCValidationResultItem);
                        }
                        // The guard stops a clean CC section from overwriting a failure found in
                        // To. For example, a To warning followed by a clean CC still gives false,
                        // and the CC details are still recorded.
                        if (isvalid) { isvalid = CCValidationResult.FindAll(x => x.Warnings.Count > 0 || x.Errors.Count > 0).Count > 0 ? false : true; }
                        ValidationDictionary.Add("CCValidation", CCValidationResult);
                    }
                }
                if (appConfiguration.CheckBCCValidation)
                {
                    if (emailItem.Recipient.BCC?.Count > 0)
                    {
                        List<RecipientSectionModel> bccEmailResult = CheckRecipientsEmailAsync(appConfiguration, emailItem, emailItem.Recipient.BCC, Ralvibex.OutboundEmailValidation.BL.Entities.Constants.translatedBcc);
                        List<RecipientSectionValidationResultModel> BCCValidationResult = new List<RecipientSectionValidationResultModel>();
                        foreach (RecipientSectionModel bccitem in bccEmailResult)
                        {
                            RecipientSectionValidationResultModel BCCValidationResultItem = new RecipientSectionValidationResultModel();
                            Common.CopyProperties(bccitem, BCCValidationResultItem);
                            BCCValidationResult.Add(BCCValidationResultItem);
                        }
                        if (isvalid) { isvalid = BCCValidationResult.FindAll(x => x.Warnings.Count > 0 || x.Errors.Count > 0).Count > 0 ? false : true; }
                        ValidationDictionary.Add("BCCValidation", BCCValidationResult);
                    }
                }
            }
            catch (Exception ex)
            {
                isvalid = false;
                Logger.WriteToErrLog(ex, "CheckEmailRecipients");
            }
            // Always returns a completed task and never null.
            return Task.FromResult(Tuple.Create(isvalid, ValidationDictionary));
        }
        #endregion
    }
}
