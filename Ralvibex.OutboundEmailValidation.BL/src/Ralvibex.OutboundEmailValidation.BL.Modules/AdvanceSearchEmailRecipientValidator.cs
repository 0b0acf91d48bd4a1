/*
 * Checks each distinct recipient address that contains '@' in an outgoing mail's To, CC and BCC
 * lists against a client catalog, the client's bypass lists and blacklist settings, and returns
 * one result model for each recipient that has a finding. ValidateAdvanceSearchRecipients first
 * picks a catalog reader from the maintenance options, then derives address and domain sets. From
 * those sets it decides a message-wide multi-domain flag and, when at most one unbypassed domain
 * remains, a reference-value mismatch flag. A per-recipient pass then applies the first rule that
 * fits, in the order multi-domain, reference values, blacklisted domain, catalog membership, and
 * records it as a four-eye override, an error or a warning. ConvertStringToStringList splits the
 * semicolon-separated catalog keys and values that the reference-value step compares, and an
 * exception in the validation steps turns into a generic warning for every recipient.
 */
using BravaTo.EventLogger;
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using BravaTo.Searcher.AdvanceSearchValidators;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Interface;
using Ralvibex.OutboundEmailValidation.BL.Models;
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Keeps the catalog reader and client configuration chosen by its latest call to
    /// ValidateAdvanceSearchRecipients. The method reassigns both at the start of every call before
    /// any lookup uses them, so their values from an earlier call never feed a later one.
    /// </summary>
    public class AdvanceSearchEmailRecipientValidator : IAdvanceSearchEmailRecipientValidator
    {
        #region privatefield

        private ILogger _logger { get; set; }
        /// <summary>
        /// Replaced on every validation call: a CatalogFileReader when CatalogFormat is 0 or no
        /// options are passed, otherwise a CatalogFileReaderClient. All catalog, bypass and
        /// blacklist lookups in the validation method go through whichever reader was set last.
        /// </summary>
        private ICatalogFileReader _catalogFileReader { get; set; }

        /// <summary>
        /// Receives the client configuration loaded by the reader selected at the start of each
        /// validation call, so it reflects the reader of the most recent call.
        /// </summary>
        private XDocument _clientConfigFileData { get; set; }
        #endregion privatefield

        #region Constant

        /// <summary>
        /// The three accepted values of keyIdentifier. They are compared with ==, which is ordinal
        /// and case-sensitive, so a value such as "email" matches none of them and the
        /// catalog-membership branches then record nothing for a recipient once the catalog has
        /// returned hits.
        /// </summary>
        private const string Email = "Email";
        private const string Domain = "Domain";
        private const string Both = "Both";

        #endregion Constant

        /// <summary>
        /// Used by the catch block of the validation method to record the exception before the
        /// fallback warnings are built.
        /// </summary>
        private ErrorLogger errorLogger = new ErrorLogger();

        /// <summary>
        /// This AppSettings value is used to check if Advance Search logging is enabled or not
        /// </summary>
        private bool IsAdvanceSearchLoggingEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings["IsAdvanceSearchLoggingEnabled"].ToString());

        public AdvanceSearchEmailRecipientValidator()
        {
            // Only the logger is fixed at construction; the catalog reader is chosen per call
            // because it depends on the maintenance options passed to the validation method.
            _logger = new Logger.Implementations.Logger();
        }

        /// <summary>
        /// Splits a semicolon-separated string into trimmed items, dropping empty pieces and any
        /// piece that equals an earlier item once both are lowercased and trimmed, so the first
        /// spelling seen wins. For example "Ref; ref ;ID;;" gives ["Ref", "ID"]: " ref " trims and
        /// lowercases to "ref", which equals "Ref" lowercased, and the two trailing empty pieces
        /// are skipped.
        /// </summary>
        public List<string> ConvertStringToStringList(string input)
        {
            List<string> result = new List<string>();
            if (!string.IsNullOrEmpty(input))
            {
                // Leading, trailing or doubled semicolons yield empty pieces here; the
                // IsNullOrEmpty check below drops them. A piece made only of spaces is not empty
                // at this point, so it survives and is stored as an empty string after trimming.
                string[] splittedStringArray = input.Split(';');
                for (int count = 0; count < splittedStringArray.Length; count++)
                {
                    var item = splittedStringArray[count];
                    if (!string.IsNullOrEmpty(item))
                    {
                        // Each new piece is compared with every item already kept, both sides
                        // lowercased and trimmed, so the list never holds two items that differ
                        // only in case or outer whitespace.
                        if (result.Where(x => x.ToLower().TrimStart().TrimEnd() == item.ToLower().TrimStart().TrimEnd()).Count() == 0)
                        {
                            // Only the outer whitespace is removed from the stored item; its
                            // original letter case is kept, which matters because later
                            // comparisons of these items ignore case but the stored text is what
                            // callers see.
                            result.Add(item.TrimStart().TrimEnd());
                        }
                    }
                }
                List<string> items = result.Distinct().ToList();
                return items.Distinct().ToList();
            }
            // Null or empty input returns null, not an empty list, so a caller gets no items to
            // iterate in that case.
            return null;
        }

        /// <summary>
        /// Produces the findings for one outgoing mail. advancedMatchCatalogData supplies the first
        /// recipient's catalog look-up values, header, domain and key identifier for the
        /// reference-value comparison, and minTargetMatchRequired is how many key/value pairs each
        /// other recipient must match. validateAsError and fourEyeCheckError set the severity of
        /// the multi-domain, reference-value and not-found findings, while blacklistError and
        /// blacklistFourEyeCheckError set the severity of the blacklist finding.
        /// </summary>
        public List<RecipientSectionModel> ValidateAdvanceSearchRecipients(object mailItem,
            List<string> emails,
            List<string> recipientListTo,
            List<string> recipientListCC,
            List<string> recipientListBCC,
            bool validateAsError,
            bool fourEyeCheckError,
            List<string> blacklistDomains,
            bool blacklistCondition,
            string keyIdentifier,
            bool blacklistError,
            bool blacklistFourEyeCheckError,
            string languageCulture,
            EVTResourceManager resourceManager,
            XDocument catalogFileData,
            List<string> WhitelistsDomains,
            string selectedclient,
            CatalogMaintenanceOptions CatalogMaintenanceOptions,
            AdvancedMatchCatalogData advancedMatchCatalogData,
            int minTargetMatchRequired)
        {
            // Every step runs inside one try block, so a failure in any reader call or comparison
            // abandons all findings built so far and control goes to the catch block, which
            // reports a generic warning instead.
            try
            {
                // CatalogFormat 0, or no options at all, selects CatalogFileReader; any other
                // format selects CatalogFileReaderClient. In both cases the client configuration
                // is loaded immediately afterwards, and the reader must be in place before the
                // catalog, bypass and blacklist lookups below, which all go through it.
                if (CatalogMaintenanceOptions != null)
                {
                    if (CatalogMaintenanceOptions.CatalogFormat == 0)
                    {
                        _catalogFileReader = new CatalogFileReader();
                    }
                    else
                    {
                        _catalogFileReader = new CatalogFileReaderClient();
                    }
                    _clientConfigFileData = _catalogFileReader.LoadClientConfigFile();

                }
                else
                {
                    _catalogFileReader = new CatalogFileReader();
                    _clientConfigFileData = _catalogFileReader.LoadClientConfigFile();
                }
                // The two flags multiDomainErrorFound and multiRefValuesFoundError are decided
                // once, before the recipient loop, and apply to every recipient. The other two are
                // recomputed for each recipient inside the loop: isAdvanceSearchValidationFailed
                // becomes true when the recipient's domain is a bypassed domain, and
                // isAdvanceSearchError when the address itself is a bypassed email.
                bool multiDomainErrorFound = false;
                bool multiRefValuesFoundError = false;
                bool isAdvanceSearchValidationFailed = false;
                bool isAdvanceSearchError = false;
                // Counts matching key/value pairs for one other recipient in the reference-value
                // step; it is reset to zero after each recipient whose look-up data was compared.
                int clientMatchOccurences = 0;


                // Only models that carry a finding are added here, in recipient order, and this
                // list is what the method returns on its normal path.
                List<RecipientSectionModel> errors = new List<RecipientSectionModel>();
                List<string> allRecipients = recipientListTo.Concat(recipientListCC).Concat(recipientListBCC).Where(recipient => recipient.Contains("@")).Select(recipient => recipient.ToLower()).Distinct().ToList();

                // Asks the reader which of the merged recipients appear in the catalog under
                // keyIdentifier. The entries returned are handled below either as addresses, when
                // they contain '@', or as bare domains, when they do not.
                List<string> RecipientsFoundInCatalog = _catalogFileReader.RecipientsFoundInCatalog(catalogFileData, allRecipients, keyIdentifier);

                List<string> allRecipientDomainWhitelisted = new List<string>();
                foreach (var catalogEntry in RecipientsFoundInCatalog)
                {
                    if (catalogEntry.Contains("@"))
                    {
                        allRecipientDomainWhitelisted.Add(catalogEntry.Split('@')[1]);
                    }
                    else
                    {
                        allRecipientDomainWhitelisted.Add(catalogEntry);
                    }

                }

                allRecipientDomainWhitelisted = allRecipientDomainWhitelisted.Distinct().ToList();

                // The bypassed domains and bypassed addresses for the selected client. Recipients
                // were lowercased above, and every comparison against these lists is exact, so
                // only lowercase entries in them can ever match a recipient.
                List<string> allByPassedDomain = _catalogFileReader.GetASByPassedDomains(selectedclient);

                List<string> allByPassedEmails = _catalogFileReader.GetASByPassedEmails(selectedclient);

                // Recipients whose address is not a bypassed email, followed by the distinct
                // domains of those recipients; both lists ignore bypassed domains, which are
                // removed in a later step.
                List<string> nonBypassedEmails = allRecipients.Where(p => !allByPassedEmails.Any(p2 => p2.Equals(p))).Distinct().ToList();

                List<string> nonBypassedDomains = nonBypassedEmails.Where(recipient => recipient.Contains("@")).Select(recipient => recipient.Split('@')[1]).Distinct().ToList();

                // Collects full addresses, not domains: every recipient bypassed either by its
                // address or by its domain. The per-recipient checks below use this list to let
                // such recipients pass the catalog-membership rules.
                List<string> allRecipientDomains = new List<string>();

                foreach (var recipient in allRecipients)
                {
                    // The domain part is always present because every recipient contains '@'; both
                    // tests are exact list membership, so a bypassed domain stored as "X.com"
                    // never matches the lowercased "x.com".
                    if (allByPassedEmails.Contains(recipient) || allByPassedDomain.Contains(recipient.Split('@')[1]))
                    {
                        allRecipientDomains.Add(recipient);
                    }
                }

                // All distinct recipient domains, bypassed or not, used only as the second
                // condition of the multi-domain test.
                List<string> allRecipientDomainAll = allRecipients.Where(recipient => recipient.Contains("@")).Select(recipient => recipient.Split('@')[1]).Distinct().ToList();

                List<string> allRecipientDomainNotWhitelisted = nonBypassedDomains.Where(p => !allByPassedDomain.Any(p2 => p2.Equals(p))).Distinct().ToList();

                List<string> blackListedDomainsInEmails = allRecipientDomainWhitelisted.Where(p => allRecipientDomainNotWhitelisted.Any(p2 => p2.Contains(p))).Distinct().ToList();

                if (allRecipientDomainNotWhitelisted.Count > 1 && allRecipientDomainAll.Count > 1)
                {
                    multiDomainErrorFound = true;
                }

                // The reference-value comparison runs only when at most one unbypassed domain
                // remains, so it never runs in the same call as the multi-domain finding.
                if (allRecipientDomainNotWhitelisted.Count <= 1 && !multiDomainErrorFound)
                {
                    // The first recipient's catalog look-up values, whose keys and values are each
                    // split on semicolons below before comparison.
                    Dictionary<string, string> recipientDictionary = advancedMatchCatalogData.CatalogLookUpValue;

                    // By default the recipients to compare are the catalog hits other than the
                    // first recipient; the exclusion uses exact string equality with
                    // FirstRecipient.
                    List<string> AdditionalContactDomainOccurences = RecipientsFoundInCatalog.Where(x => x != advancedMatchCatalogData.FirstRecipient).Select(x => x).ToList();
                    Dictionary<string, string> resultDictionaryData = new Dictionary<string, string>();
                    List<string> filteredRecipients = new List<string>();
                    // Collects each unbypassed address whose domain is not a bypassed domain. Each
                    // address is wrapped in a one-item list so the same LINQ chain used above
                    // extracts its domain and tests it against the bypassed domains.
                    foreach (string recipientEmail in nonBypassedEmails)
                    {
                        var result = new List<string> { recipientEmail }.Where(recipient => recipient.Contains("@")).ToList();
                        if (result.Select(recipient => recipient.Split('@')[1]).Distinct().ToList().Where(p => !allByPassedDomain.Any(p2 => p2.Equals(p))).Distinct().ToList().Count > 0)
                        {
                            filteredRecipients.Add(recipientEmail);
                        }
                    }
                    // When any such address exists it replaces the catalog-hit default, so the
                    // comparison then covers every unbypassed recipient other than the first,
                    // whether the catalog listed it or not; the default stays only when none
                    // exist.
                    if (filteredRecipients.Count > 0)
                    {
                        AdditionalContactDomainOccurences = new List<string>();
                        AdditionalContactDomainOccurences = filteredRecipients.Where(x => x != advancedMatchCatalogData.FirstRecipient).Select(x => x).ToList();
                    }
                    // For each other recipient, its catalog look-up values are gathered afresh and
                    // compared with the first recipient's; the first recipient that falls short
                    // sets the flag and ends the whole comparison.
                    foreach (string domainOccurrence in AdditionalContactDomainOccurences)
                    {
                        resultDictionaryData = new Dictionary<string, string>();
                        // The reader returns the catalog elements for this recipient, using the
                        // first recipient's domain and key identifier, and each element's values
                        // are folded into one dictionary that is passed in and handed back on
                        // every call.
                        foreach (XElement xElement in _catalogFileReader.GetCatalogLookUpValuesForRecipient(domainOccurrence, advancedMatchCatalogData.FirstRecipientDomain, advancedMatchCatalogData.KeyIdentifier, catalogFileData))
                        {
                            resultDictionaryData = _catalogFileReader.GetCatalogLookUpValue_new(xElement, advancedMatchCatalogData.Header, resultDictionaryData);
                        }
                        // A recipient with no look-up data is skipped: it neither counts matches
                        // nor can raise the reference-value flag.
                        if (resultDictionaryData != null && resultDictionaryData.Values.Count > 0)
                        {
                            foreach (KeyValuePair<string, string> catalogEntryKeyValuePair in recipientDictionary)
                            {
                                // Each pair's key and value are split into item lists. A pair
                                // counts as a match when the keys share at least one non-empty
                                // item, ignoring case, and every item of the first recipient's
                                // value also appears in the other recipient's value.
                                List<string> primarySetOfKeys = ConvertStringToStringList(catalogEntryKeyValuePair.Key);
                                List<string> primarySetOfValue = ConvertStringToStringList(catalogEntryKeyValuePair.Value);
                                foreach (KeyValuePair<string, string> keyValuePair in resultDictionaryData)
                                {
                                    List<string> otherKey = ConvertStringToStringList(keyValuePair.Key);
                                    List<string> otherValue = ConvertStringToStringList(keyValuePair.Value);
                                    // For example, the first recipient's pair "Ref;ID" → "100;200"
                                    // against "ref" → "100;200;300": "Ref" equals "ref" ignoring
                                    // case, the value intersection is [100, 200], and its count of
                                    // 2 equals the primary count of 2, so the counter goes up.
                                    // Against "ref" → "100" the intersection has one item and
                                    // nothing is counted.
                                    if (primarySetOfKeys.Where(p => otherKey.Any(x => x.Equals(p, StringComparison.OrdinalIgnoreCase)) && !string.IsNullOrEmpty(p)).Distinct().ToList().Count > 0)
                                    {
                                        List<string> targetValueResultIntersection = primarySetOfValue.Where(p => otherValue.Any(x => x.Equals(p, StringComparison.OrdinalIgnoreCase)) && !string.IsNullOrEmpty(p)).Distinct().ToList();
                                        // The primary value list is already free of duplicates, so
                                        // equal counts mean every primary value was found; extra
                                        // values on the other side do not stop a match.
                                        if (primarySetOfValue.Count == targetValueResultIntersection.Count)
                                        {
                                            clientMatchOccurences++;
                                        }
                                    }
                                }
                            }
                            // Flags the message when it has more than one recipient and this
                            // recipient matched fewer pairs than minTargetMatchRequired. With
                            // minTargetMatchRequired 2 and one matching pair the flag is set; with
                            // a value of 0 or less it can never be set.
                            if (allRecipients.Count > 1 && clientMatchOccurences < minTargetMatchRequired)
                            {
                                multiRefValuesFoundError = true;
                            }
                            // The counter is reset here so each recipient is judged only on its
                            // own pairs.
                            clientMatchOccurences = 0;
                            if (multiRefValuesFoundError)
                            {
                                // Once set, the flag is never cleared, so the inner break stops
                                // work on this recipient and the outer check below stops the
                                // remaining recipients.
                                break;
                            }
                        }

                        if (multiRefValuesFoundError)
                        {
                            break;
                        }
                    }
                }

                // One model per distinct address. The branches below are tried in a fixed order
                // and the first that applies decides the finding; a recipient that passes gets no
                // entry in the returned list.
                foreach (var mail in allRecipients)
                {
                    RecipientSectionModel validationResult = new RecipientSectionModel();
                    // The nested AdvanceSearchResult starts with both failure flags false, and the
                    // branches that report a finding turn them on.
                    validationResult.AdvanceSearchResult = new RecipientSectionModel();
                    validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = false;
                    validationResult.AdvanceSearchResult.IsAdvanceSearchError = false;
                    // The display text uses the "To:" prefix whichever of To, CC or BCC the
                    // address came from, since the three lists were merged above.
                    validationResult.Displaytext = "To:" + mail;
                    validationResult.recipientEmail = mail;

                    // Sets isAdvanceSearchValidationFailed to whether the recipient's domain
                    // equals a bypassed domain exactly: a match breaks out with true, otherwise
                    // each comparison leaves it false. With an empty bypass list the loop does not
                    // run, and the flag stays false because no recipient can set it true.
                    foreach (var item in allByPassedDomain)
                    {
                        if (mail.Split('@')[1].ToLower().ToString() == item)
                        {
                            isAdvanceSearchValidationFailed = true;
                            break;
                        }
                        else
                        {
                            isAdvanceSearchValidationFailed = false;
                        }
                    }
                    foreach (var item in allByPassedEmails)
                    {
                        if (item == mail)
                        {
                            isAdvanceSearchError = true;
                            break;
                        }
                        else
                        {
                            isAdvanceSearchError = false;
                        }
                    }

                    // The multi-domain finding goes on every recipient, bypassed ones included,
                    // because the bypass flags are not consulted in this branch.
                    if (multiDomainErrorFound)
                    {
                        // Severity follows the same pattern in every branch: validateAsError with
                        // fourEyeCheckError records an override entry and a four-eye log item,
                        // validateAsError alone an error and an error log item, and otherwise a
                        // warning and a warning log item. Each adds the message to the outer model
                        // and its nested AdvanceSearchResult, raises the matching count and
                        // TotalErrorCount by one on both, and enables the checkbox.
                        if (validateAsError)
                        {
                            if (fourEyeCheckError)
                            {
                                validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                                // The message is translated by resource key for languageCulture at
                                // each use, so the outer model, the nested result and the log
                                // entry all carry the same text.
                                validationResult.AdvanceSearchResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_MultiDomainValidation_Msg", languageCulture));
                                validationResult.AdvanceSearchResult.IsOverridesVisible = true;
                                validationResult.AdvanceSearchResult.OverridesCount += 1;
                                validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                validationResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_MultiDomainValidation_Msg", languageCulture));
                                // The log entry pairs the integer value of the severity's error
                                // code with the translated message, so the override, error and
                                // warning lists of the log entity each receive their own code.
                                validationResult.LogEntity.ErrorWithFourEyeCheckAdvanceSList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientFourEyeCheck, resourceManager.GetTranslatedText("AS_Recipient_MultiDomainValidation_Msg", languageCulture)));
                                validationResult.IsOverridesVisible = true;
                                validationResult.OverridesCount += 1;
                                validationResult.TotalErrorCount += 1;
                                validationResult.isCheckboxEnabled = true;
                                validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                errors.Add(validationResult);
                            }
                            else
                            {
                                validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                                validationResult.AdvanceSearchResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_MultiDomainValidation_Msg", languageCulture));
                                validationResult.AdvanceSearchResult.IsErrorVisible = true;
                                validationResult.AdvanceSearchResult.ErrorCount += 1;
                                validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                validationResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_MultiDomainValidation_Msg", languageCulture));
                                validationResult.LogEntity.AdvanceSErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientError, resourceManager.GetTranslatedText("AS_Recipient_MultiDomainValidation_Msg", languageCulture)));
                                validationResult.IsErrorVisible = true;
                                validationResult.ErrorCount += 1;
                                validationResult.TotalErrorCount += 1;
                                validationResult.isCheckboxEnabled = true;
                                validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                errors.Add(validationResult);
                            }
                        }
                        else
                        {
                            validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                            validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                            validationResult.AdvanceSearchResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_MultiDomainValidation_Msg", languageCulture));
                            validationResult.AdvanceSearchResult.IsWarningVisible = true;
                            validationResult.AdvanceSearchResult.WarningCount += 1;
                            validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                            validationResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_MultiDomainValidation_Msg", languageCulture));
                            validationResult.LogEntity.AdvanceSWarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientWarning, resourceManager.GetTranslatedText("AS_Recipient_MultiDomainValidation_Msg", languageCulture)));
                            validationResult.IsWarningVisible = true;
                            validationResult.WarningCount += 1;
                            validationResult.TotalErrorCount += 1;
                            validationResult.isCheckboxEnabled = true;
                            validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                            errors.Add(validationResult);
                        }
                    }
                    else if (multiRefValuesFoundError && !isAdvanceSearchValidationFailed && !isAdvanceSearchError)
                    {
                        if (validateAsError)
                        {
                            if (fourEyeCheckError)
                            {
                                validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                                validationResult.AdvanceSearchResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_MultiRefValues_Msg", languageCulture));
                                validationResult.AdvanceSearchResult.IsOverridesVisible = true;
                                validationResult.AdvanceSearchResult.OverridesCount += 1;
                                validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                validationResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_MultiRefValues_Msg", languageCulture));
                                validationResult.LogEntity.ErrorWithFourEyeCheckAdvanceSList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientFourEyeCheck, resourceManager.GetTranslatedText("AS_Recipient_MultiRefValues_Msg", languageCulture)));
                                validationResult.IsOverridesVisible = true;
                                validationResult.OverridesCount += 1;
                                validationResult.TotalErrorCount += 1;
                                validationResult.isCheckboxEnabled = true;
                                validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                errors.Add(validationResult);
                            }
                            else
                            {
                                validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                                validationResult.AdvanceSearchResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_MultiRefValues_Msg", languageCulture));
                                validationResult.AdvanceSearchResult.IsErrorVisible = true;
                                validationResult.AdvanceSearchResult.ErrorCount += 1;
                                validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                validationResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_MultiRefValues_Msg", languageCulture));
                                validationResult.LogEntity.AdvanceSErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientError, resourceManager.GetTranslatedText("AS_Recipient_MultiRefValues_Msg", languageCulture)));
                                validationResult.IsErrorVisible = true;
                                validationResult.ErrorCount += 1;
                                validationResult.TotalErrorCount += 1;
                                validationResult.isCheckboxEnabled = true;
                                validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                errors.Add(validationResult);
                            }
                        }
                        else
                        {
                            validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                            validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                            validationResult.AdvanceSearchResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_MultiRefValues_Msg", languageCulture));
                            validationResult.AdvanceSearchResult.IsWarningVisible = true;
                            validationResult.AdvanceSearchResult.WarningCount += 1;
                            validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                            validationResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_MultiRefValues_Msg", languageCulture));
                            validationResult.LogEntity.AdvanceSWarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientWarning, resourceManager.GetTranslatedText("AS_Recipient_MultiRefValues_Msg", languageCulture)));
                            validationResult.IsWarningVisible = true;
                            validationResult.WarningCount += 1;
                            validationResult.TotalErrorCount += 1;
                            validationResult.isCheckboxEnabled = true;
                            validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                            errors.Add(validationResult);
                        }
                    }

                    else if (_catalogFileReader.IsRecipientBlackListedDomain(blacklistDomains, blacklistCondition, mail))
                    {
                        // Without blacklistError a blacklisted recipient gets no blacklist
                        // message; it continues to the catalog-membership checks below, which
                        // follow the same rules as those in the non-blacklisted branch.
                        if (blacklistError)
                        {
                            if (blacklistFourEyeCheckError)
                            {
                                validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                                validationResult.AdvanceSearchResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_BlacklistedDomainValidation_Msg", languageCulture));
                                validationResult.AdvanceSearchResult.IsOverridesVisible = true;
                                validationResult.AdvanceSearchResult.OverridesCount += 1;
                                validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                validationResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_BlacklistedDomainValidation_Msg", languageCulture));
                                validationResult.LogEntity.ErrorWithFourEyeCheckAdvanceSList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientFourEyeCheck, resourceManager.GetTranslatedText("AS_Recipient_BlacklistedDomainValidation_Msg", languageCulture)));
                                validationResult.IsOverridesVisible = true;
                                validationResult.OverridesCount += 1;
                                validationResult.TotalErrorCount += 1;
                                validationResult.isCheckboxEnabled = true;
                                validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                errors.Add(validationResult);
                            }
                            else
                            {
                                validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                                validationResult.AdvanceSearchResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_BlacklistedDomainValidation_Msg", languageCulture));
                                validationResult.AdvanceSearchResult.IsErrorVisible = true;
                                validationResult.AdvanceSearchResult.ErrorCount += 1;
                                validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                validationResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_BlacklistedDomainValidation_Msg", languageCulture));
                                validationResult.LogEntity.AdvanceSErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientError, resourceManager.GetTranslatedText("AS_Recipient_BlacklistedDomainValidation_Msg", languageCulture)));
                                validationResult.IsErrorVisible = true;
                                validationResult.ErrorCount += 1;
                                validationResult.TotalErrorCount += 1;
                                validationResult.isCheckboxEnabled = true;
                                validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                errors.Add(validationResult);
                            }
                        }
                        else if (RecipientsFoundInCatalog == null || RecipientsFoundInCatalog.Count < 1)
                        {
                            if (allRecipientDomains.Contains(mail))
                            {
                                // A bypassed recipient passes here even with an empty catalog; the
                                // success flag stays on the model, which is not put into the
                                // returned list.
                                validationResult.IsSuccessVisible = true;
                            }
                            else if (validateAsError)
                            {
                                if (fourEyeCheckError)
                                {
                                    validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                    validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                                    validationResult.AdvanceSearchResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                    validationResult.AdvanceSearchResult.IsOverridesVisible = true;
                                    validationResult.AdvanceSearchResult.OverridesCount += 1;
                                    validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                    validationResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                    validationResult.LogEntity.ErrorWithFourEyeCheckAdvanceSList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientFourEyeCheck, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                    validationResult.IsOverridesVisible = true;
                                    validationResult.OverridesCount += 1;
                                    validationResult.TotalErrorCount += 1;
                                    validationResult.isCheckboxEnabled = true;
                                    validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                    errors.Add(validationResult);
                                }
                                else
                                {
                                    validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                    validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                                    validationResult.AdvanceSearchResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                    validationResult.AdvanceSearchResult.IsErrorVisible = true;
                                    validationResult.AdvanceSearchResult.ErrorCount += 1;
                                    validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                    validationResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                    validationResult.LogEntity.AdvanceSErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientError, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                    validationResult.IsErrorVisible = true;
                                    validationResult.ErrorCount += 1;
                                    validationResult.TotalErrorCount += 1;
                                    validationResult.isCheckboxEnabled = true;
                                    validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                    errors.Add(validationResult);
                                }
                            }
                            else
                            {

                                validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                                validationResult.AdvanceSearchResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                validationResult.AdvanceSearchResult.IsWarningVisible = true;
                                validationResult.AdvanceSearchResult.WarningCount += 1;
                                validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                validationResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                validationResult.LogEntity.AdvanceSWarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientWarning, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                validationResult.IsWarningVisible = true;
                                validationResult.WarningCount += 1;
                                validationResult.TotalErrorCount += 1;
                                validationResult.isCheckboxEnabled = true;
                                validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                errors.Add(validationResult);
                            }
                        }
                        else if (keyIdentifier == Email)
                        {
                            if (RecipientsFoundInCatalog.Count > 0)
                            {
                                if (!RecipientsFoundInCatalog.Contains(mail) && !allRecipientDomains.Contains(mail))
                                {
                                    if (validateAsError)
                                    {
                                        if (fourEyeCheckError)
                                        {
                                            // The catalog-membership findings set only
                                            // IsAdvanceSearchValidationFailed on the nested
                                            // result, while the multi-domain, reference-value,
                                            // blacklist and empty-catalog findings also set
                                            // IsAdvanceSearchError; these branches also fill the
                                            // outer model before the nested one.
                                            validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                            validationResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.IsOverridesVisible = true;
                                            validationResult.OverridesCount += 1;
                                            validationResult.TotalErrorCount += 1;
                                            validationResult.isCheckboxEnabled = true;
                                            validationResult.AdvanceSearchResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.LogEntity.ErrorWithFourEyeCheckAdvanceSList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientFourEyeCheck, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                            validationResult.AdvanceSearchResult.IsOverridesVisible = true;
                                            validationResult.AdvanceSearchResult.OverridesCount += 1;
                                            validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                            validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                            errors.Add(validationResult);
                                        }
                                        else
                                        {
                                            validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                            validationResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.IsErrorVisible = true;
                                            validationResult.ErrorCount += 1;
                                            validationResult.TotalErrorCount += 1;
                                            validationResult.isCheckboxEnabled = true;
                                            validationResult.AdvanceSearchResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.LogEntity.AdvanceSErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientError, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                            validationResult.AdvanceSearchResult.IsErrorVisible = true;
                                            validationResult.AdvanceSearchResult.ErrorCount += 1;
                                            validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                            validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                            errors.Add(validationResult);
                                        }
                                    }
                                    else if (!RecipientsFoundInCatalog.Contains(mail))
                                    {
                                        validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                        validationResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                        validationResult.IsWarningVisible = true;
                                        validationResult.WarningCount += 1;
                                        validationResult.TotalErrorCount += 1;
                                        validationResult.isCheckboxEnabled = true;
                                        validationResult.AdvanceSearchResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                        validationResult.LogEntity.AdvanceSWarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientWarning, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                        validationResult.AdvanceSearchResult.IsWarningVisible = true;
                                        validationResult.AdvanceSearchResult.WarningCount += 1;
                                        validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                        validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                        errors.Add(validationResult);
                                    }
                                }
                                else if (RecipientsFoundInCatalog.Contains(mail) || allRecipientDomains.Contains(mail))
                                {
                                    validationResult.IsSuccessVisible = true;
                                }
                            }
                        }
                        else if (keyIdentifier == Domain)
                        {
                            if (RecipientsFoundInCatalog.Count > 0)
                            {
                                if (!RecipientsFoundInCatalog.Contains(mail.Split('@')[1].ToLower().ToString()) && !allRecipientDomains.Contains(mail))
                                {
                                    if (validateAsError)
                                    {
                                        if (fourEyeCheckError)
                                        {
                                            validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                            validationResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.IsOverridesVisible = true;
                                            validationResult.OverridesCount += 1;
                                            validationResult.TotalErrorCount += 1;
                                            validationResult.isCheckboxEnabled = true;
                                            validationResult.AdvanceSearchResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.LogEntity.ErrorWithFourEyeCheckAdvanceSList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientFourEyeCheck, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                            validationResult.AdvanceSearchResult.IsOverridesVisible = true;
                                            validationResult.AdvanceSearchResult.OverridesCount += 1;
                                            validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                            validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                            errors.Add(validationResult);
                                        }
                                        else
                                        {
                                            validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                            validationResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.IsErrorVisible = true;
                                            validationResult.ErrorCount += 1;
                                            validationResult.TotalErrorCount += 1;
                                            validationResult.isCheckboxEnabled = true;
                                            validationResult.AdvanceSearchResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.LogEntity.AdvanceSErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientError, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                            validationResult.AdvanceSearchResult.IsErrorVisible = true;
                                            validationResult.AdvanceSearchResult.ErrorCount += 1;
                                            validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                            validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                            errors.Add(validationResult);
                                        }
                                    }
                                    else
                                    {
                                        validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                        validationResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                        validationResult.IsWarningVisible = true;
                                        validationResult.WarningCount += 1;
                                        validationResult.TotalErrorCount += 1;
                                        validationResult.isCheckboxEnabled = true;
                                        validationResult.AdvanceSearchResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                        validationResult.LogEntity.AdvanceSWarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientWarning, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                        validationResult.AdvanceSearchResult.IsWarningVisible = true;
                                        validationResult.AdvanceSearchResult.WarningCount += 1;
                                        validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                        validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                        errors.Add(validationResult);
                                    }

                                }
                                else if (RecipientsFoundInCatalog.Contains(mail) || allRecipientDomains.Contains(mail))
                                {
                                    validationResult.IsSuccessVisible = true;
                                }
                            }
                        }
                        else if (keyIdentifier == Both)
                        {
                            if (RecipientsFoundInCatalog.Count > 0)
                            {
                                string InvalidRecipientFoundInCatalog = RecipientsFoundInCatalog.FirstOrDefault(s => s.Equals(mail) || s.Equals(mail.Split('@')[1].ToLower().ToString()));
                                // A non-null match is the address or its domain, both contained in
                                // the lowercased address, and the address always contains its own
                                // lowercased domain, so this test comes down to whether any
                                // catalog entry matched.
                                if (InvalidRecipientFoundInCatalog == null || !mail.Contains(InvalidRecipientFoundInCatalog) || !mail.Contains(mail.Split('@')[1].ToLower().ToString()))
                                {
                                    if (!allRecipientDomains.Contains(mail))
                                    {
                                        if (validateAsError)
                                        {
                                            if (fourEyeCheckError)
                                            {
                                                validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                                validationResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                                validationResult.IsOverridesVisible = true;
                                                validationResult.OverridesCount += 1;
                                                validationResult.TotalErrorCount += 1;
                                                validationResult.isCheckboxEnabled = true;
                                                validationResult.AdvanceSearchResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                                validationResult.LogEntity.ErrorWithFourEyeCheckAdvanceSList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientFourEyeCheck, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                                validationResult.AdvanceSearchResult.IsOverridesVisible = true;
                                                validationResult.AdvanceSearchResult.OverridesCount += 1;
                                                validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                                validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                                errors.Add(validationResult);
                                                // The continue skips the success check below, so a
                                                // recipient that received a not-found finding is not
                                                // also marked successful.
                                                continue;
                                            }
                                            else
                                            {
                                                validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                                validationResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                                validationResult.IsErrorVisible = true;
                                                validationResult.ErrorCount += 1;
                                                validationResult.TotalErrorCount += 1;
                                                validationResult.isCheckboxEnabled = true;
                                                validationResult.AdvanceSearchResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                                validationResult.LogEntity.AdvanceSErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientError, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                                validationResult.AdvanceSearchResult.IsErrorVisible = true;
                                                validationResult.AdvanceSearchResult.ErrorCount += 1;
                                                validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                                validationResult.AdvanceSearchResult.isCheckboxEnabled = true;

                                                errors.Add(validationResult);
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                            validationResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.IsWarningVisible = true;
                                            validationResult.WarningCount += 1;
                                            validationResult.TotalErrorCount += 1;
                                            validationResult.isCheckboxEnabled = true;
                                            validationResult.AdvanceSearchResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.LogEntity.AdvanceSWarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientWarning, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                            validationResult.AdvanceSearchResult.IsWarningVisible = true;
                                            validationResult.AdvanceSearchResult.WarningCount += 1;
                                            validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                            validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                            errors.Add(validationResult);
                                            continue;
                                        }

                                    }
                                }
                                // Reached when a catalog entry matched or the recipient is
                                // bypassed; such recipients are marked successful on a model that
                                // is not added to the returned list.
                                if (mail.Contains(mail) || mail.Contains(mail.Split('@')[1].ToLower().ToString()) || allRecipientDomains.Contains(mail))
                                {
                                    validationResult.IsSuccessVisible = true;
                                }
                            }
                        }
                    }

                    else if (!_catalogFileReader.BlackListedRecipientErrorCheck(blacklistDomains, blacklistCondition, allRecipients, blacklistError))
                    {
                        // The catalog-membership checks from here on follow those of the
                        // blacklisted branch: empty catalog first, then Email, Domain or Both
                        // keys, with the same severity rules and the same exemption for bypassed
                        // recipients.
                        if (RecipientsFoundInCatalog == null || RecipientsFoundInCatalog.Count < 1)
                        {
                            // As in the blacklisted branch, a recipient bypassed by address or
                            // domain passes when the catalog returned no hits.
                            if (allRecipientDomains.Contains(mail))
                            {
                                validationResult.IsSuccessVisible = true;
                            }
                            else if (validateAsError)
                            {
                                if (fourEyeCheckError)
                                {
                                    validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                    validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                                    validationResult.AdvanceSearchResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                    validationResult.AdvanceSearchResult.IsOverridesVisible = true;
                                    validationResult.AdvanceSearchResult.OverridesCount += 1;
                                    validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                    validationResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                    validationResult.LogEntity.ErrorWithFourEyeCheckAdvanceSList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientFourEyeCheck, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                    validationResult.IsOverridesVisible = true;
                                    validationResult.OverridesCount += 1;
                                    validationResult.TotalErrorCount += 1;
                                    validationResult.isCheckboxEnabled = true;
                                    validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                    errors.Add(validationResult);
                                }
                                else
                                {
                                    validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                    validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                                    validationResult.AdvanceSearchResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                    validationResult.AdvanceSearchResult.IsErrorVisible = true;
                                    validationResult.AdvanceSearchResult.ErrorCount += 1;
                                    validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                    validationResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                    validationResult.LogEntity.AdvanceSErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientError, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                    validationResult.IsErrorVisible = true;
                                    validationResult.ErrorCount += 1;
                                    validationResult.TotalErrorCount += 1;
                                    validationResult.isCheckboxEnabled = true;
                                    validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                    errors.Add(validationResult);
                                }
                            }
                            else
                            {

                                validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                validationResult.AdvanceSearchResult.IsAdvanceSearchError = true;
                                validationResult.AdvanceSearchResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                validationResult.AdvanceSearchResult.IsWarningVisible = true;
                                validationResult.AdvanceSearchResult.WarningCount += 1;
                                validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                validationResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                validationResult.LogEntity.AdvanceSWarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientWarning, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                validationResult.IsWarningVisible = true;
                                validationResult.WarningCount += 1;
                                validationResult.TotalErrorCount += 1;
                                validationResult.isCheckboxEnabled = true;
                                validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                errors.Add(validationResult);
                            }
                        }
                        else if (keyIdentifier == Email)
                        {
                            if (RecipientsFoundInCatalog.Count > 0)
                            {
                                // An address found in the catalog or bypassed goes to the success
                                // branch; any other address gets a not-found finding whose
                                // severity comes from validateAsError and fourEyeCheckError.
                                if (!RecipientsFoundInCatalog.Contains(mail) && !allRecipientDomains.Contains(mail))
                                {
                                    if (validateAsError)
                                    {
                                        if (fourEyeCheckError)
                                        {
                                            validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                            validationResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.IsOverridesVisible = true;
                                            validationResult.OverridesCount += 1;
                                            validationResult.TotalErrorCount += 1;
                                            validationResult.isCheckboxEnabled = true;
                                            validationResult.AdvanceSearchResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.LogEntity.ErrorWithFourEyeCheckAdvanceSList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientFourEyeCheck, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                            validationResult.AdvanceSearchResult.IsOverridesVisible = true;
                                            validationResult.AdvanceSearchResult.OverridesCount += 1;
                                            validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                            validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                            errors.Add(validationResult);
                                        }
                                        else
                                        {
                                            validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                            validationResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.IsErrorVisible = true;
                                            validationResult.ErrorCount += 1;
                                            validationResult.TotalErrorCount += 1;
                                            validationResult.isCheckboxEnabled = true;
                                            validationResult.AdvanceSearchResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.LogEntity.AdvanceSErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientError, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                            validationResult.AdvanceSearchResult.IsErrorVisible = true;
                                            validationResult.AdvanceSearchResult.ErrorCount += 1;
                                            validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                            validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                            errors.Add(validationResult);
                                        }
                                    }
                                    else if (!RecipientsFoundInCatalog.Contains(mail))
                                    {
                                        validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                        validationResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                        validationResult.IsWarningVisible = true;
                                        validationResult.WarningCount += 1;
                                        validationResult.TotalErrorCount += 1;
                                        validationResult.isCheckboxEnabled = true;
                                        validationResult.AdvanceSearchResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                        validationResult.LogEntity.AdvanceSWarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientWarning, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                        validationResult.AdvanceSearchResult.IsWarningVisible = true;
                                        validationResult.AdvanceSearchResult.WarningCount += 1;
                                        validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                        validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                        errors.Add(validationResult);
                                    }
                                }
                                else if (RecipientsFoundInCatalog.Contains(mail) || allRecipientDomains.Contains(mail))
                                {
                                    validationResult.IsSuccessVisible = true;
                                }
                            }
                        }
                        else if (keyIdentifier == Domain)
                        {
                            if (RecipientsFoundInCatalog.Count > 0)
                            {
                                if (!RecipientsFoundInCatalog.Contains(mail.Split('@')[1].ToLower().ToString()) && !allRecipientDomains.Contains(mail))
                                {
                                    if (validateAsError)
                                    {
                                        if (fourEyeCheckError)
                                        {
                                            validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                            validationResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.IsOverridesVisible = true;
                                            validationResult.OverridesCount += 1;
                                            validationResult.TotalErrorCount += 1;
                                            validationResult.isCheckboxEnabled = true;
                                            validationResult.AdvanceSearchResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.LogEntity.ErrorWithFourEyeCheckAdvanceSList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientFourEyeCheck, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                            validationResult.AdvanceSearchResult.IsOverridesVisible = true;
                                            validationResult.AdvanceSearchResult.OverridesCount += 1;
                                            validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                            validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                            errors.Add(validationResult);
                                        }
                                        else
                                        {
                                            validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                            validationResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.IsErrorVisible = true;
                                            validationResult.ErrorCount += 1;
                                            validationResult.TotalErrorCount += 1;
                                            validationResult.isCheckboxEnabled = true;
                                            validationResult.AdvanceSearchResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.LogEntity.AdvanceSErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientError, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                            validationResult.AdvanceSearchResult.IsErrorVisible = true;
                                            validationResult.AdvanceSearchResult.ErrorCount += 1;
                                            validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                            validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                            errors.Add(validationResult);
                                        }
                                    }
                                    else
                                    {
                                        validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                        validationResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                        validationResult.IsWarningVisible = true;
                                        validationResult.WarningCount += 1;
                                        validationResult.TotalErrorCount += 1;
                                        validationResult.isCheckboxEnabled = true;
                                        validationResult.AdvanceSearchResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                        validationResult.LogEntity.AdvanceSWarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientWarning, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                        validationResult.AdvanceSearchResult.IsWarningVisible = true;
                                        validationResult.AdvanceSearchResult.WarningCount += 1;
                                        validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                        validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                        errors.Add(validationResult);
                                    }
                                }
                                else if (RecipientsFoundInCatalog.Contains(mail) || allRecipientDomains.Contains(mail))
                                {
                                    validationResult.IsSuccessVisible = true;
                                }
                            }
                        }
                        else if (keyIdentifier == Both)
                        {
                            if (RecipientsFoundInCatalog.Count > 0)
                            {
                                string InvalidRecipientFoundInCatalog = RecipientsFoundInCatalog.FirstOrDefault(s => s.Equals(mail) || s.Equals(mail.Split('@')[1].ToLower().ToString()));
                                if (InvalidRecipientFoundInCatalog == null || !mail.Contains(InvalidRecipientFoundInCatalog) || !mail.Contains(mail.Split('@')[1].ToLower().ToString()))
                                {
                                    if (!allRecipientDomains.Contains(mail))
                                    {
                                        if (validateAsError)
                                        {
                                            if (fourEyeCheckError)
                                            {
                                                validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                                validationResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                                validationResult.IsOverridesVisible = true;
                                                validationResult.OverridesCount += 1;
                                                validationResult.TotalErrorCount += 1;
                                                validationResult.isCheckboxEnabled = true;
                                                validationResult.AdvanceSearchResult.OverrideErrors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                                validationResult.LogEntity.ErrorWithFourEyeCheckAdvanceSList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientFourEyeCheck, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                                validationResult.AdvanceSearchResult.IsOverridesVisible = true;
                                                validationResult.AdvanceSearchResult.OverridesCount += 1;
                                                validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                                validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                                errors.Add(validationResult);
                                                // Leaving the iteration here keeps the success check
                                                // below from running for a recipient that has just
                                                // received a four-eye not-found finding.
                                                continue;
                                            }
                                            else
                                            {
                                                validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                                validationResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                                validationResult.IsErrorVisible = true;
                                                validationResult.ErrorCount += 1;
                                                validationResult.TotalErrorCount += 1;
                                                validationResult.isCheckboxEnabled = true;
                                                validationResult.AdvanceSearchResult.Errors.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                                validationResult.LogEntity.AdvanceSErrorList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientError, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                                validationResult.AdvanceSearchResult.IsErrorVisible = true;
                                                validationResult.AdvanceSearchResult.ErrorCount += 1;
                                                validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                                validationResult.AdvanceSearchResult.isCheckboxEnabled = true;

                                                errors.Add(validationResult);
                                                continue;
                                            }
                                        }
                                        else
                                        {
                                            validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                                            validationResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.IsWarningVisible = true;
                                            validationResult.WarningCount += 1;
                                            validationResult.TotalErrorCount += 1;
                                            validationResult.isCheckboxEnabled = true;
                                            validationResult.AdvanceSearchResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture));
                                            validationResult.LogEntity.AdvanceSWarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientWarning, resourceManager.GetTranslatedText("AS_Recipient_NotFoundInCatalog_Msg", languageCulture)));
                                            validationResult.AdvanceSearchResult.IsWarningVisible = true;
                                            validationResult.AdvanceSearchResult.WarningCount += 1;
                                            validationResult.AdvanceSearchResult.TotalErrorCount += 1;
                                            validationResult.AdvanceSearchResult.isCheckboxEnabled = true;
                                            errors.Add(validationResult);
                                            // The warning case continues to the next recipient
                                            // like the two error cases, so every not-found
                                            // recipient carries exactly one finding.
                                            continue;
                                        }
                                    }
                                }
                                // Recipients that matched a catalog entry or are bypassed are
                                // marked successful; that model stays out of the returned list.
                                if (mail.Contains(mail) || mail.Contains(mail.Split('@')[1].ToLower().ToString()) || allRecipientDomains.Contains(mail))
                                {
                                    validationResult.IsSuccessVisible = true;
                                }
                            }
                        }
                    }
                }

                // Only recipients with a finding are in this list; it comes back empty when no
                // recipient received one, for example when no entry in the three lists contained
                // '@'.
                return errors;
            }
            catch (Exception ex)
            {
                // Any exception in the validation steps discards the partial findings and gives
                // every distinct address a generic validation warning, whatever validateAsError or
                // the four-eye settings say.
                List<RecipientSectionModel> errors = new List<RecipientSectionModel>();
                errorLogger.LogException(ex);
                // Rebuilds the address list the same way as the main path: merged, filtered on
                // '@', lowercased and without duplicates.
                foreach (var mail in recipientListTo.Concat(recipientListCC).Concat(recipientListBCC).Where(recipient => recipient.Contains("@")).Select(recipient => recipient.ToLower()).Distinct())
                {
                    RecipientSectionModel validationResult = new RecipientSectionModel();
                    validationResult.AdvanceSearchResult = new RecipientSectionModel();
                    validationResult.Displaytext = "To:" + mail;
                    validationResult.recipientEmail = mail;
                    // Only the outer model's warning list, counts and checkbox change here; the
                    // nested AdvanceSearchResult gets the failed flag but no message or counts.
                    validationResult.AdvanceSearchResult.IsAdvanceSearchValidationFailed = true;
                    validationResult.Warnings.Add(resourceManager.GetTranslatedText("AS_Recipient_Validation_Msg", languageCulture));
                    validationResult.LogEntity.AdvanceSWarningList.Add(new KeyValuePair<int, string>((int)ErrorCodeEnum.AdvanceSearchRecipientWarning, resourceManager.GetTranslatedText("AS_Recipient_Validation_Msg", languageCulture)));
                    validationResult.IsWarningVisible = true;
                    validationResult.WarningCount += 1;
                    validationResult.TotalErrorCount += 1;
                    validationResult.isCheckboxEnabled = true;
                    errors.Add(validationResult);
                }
                // The fallback list holds one warning model per distinct address, so callers
                // receive a finding for every recipient when validation could not finish.
                return errors;
            }
        }
    }
}
