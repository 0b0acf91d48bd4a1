/*
 * Checks outbound email content (attachment files, the HTML body and the subject) against
 * configured regex and word rules, and returns the hits as SearchResults lists. Attachments are
 * copied into a SearchResults folder beside the source file, and the copy is handed to a
 * format-specific searcher chosen by extension. Body and subject searches first turn the
 * validator's rules into compiled regexes through GetRegExObjects, which uses BuildRegex for regex
 * rules and BuildRegexFromWord for word rules. Both builders fold an optional semicolon-separated
 * ignore list into a negative lookahead and record the ignored domains on the rule. Every public
 * method catches its own exceptions, logs them through the shared errorLogger, and returns null
 * instead of throwing.
 */
using BravaTo.EventLogger;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BravaTo.LanguagePack;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Stateless apart from the logger, so one instance can serve attachment, body and subject
    /// searches in any order; the regex builders work only on the objects passed to them.
    /// </summary>
    public class EmailWordSearchManager : IEmailWordSearchManager
    {
        #region Declarations
        /// <summary>
        /// One logger instance is shared by every method's catch block; each failure is written
        /// there before the method returns null or falls through.
        /// </summary>
        private ErrorLogger errorLogger = new ErrorLogger();

        #endregion

        #region Public

        /// <summary>
        /// Returns the searcher's results for .docx, .pptx, .xlsx, .txt or .pdf files whose
        /// extension is also in textSearchExtensions, and null in all other cases. newFilePath
        /// receives the path of the working copy, or an empty string when no search was set up. The
        /// three flags are passed by ref into the searcher, so they end up with whatever it sets.
        /// They stay false when no searcher runs.
        /// </summary>
        public List<SearchResults> AttachmentSearchManager(SearchValidator attachmentSearchValidator, string filePath, List<string> textSearchExtensions, out string newFilePath, List<PrecheckDetails> precheckDetails, string CompanyName, List<string> AllRecipients,
            bool ByPassAttachmentOnCompanyName, out bool ContainsCompanyName, out bool ContainsSameDomainEmailAddresses, out bool ContainsRecipientEmailAddresses, string languageCulture, EVTResourceManager resourceManager, SearchValidator searchValidator, bool isPasswordProtected)
        {
            // Out parameters must be assigned on every path; clearing them first means unsupported
            // files and exceptions report false for all three flags.
            ContainsCompanyName = false;
            ContainsRecipientEmailAddresses = false;
            ContainsSameDomainEmailAddresses = false;
            try
            {
                FileInfo fileInfo = new FileInfo(filePath);
                // FileInfo.Extension keeps the leading dot, so Substring(1) strips it and ToLower
                // normalises it. "Report.DOCX" is checked as "docx", so textSearchExtensions must
                // hold lowercase entries without dots. The empty-extension guard comes first
                // because Substring(1) on an empty string would throw.
                if (!string.IsNullOrEmpty(fileInfo.Extension) && textSearchExtensions.Contains(fileInfo.Extension.Substring(1).ToLower()))
                {
                    DirectoryInfo tempDir;

                    // The SearchResults subfolder sits next to the attachment and is created on
                    // first use; later calls reuse it.
                    if (!Directory.Exists(fileInfo.Directory.FullName + "\\SearchResults"))
                        tempDir = Directory.CreateDirectory(fileInfo.Directory.FullName + "\\SearchResults");
                    else tempDir = new DirectoryInfo(fileInfo.Directory.FullName + "\\SearchResults");

                    string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileInfo.FullName);
                    // Example: C:\mail\Report.docx becomes
                    // C:\mail\SearchResults\Report_SearchResult.docx, keeping the original
                    // extension so the format checks below still apply to the copy.
                    newFilePath = tempDir.FullName + "\\" + fileNameWithoutExtension + "_SearchResult" + fileInfo.Extension;

                    // Overwrite is true, so a copy left by an earlier search of a file with the
                    // same name is replaced. Every searcher below receives this copy's path, not
                    // the original's.
                    fileInfo.CopyTo(newFilePath, true);
                    // Attachment rules are used exactly as stored on attachmentSearchValidator;
                    // they are not rebuilt through GetRegExObjects here, unlike the body and
                    // subject paths.
                    var regexValues = attachmentSearchValidator.RegexValues;

                    #region DocumentSearch

                    // These format checks are case-insensitive, while the whitelist check above
                    // relies on lowercasing. The first matching format returns immediately, so at
                    // most one searcher runs per file. Only the Word searcher takes the extra
                    // trailing false argument.
                    if (fileInfo.Extension.EndsWith(".docx", StringComparison.OrdinalIgnoreCase))
                    {
                        WordDocSearcher wordDocSearcher = new WordDocSearcher();
                        return wordDocSearcher.PerformWordSearch(newFilePath, regexValues, precheckDetails, CompanyName, AllRecipients,
                            ByPassAttachmentOnCompanyName, ref ContainsCompanyName, ref ContainsSameDomainEmailAddresses,
                            ref ContainsRecipientEmailAddresses, languageCulture, resourceManager, searchValidator, false);
                    }

                    #endregion

                    #region PowerPointSearch

                    if (fileInfo.Extension.EndsWith(".pptx", StringComparison.OrdinalIgnoreCase))
                    {
                        PPTDocSearcher pptWordSearcher = new PPTDocSearcher();
                        return pptWordSearcher.PerformWordSearch(newFilePath, regexValues, precheckDetails, CompanyName, AllRecipients,
                            ByPassAttachmentOnCompanyName, ref ContainsCompanyName, ref ContainsSameDomainEmailAddresses,
                            ref ContainsRecipientEmailAddresses, languageCulture, resourceManager, searchValidator);
                    }

                    #endregion

                    #region SpreadSheetSearch

                    if (fileInfo.Extension.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
                    {
                        ExcelDocSearcher excelDocSearcher = new ExcelDocSearcher();
                        return excelDocSearcher.PerformWordSearch(newFilePath, regexValues, precheckDetails, CompanyName, AllRecipients,
                            ByPassAttachmentOnCompanyName, ref ContainsCompanyName, ref ContainsSameDomainEmailAddresses,
                            ref ContainsRecipientEmailAddresses, languageCulture, resourceManager, searchValidator);
                    }
                    #endregion

                    #region TextSearch

                    if (fileInfo.Extension.EndsWith(".txt", StringComparison.OrdinalIgnoreCase))
                    {
                        FreeTextSearcher freeTextSearcher = new FreeTextSearcher();
                        return freeTextSearcher.PerformWordSearch(newFilePath, regexValues, precheckDetails, CompanyName, AllRecipients,
                            ByPassAttachmentOnCompanyName, ref ContainsCompanyName, ref ContainsSameDomainEmailAddresses,
                            ref ContainsRecipientEmailAddresses, languageCulture, resourceManager, searchValidator);
                    }
                    #endregion

                    #region XDPSearch

                    if (fileInfo.Extension.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        PDFDocSearcher pdfDocSearcher = new PDFDocSearcher();
                        return pdfDocSearcher.PerformWordSearch(newFilePath, regexValues, precheckDetails, CompanyName, AllRecipients,
                            ByPassAttachmentOnCompanyName, ref ContainsCompanyName, ref ContainsSameDomainEmailAddresses,
                            ref ContainsRecipientEmailAddresses, languageCulture, resourceManager, searchValidator);
                    }
                    #endregion

                    // Reached when the extension is whitelisted but is none of the five handled
                    // formats. The copy has already been made and newFilePath still points to it,
                    // yet the result is null.
                    return null;
                }
                else
                {
                    // Extensions not on the whitelist, or files without an extension, are skipped
                    // without copying anything.
                    newFilePath = string.Empty;
                    return null;
                }
            }
            catch (Exception ex)
            {
                // On any failure, including a failed copy or a searcher exception, newFilePath is
                // reset to empty even if the copy already exists on disk.
                newFilePath = string.Empty;
                errorLogger.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Builds the key/regex pairs that the body and subject searchers consume. Regex rules are
        /// keyed by their existing RegexValue key, and word rules by a generated label. Disabled
        /// rules are skipped, a null validator yields an empty list, and an exception yields null.
        /// BuildRegex rewrites each regex rule in place, so the listed validators are the same
        /// objects as those in searchValidator.RegexValidators. If a builder fails, its entry holds
        /// a null validator.
        /// </summary>
        public List<KeyValuePair<string, RegexValidator>> GetRegExObjects(SearchValidator searchValidator, RecipientData recipientData)
        {
            try
            {
                List<KeyValuePair<string, RegexValidator>> regexes = new List<KeyValuePair<string, RegexValidator>>();
                if (searchValidator != null)
                {
                    foreach (RegexValidator regexValue in searchValidator.RegexValidators)
                    {
                        // Regex rules come first and word rules after, each group in its stored
                        // order; the searchers receive them in that order.
                        if (regexValue.isEnabled)
                            regexes.Add(new KeyValuePair<string, RegexValidator>(regexValue.RegexValue.Key, BuildRegex(regexValue, recipientData)));
                    }
                    foreach (var wordValidator in searchValidator.WordValidators)
                    {
                        // Example: an enabled word rule for "Secret" is keyed "Word Search-
                        // (Secret)", while the regex itself is keyed by the raw word inside
                        // BuildRegexFromWord.
                        if (wordValidator.isEnabled)
                            regexes.Add(new KeyValuePair<string, RegexValidator>("Word Search- (" + wordValidator.Word + ")", BuildRegexFromWord(wordValidator, recipientData)));
                    }
                }
                return regexes;
            }
            catch (Exception exc)
            {
                errorLogger.LogException(exc);
                return null;
            }
        }

        /// <summary>
        /// Replaces w.RegexValue with a case-insensitive, multiline regex built from the rule's
        /// current pattern text, and returns the same object; null on exception. The pattern is
        /// wrapped in word boundaries, optionally preceded by the ignore lookahead, and optionally
        /// surrounded by context groups when SurroundedText is set.
        /// </summary>
        public RegexValidator BuildRegex(RegexValidator w, RecipientData recipientData)
        {
            try
            {
                // An empty ignoreList selects the branches below that add no lookahead; it stays
                // empty when the rule has no IgnoreList.
                string ignoreList = string.Empty;
                if (!string.IsNullOrEmpty(w.IgnoreList))
                {
                    // Entries are split on ';' but not trimmed, so "from; to" treats " to" as a
                    // literal address rather than the To recipients. The tokens from, to, cc and
                    // bcc are matched case-insensitively and expand to the message's addresses;
                    // anything else is used as written, lowercased.
                    var ignoredList = w.IgnoreList.Split(';').ToList();
                    List<string> emails = new List<string>();
                    List<string> domains = new List<string>();
                    foreach (var item in ignoredList)
                    {
                        switch (item.ToLower())
                        {
                            case "from":
                                // Each address is regex-escaped so dots and plus signs match
                                // literally, and prefixed with the inline (?i) flag so the
                                // lookahead ignores case even when the main regex does not. Its
                                // domain is collected separately.
                                emails.Add("(?i)" + Regex.Escape(recipientData.EmailFrom));
                                domains.Add(GetEmailDomain(recipientData.EmailFrom));
                                break;
                            case "to":
                                // Every To recipient contributes both its escaped address and its
                                // domain; duplicates are allowed here and removed from the domain
                                // list afterwards.
                                foreach (var it in recipientData.RecipientTo)
                                {
                                    domains.Add(GetEmailDomain(it));
                                    emails.Add("(?i)" + Regex.Escape(it));
                                }
                                break;
                            case "cc":
                                foreach (var it in recipientData.RecipientCC)
                                {
                                    domains.Add(GetEmailDomain(it));
                                    emails.Add("(?i)" + Regex.Escape(it));
                                }
                                break;
                            case "bcc":
                                foreach (var it in recipientData.RecipientBCC)
                                {
                                    domains.Add(GetEmailDomain(it));
                                    emails.Add("(?i)" + Regex.Escape(it));
                                }
                                break;
                            default:
                                // Literal entries may be full addresses or bare domains.
                                // "partner.com" has no '@', so it is kept whole as the domain and
                                // becomes the pattern (?i)partner\.com.
                                domains.Add(GetEmailDomain(item.ToLower()));
                                emails.Add("(?i)" + Regex.Escape(item.ToLower()));
                                break;
                        }
                    }
                    ignoreList = "(?!\\S*(?:" + string.Join("|", emails.ToArray()) + "))";
                    w.IgnoreListFinal = domains;
                    // Distinct uses ordinal equality, so "X.com" and "x.com" would both stay;
                    // literal entries are lowercased, but addresses taken from recipientData are
                    // not.
                    w.IgnoreListFinal = w.IgnoreListFinal.Distinct().ToList();
                }
                var runRegex = string.Empty;
                // Both branches read the same pattern text, so MatchCount does not change the
                // regex built here.
                if (w.MatchCount > 0)
                {
                    runRegex = w.RegexValue.Value.ToString();
                }
                else
                {
                    runRegex = w.RegexValue.Value.ToString();
                }

                // With SurroundedText, the main regex also captures up to SurroundedCount words on
                // either side. OriginalRegexValue keeps the same rule without that context. Only
                // this branch sets OriginalRegexValue.
                if (w.SurroundedText)
                {
                    // Each repetition matches a token of letters, digits and listed punctuation
                    // plus trailing separators. Both parts may be empty, so {2} accepts zero to
                    // two words of context, not exactly two. Example: with count 1 around "card",
                    // the text "my card no" can match as "my card no".
                    var surroundedTextBefore = @"([\-'’()<>/.,@!#*&@:A-Z0-9a-z]*[\s\-'’()<>/.,@!#*&@:]*){" + w.SurroundedCount + @"}";
                    var surroundedtextAfter = @"([\s\-'’()<>/.,@!#*&@:]*[\-'’()<>/.,@!#*&@:A-Z0-9a-z]*){" + w.SurroundedCount + @"}";

                    if (string.IsNullOrEmpty(ignoreList))
                    {
                        // The pattern built on the first call is the base for the surrounded
                        // version on the next line, so both share the same boundaries and options.
                        w.OriginalRegexValue = new KeyValuePair<string, Regex>(w.RegexValue.Key, new Regex(@"\b" + runRegex + @"\b", RegexOptions.IgnoreCase | RegexOptions.Multiline));
                        w.RegexValue = new KeyValuePair<string, Regex>(w.RegexValue.Key, new Regex(surroundedTextBefore + @"\b" + runRegex + @"\b" + surroundedtextAfter, RegexOptions.IgnoreCase | RegexOptions.Multiline));
                    }
                    else
                    {
                        // The lookahead is placed right after the opening \b so that it tests from
                        // the start of the core match, not from the start of the leading context.
                        w.OriginalRegexValue = new KeyValuePair<string, Regex>(w.RegexValue.Key, new Regex(@"\b" + ignoreList + runRegex + @"\b", RegexOptions.IgnoreCase | RegexOptions.Multiline));
                        w.RegexValue = new KeyValuePair<string, Regex>(w.RegexValue.Key, new Regex(surroundedTextBefore + @"\b" + ignoreList + runRegex + @"\b" + surroundedtextAfter, RegexOptions.IgnoreCase | RegexOptions.Multiline));
                    }
                }                
                else
                {
                    if (string.IsNullOrEmpty(ignoreList))
                    {
                        // Without surrounding text, only RegexValue is replaced. Regex rules are
                        // always case-insensitive here, whatever their source pattern specifies.
                        w.RegexValue = new KeyValuePair<string, Regex>(w.RegexValue.Key, new Regex(@"\b" + runRegex + @"\b", RegexOptions.IgnoreCase | RegexOptions.Multiline));
                    }
                    else
                    {
                        w.RegexValue = new KeyValuePair<string, Regex>(w.RegexValue.Key, new Regex(@"\b" + ignoreList + runRegex + @"\b", RegexOptions.IgnoreCase | RegexOptions.Multiline));
                    }
                }

                return w;
            }
            catch (Exception ex)
            {
                errorLogger.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Creates a new RegexValidator from a word rule, leaving the WordValidator itself
        /// unchanged. Display and handling flags are copied across, MatchCount is 0 and
        /// ReplacementPattern is empty. The regex key is the raw word, and the pattern is chosen
        /// from MatchWholeWord, StartsWith, EndsWith and MatchCase. Returns null on exception.
        /// </summary>
        public RegexValidator BuildRegexFromWord(WordValidator w, RecipientData recipientData)
        {
            try
            {
                RegexValidator regexValidator = new RegexValidator();
                regexValidator.FourEyeCheck = w.FourEyeCheck;
                regexValidator.isEnabled = w.isEnabled;
                regexValidator.MatchCount = 0;
                regexValidator.ReplacementPattern = string.Empty;
                regexValidator.ShowResultsOnUI = w.ShowResultsOnUI;
                regexValidator.ReplacementText = w.ReplacementText;
                regexValidator.ValidateAsError = w.ValidateAsError;
                regexValidator.HighlightColor = w.HighlightColor;
                regexValidator.HighlightText = w.HighlightText;
                regexValidator.SurroundedCount = w.SurroundedCount;
                regexValidator.SurroundedText = w.SurroundedText; string ignoreList = string.Empty;
                // The word is escaped so it matches literally: "a.b" becomes a\.b and does not
                // match "axb".
                string word = Regex.Escape(w.Word);
                // Same ignore-list expansion as in BuildRegex, with the same tokens, lookahead
                // shape and empty-list behaviour; the distinct domains go onto the new validator,
                // not the word rule.
                if (!string.IsNullOrEmpty(w.IgnoreList))
                {
                    var ignoredList = w.IgnoreList.Split(';').ToList();
                    List<string> emails = new List<string>();
                    List<string> domains = new List<string>();
                    foreach (var item in ignoredList)
                    {
                        switch (item.ToLower())
                        {
                            case "from":
                                emails.Add("(?i)" + Regex.Escape(recipientData.EmailFrom));
                                domains.Add(GetEmailDomain(recipientData.EmailFrom));
                                break;
                            case "to":
                                foreach (var it in recipientData.RecipientTo)
                                {
                                    domains.Add(GetEmailDomain(it));
                                    emails.Add("(?i)" + Regex.Escape(it));
                                }
                                break;
                            case "cc":
                                foreach (var it in recipientData.RecipientCC)
                                {
                                    domains.Add(GetEmailDomain(it));
                                    emails.Add("(?i)" + Regex.Escape(it));
                                }
                                break;
                            case "bcc":
                                foreach (var it in recipientData.RecipientBCC)
                                {
                                    domains.Add(GetEmailDomain(it));
                                    emails.Add("(?i)" + Regex.Escape(it));
                                }
                                break;
                            default:
                                domains.Add(GetEmailDomain(item.ToLower()));
                                emails.Add("(?i)" + Regex.Escape(item.ToLower()));
                                break;
                        }
                    }
                    ignoreList = "(?!\\S*(?:" + string.Join("|", emails.ToArray()) + "))";
                    regexValidator.IgnoreListFinal = domains;
                    regexValidator.IgnoreListFinal = regexValidator.IgnoreListFinal.Distinct().ToList();
                }
                // The branch order sets precedence. MatchWholeWord wins over StartsWith and
                // EndsWith, both flags together require the word at each end, and then StartsWith
                // or EndsWith alone is checked. MatchCase decides whether IgnoreCase is added. If
                // none of MatchWholeWord, StartsWith or EndsWith is set, no branch assigns
                // RegexValue.
                if (w.SurroundedText)
                {
                    // These are the same context fragments as in BuildRegex, so SurroundedCount
                    // has the same zero-to-N meaning for word rules.
                    var surroundedText = @"([\-'’()<>/.,@!#*&@:A-Z0-9a-z]*[\s\-'’()<>/.,@!#*&@:]*){" + w.SurroundedCount + @"}";
                    var surroundedTextAfter = @"([\s\-'’()<>/.,@!#*&@:]*[\-'’()<>/.,@!#*&@:A-Z0-9a-z]*){" + w.SurroundedCount + @"}";

                    if (string.IsNullOrEmpty(ignoreList))
                    {
                        // The whole-word pattern is the escaped word between word boundaries, so
                        // "pay" does not match inside "payroll".
                        if (w.MatchWholeWord && w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + word + @"\b" + surroundedTextAfter, RegexOptions.Multiline));
                        }
                        else if (w.MatchWholeWord && !w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + word + @"\b" + surroundedTextAfter, RegexOptions.IgnoreCase | RegexOptions.Multiline));
                        }
                        else if (!w.MatchWholeWord && w.StartsWith && w.EndsWith && w.MatchCase)
                        { regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + word + @"\S*" + word + @"\b" + surroundedTextAfter, RegexOptions.Multiline)); }
                        else if (!w.MatchWholeWord && w.StartsWith && w.EndsWith && !w.MatchCase)
                        { regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + word + @"\S*" + word + @"\b" + surroundedTextAfter, RegexOptions.IgnoreCase | RegexOptions.Multiline)); }
                        else if (w.StartsWith && w.MatchCase)
                        { regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + word + @"\S*\b" + surroundedTextAfter, RegexOptions.Multiline)); }
                        else if (w.StartsWith && !w.MatchCase)
                        { regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + word + @"\S*\b" + surroundedTextAfter, RegexOptions.IgnoreCase | RegexOptions.Multiline)); }
                        else if (w.EndsWith && w.MatchCase)
                        { regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b\S*" + word + @"\b" + surroundedTextAfter, RegexOptions.Multiline)); }
                        else if (w.EndsWith && !w.MatchCase)
                        { regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b\S*" + word + @"\b" + surroundedTextAfter, RegexOptions.IgnoreCase | RegexOptions.Multiline)); }
                    }
                    else
                    {
                        // Same branch table with the ignore lookahead inserted after the opening
                        // boundary; for EndsWith it precedes the \S* prefix, so the
                        // ignored-address test covers the full token.
                        if (w.MatchWholeWord && w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + ignoreList + word + @"\b" + surroundedTextAfter, RegexOptions.Multiline));
                        }
                        else if (w.MatchWholeWord && !w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + ignoreList + word + @"\b" + surroundedTextAfter, RegexOptions.IgnoreCase | RegexOptions.Multiline));
                        }
                        else if (!w.MatchWholeWord && w.StartsWith && w.EndsWith && w.MatchCase)
                        { regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + ignoreList + word + @"\S*" + word + @"\b" + surroundedTextAfter, RegexOptions.Multiline)); }
                        else if (!w.MatchWholeWord && w.StartsWith && w.EndsWith && !w.MatchCase)
                        { regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + ignoreList + word + @"\S*" + word + @"\b" + surroundedTextAfter, RegexOptions.IgnoreCase | RegexOptions.Multiline)); }
                        else if (w.StartsWith && w.MatchCase)
                        { regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + ignoreList + word + @"\S*\b" + surroundedTextAfter, RegexOptions.Multiline)); }
                        else if (w.StartsWith && !w.MatchCase)
                        { regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + ignoreList + word + @"\S*\b" + surroundedTextAfter, RegexOptions.IgnoreCase | RegexOptions.Multiline)); }
                        else if (w.EndsWith && w.MatchCase)
                        { regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + ignoreList + @"\S*" + word + @"\b" + surroundedTextAfter, RegexOptions.Multiline)); }
                        else if (w.EndsWith && !w.MatchCase)
                        { regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(surroundedText + @"\b" + ignoreList + @"\S*" + word + @"\b" + surroundedTextAfter, RegexOptions.IgnoreCase | RegexOptions.Multiline)); }
                    }
                }
                else
                {
                    // Without surrounding context, the branch table below produces the bare
                    // patterns that the surrounded versions wrap.
                    if (string.IsNullOrEmpty(ignoreList))
                    {
                        // Whole-word case-sensitive: the rule "Pay" matches "Pay" but not "pay" or
                        // "PAY".
                        if (w.MatchWholeWord && w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + word + @"\b", RegexOptions.Multiline));
                        }
                        else if (w.MatchWholeWord && !w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + word + @"\b", RegexOptions.IgnoreCase | RegexOptions.Multiline));
                        }
                        else if (!w.MatchWholeWord && w.StartsWith && w.EndsWith && w.MatchCase)
                        {
                            // StartsWith plus EndsWith: the word, any non-whitespace, then the
                            // word again. "ab" matches "ab-x-ab" and also "abab", because \S* may
                            // be empty.
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + word + @"\S*" + word + @"\b", RegexOptions.Multiline));
                        }
                        else if (!w.MatchWholeWord && w.StartsWith && w.EndsWith && !w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + word + @"\S*" + word + @"\b", RegexOptions.IgnoreCase | RegexOptions.Multiline));
                        }
                        else if (w.StartsWith && w.MatchCase)
                        {
                            // StartsWith alone: for "pay", case-insensitive, the text "Payroll."
                            // matches "Payroll". \S* first takes "roll." and then backtracks to
                            // the word boundary before the dot.
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + word + @"\S*\b", RegexOptions.Multiline));
                        }
                        else if (w.StartsWith && !w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + word + @"\S*\b", RegexOptions.IgnoreCase | RegexOptions.Multiline));
                        }
                        else if (w.EndsWith && w.MatchCase)
                        {
                            // EndsWith alone: \S* extends left over the preceding characters of
                            // the token, so for "ware" the text "software" matches whole.
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b\S*" + word + @"\b", RegexOptions.Multiline));
                        }
                        else if (w.EndsWith && !w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b\S*" + word + @"\b", RegexOptions.IgnoreCase | RegexOptions.Multiline));
                        }
                    }
                    else
                    {
                        // Ignore-list versions of the table above. A token is skipped only when
                        // the lookahead sees an ignored address in the text starting at the match
                        // position.
                        if (w.MatchWholeWord && w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + ignoreList + word + @"\b", RegexOptions.Multiline));
                        }
                        else if (w.MatchWholeWord && !w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + ignoreList + word + @"\b", RegexOptions.IgnoreCase | RegexOptions.Multiline));
                        }
                        else if (!w.MatchWholeWord && w.StartsWith && w.EndsWith && w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + ignoreList + word + @"\S*" + word + @"\b", RegexOptions.Multiline));
                        }
                        else if (!w.MatchWholeWord && w.StartsWith && w.EndsWith && !w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + ignoreList + word + @"\S*" + word + @"\b", RegexOptions.IgnoreCase | RegexOptions.Multiline));
                        }
                        else if (w.StartsWith && w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + ignoreList + word + @"\S*\b", RegexOptions.Multiline));
                        }
                        else if (w.StartsWith && !w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + ignoreList + word + @"\S*\b", RegexOptions.IgnoreCase | RegexOptions.Multiline));
                        }
                        else if (w.EndsWith && w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + ignoreList + @"\S*" + word + @"\b", RegexOptions.Multiline));
                        }
                        else if (w.EndsWith && !w.MatchCase)
                        {
                            regexValidator.RegexValue = new KeyValuePair<string, Regex>(w.Word, new Regex(@"\b" + ignoreList + @"\S*" + word + @"\b", RegexOptions.IgnoreCase | RegexOptions.Multiline));
                        }
                    }
                }

                return regexValidator;
            }
            catch (Exception ex)
            {
                errorLogger.LogException(ex);
                return null;
            }
        }

        private string GetEmailDomain(string email)
        {
            if (!email.Contains('@'))
            {
                return email;
            }
            return email.Split('@')[1];
        }

        /// <summary>
        /// Builds the body regexes from bodySearchValidator and its RecipientData, then runs them
        /// over htmlText with the Word searcher's body routine. That routine sets the three flags
        /// directly as out parameters. On exception all three flags are false and the result is
        /// null.
        /// </summary>
        public List<SearchResults> BodySearchManager(SearchValidator bodySearchValidator, string body, string htmlText, List<PrecheckDetails> precheckDetails, string CompanyName, List<string> AllRecipients, bool ByPassAttachmentOnCompanyName,
            out bool ContainsCompanyName, out bool ContainsSameDomainEmailAddresses, out bool ContainsRecipientEmailAddresses, string languageCulture, EVTResourceManager resourceManager, SearchValidator searchValidator)
        {
            try
            {
                WmlToHTMLConverter wmlConverter = new WmlToHTMLConverter();
                // bodySearchValidator.RecipientData is read before GetRegExObjects can check for
                // null, so a null validator throws here and takes the catch path.
                List<KeyValuePair<string, RegexValidator>> regexValues = GetRegExObjects(bodySearchValidator, bodySearchValidator.RecipientData);
                WordDocSearcher wordDocSearcher = new WordDocSearcher();
                var searchResults = wordDocSearcher.PerformWordSearchBody(htmlText, regexValues, precheckDetails, CompanyName, AllRecipients,
                    ByPassAttachmentOnCompanyName, out ContainsCompanyName, out ContainsSameDomainEmailAddresses,
                    out ContainsRecipientEmailAddresses, languageCulture, resourceManager, bodySearchValidator);
                if (searchResults != null) return searchResults;
                return null;
            }
            catch (Exception ex)
            {
                WmlToHTMLConverter wmlConverter = new WmlToHTMLConverter();
                errorLogger.LogException(ex);
                // The searcher's out assignments may not have run before the exception, so all
                // three flags are set again here to satisfy definite assignment.
                ContainsCompanyName = false;
                ContainsSameDomainEmailAddresses = false;
                ContainsRecipientEmailAddresses = false;
                return null;
            }
        }
        /// <summary>
        /// Builds regexes from subjectSearchValidator the same way as for the body and runs them
        /// over the subject text with the free-text searcher's subject routine. Company-name and
        /// recipient flags play no part here. Returns null when anything throws, including a null
        /// subjectSearchValidator.
        /// </summary>
        public List<SearchResults> SubjectSearchManager(SearchValidator subjectSearchValidator, string subject, string languageCulture, EVTResourceManager resourceManager, SearchValidator searchValidator)
        {
            try
            {
                List<KeyValuePair<string, RegexValidator>> regexValues = GetRegExObjects(subjectSearchValidator, subjectSearchValidator.RecipientData);
                FreeTextSearcher freeTextSearcher = new FreeTextSearcher();
                return freeTextSearcher.PerformSubjectWordSearch(subject, regexValues, languageCulture, resourceManager, subjectSearchValidator);
            }
            catch (Exception ex)
            {
                errorLogger.LogException(ex);
                return null;
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Finds every match of matchPattern in text and records the count plus each match's index,
        /// length and value in a PatternOccurences object. An invalid pattern throws
        /// ArgumentException, which is logged.
        /// </summary>
        private void ExtractPatternOccurences(string text, string patternType, string matchPattern)
        {
            try
            {
                PatternOccurences patternOccurence = new PatternOccurences();
                // The pattern is trimmed and compiled with IgnorePatternWhitespace, so unescaped
                // spaces in it are ignored and '#' starts a comment: "a b" matches "ab", and a
                // literal space must be written as \s or "\ ".
                Regex regex = new Regex(matchPattern.Trim(), RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
                MatchCollection matches = regex.Matches(text);
                patternOccurence.Name = patternType;
                patternOccurence.Count = matches.Count;
                foreach (Match match in matches)
                {
                    patternOccurence.PatternMatches.Add(new PatternMatches() { Index = match.Index, Length = match.Length, Value = match.Value });
                }
            }
            catch (Exception ex)
            {
                errorLogger.LogException(ex);
            }
        }
        #endregion
    }
}
