using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BravaTo.LanguagePack;

namespace BravaTo.Searcher
{
    /// <summary>
    /// The text search every searcher shares: a searcher takes the text out of its kind of document
    /// (ExtractText), and this runs the prepared rules over it and sets the content flags.
    /// </summary>
    public abstract class DocumentSearcher
    {
        protected const string SubjectSection = "SubjectSearch";
        protected const string BodySection = "BodySearch";
        protected const string AttachmentSection = "AttachmentSearch";

        private static readonly Regex EmailAddress = new Regex(@"[\w.+'-]+@[\w-]+(\.[\w-]+)+", RegexOptions.IgnoreCase);

        /// <summary>
        /// The text of the document at filePath
        /// </summary>
        protected internal abstract string ExtractText(string filePath);

        /// <summary>
        /// Searches the attachment at filePath with the prepared rules
        /// </summary>
        public List<SearchResults> PerformWordSearch(string filePath, List<KeyValuePair<string, RegexValidator>> regexValues, List<PrecheckDetails> precheckDetails, string companyName, List<string> allRecipients,
            bool byPassAttachmentOnCompanyName, ref bool containsCompanyName, ref bool containsSameDomainEmailAddresses, ref bool containsRecipientEmailAddresses, string languageCulture, EVTResourceManager resourceManager, SearchValidator searchValidator)
        {
            string text = ExtractText(filePath);
            // CheckContent runs before the search. It sets the flags even when the text is empty
            // or no rule hits.
            CheckContent(text, companyName, allRecipients, out containsCompanyName, out containsSameDomainEmailAddresses, out containsRecipientEmailAddresses);
            return SearchText(text, filePath, regexValues, AttachmentSection, languageCulture, resourceManager);
        }

        /// <summary>
        /// Runs each enabled rule over the text: one SearchResults for each rule that hits (at least MatchCount
        /// times, once matches in its ignored domains are dropped), with the translated message of the section.
        /// </summary>
        protected static List<SearchResults> SearchText(string text, string fileName, List<KeyValuePair<string, RegexValidator>> regexValues, string section, string languageCulture, EVTResourceManager resourceManager)
        {
            List<SearchResults> results = new List<SearchResults>();
            if (string.IsNullOrEmpty(text) || regexValues == null)
            {
                return results;
            }

            foreach (KeyValuePair<string, RegexValidator> rule in regexValues)
            {
                RegexValidator validator = rule.Value;
                // A rule with no compiled regex is skipped rather than treated as an error.
                if (validator == null || !validator.isEnabled || validator.RegexValue.Value == null)
                {
                    continue;
                }

                // Occurrences are counted with the bare regex; with surrounding text, the hits shown carry their context
                Regex bare = validator.OriginalRegexValue.Value ?? validator.RegexValue.Value;
                // Empty matches are not counted, so a pattern that can match nothing (e.g. "\d*")
                // does not hit at every position.
                int occurrences = bare.Matches(text).Cast<Match>().Count(match => match.Length > 0 && !IsIgnored(match.Value, validator.IgnoreListFinal));
                // The zero test keeps a MatchCount of 0 from passing when nothing matched. With
                // MatchCount 3, two hits give no result.
                if (occurrences == 0 || occurrences < validator.MatchCount)
                {
                    continue;
                }
                // Each context hit is rerun through the bare regex so the ignored domains apply to
                // the core value. Matches may therefore hold a different number of entries than
                // the count in the message.
                List<string> matches = validator.RegexValue.Value.Matches(text).Cast<Match>()
                    .Where(match => match.Length > 0 && !IsIgnored(bare.Match(match.Value).Value, validator.IgnoreListFinal))
                    .Select(match => match.Value.Trim())
                    .ToList();

                results.Add(new SearchResults
                {
                    Key = rule.Key,
                    Matches = matches,
                    isError = validator.ValidateAsError,
                    isFourEyeCheck = validator.FourEyeCheck,
                    ShowResults = validator.ShowResultsOnUI,
                    Color = validator.HighlightColor,
                    fileName = fileName,
                    ErrorString = BuildMessage(rule.Key, validator, occurrences, section, languageCulture, resourceManager)
                });
            }
            return results;
        }

        /// <summary>
        /// Whether the text names the company, one of the recipients, or an address in a recipient's domain
        /// </summary>
        protected static void CheckContent(string text, string companyName, List<string> allRecipients, out bool containsCompanyName, out bool containsSameDomainEmailAddresses, out bool containsRecipientEmailAddresses)
        {
            text = text ?? string.Empty;
            // Recipients are trimmed and lower-cased once, and blank ones are dropped.
            List<string> recipients = (allRecipients ?? new List<string>()).Where(recipient => !string.IsNullOrWhiteSpace(recipient)).Select(recipient => recipient.Trim().ToLower()).ToList();
            // The domain is the text after the first '@'. A recipient with no '@' adds no domain
            // but still counts in the recipient check.
            List<string> recipientDomains = recipients.Where(recipient => recipient.Contains('@')).Select(recipient => recipient.Split('@')[1]).Distinct().ToList();

            // This is a plain substring test, so the name also hits inside longer words.
            containsCompanyName = !string.IsNullOrWhiteSpace(companyName) && text.IndexOf(companyName.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
            containsRecipientEmailAddresses = recipients.Any(recipient => text.IndexOf(recipient, StringComparison.OrdinalIgnoreCase) >= 0);
            containsSameDomainEmailAddresses = EmailAddress.Matches(text).Cast<Match>()
                .Any(address => recipientDomains.Contains(address.Value.Split('@')[1].ToLower()));
        }

        private static bool IsIgnored(string match, List<string> ignoredDomains)
        {
            if (ignoredDomains == null)
            {
                return false;
            }
            string value = match.Trim().ToLower();
            return ignoredDomains.Where(domain => !string.IsNullOrWhiteSpace(domain)).Select(domain => domain.Trim().ToLower())
                .Any(domain => value == domain || value.EndsWith("@" + domain) || value.EndsWith("." + domain));
        }

        private static string BuildMessage(string key, RegexValidator validator, int count, string section, string languageCulture, EVTResourceManager resourceManager)
        {
            // A four-eye check outranks an error, and an error outranks a warning. The key becomes
            // e.g. "ErrorMessage_BodySearch".
            string kind = validator.FourEyeCheck ? "FourEyeCheckMessage_" : validator.ValidateAsError ? "ErrorMessage_" : "WarningMessage_";
            string rule = Translate(() => resourceManager.CheckRegexKey(key, languageCulture), key);
            // The message reads "<section message> Found 3 Occurrences of <rule>", with each part
            // translated or left as its fallback.
            return Translate(() => resourceManager.GetTranslatedText(kind + section, languageCulture), kind + section) + " "
                + Translate(() => resourceManager.GetTranslatedText("Label_Found", languageCulture), "Found") + " " + count + " "
                + Translate(() => resourceManager.GetTranslatedText("Label_OccurrencesOf", languageCulture), "Occurrences of") + " " + rule;
        }

        /// <summary>
        /// The translated text, or the fallback when the language pack has none (e.g. a client's own regex name)
        /// </summary>
        private static string Translate(Func<string> translate, string fallback)
        {
            try
            {
                // A missing key may come back null or throw. Both give the fallback, so one bad
                // key never drops the result.
                return translate() ?? fallback;
            }
            catch (Exception)
            {
                return fallback;
            }
        }
    }
}
