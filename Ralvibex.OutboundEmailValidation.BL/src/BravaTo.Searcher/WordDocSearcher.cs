/*
 * Turns a .docx file, or an email body given either as a .docx path or as HTML, into plain text
 * and passes it to the base class's SearchText. For the body, CheckContent first works out the
 * company-name and address flags. A .docx is opened read-only and its text is its paragraphs, one
 * per line. HTML is converted with regex replacements and then entity-decoded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using BravaTo.LanguagePack;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace BravaTo.Searcher
{
    /// <summary>
    /// Searches Word documents (.docx) and the email body, given as a .docx file or as HTML
    /// </summary>
    public class WordDocSearcher : DocumentSearcher
    {
        /// <summary>
        /// Searches the .docx at filePath; a password-protected document cannot be read, so it gives no results
        /// </summary>
        public List<SearchResults> PerformWordSearch(string filePath, List<KeyValuePair<string, RegexValidator>> regexValues, List<PrecheckDetails> precheckDetails, string companyName, List<string> allRecipients,
            bool byPassAttachmentOnCompanyName, ref bool containsCompanyName, ref bool containsSameDomainEmailAddresses, ref bool containsRecipientEmailAddresses, string languageCulture, EVTResourceManager resourceManager, SearchValidator searchValidator, bool isPasswordProtected)
        {
            // The ref flags are left untouched here, so the caller keeps whatever values it passed
            // in.
            if (isPasswordProtected)
            {
                return new List<SearchResults>();
            }
            // Hands off to the overload without isPasswordProtected, which takes the same
            // arguments.
            return PerformWordSearch(filePath, regexValues, precheckDetails, companyName, allRecipients, byPassAttachmentOnCompanyName,
                ref containsCompanyName, ref containsSameDomainEmailAddresses, ref containsRecipientEmailAddresses, languageCulture, resourceManager, searchValidator);
        }

        /// <summary>
        /// Searches the email body: htmlText is the path of a .docx made from the body, or the body's HTML itself
        /// </summary>
        public List<SearchResults> PerformWordSearchBody(string htmlText, List<KeyValuePair<string, RegexValidator>> regexValues, List<PrecheckDetails> precheckDetails, string companyName, List<string> allRecipients,
            bool byPassAttachmentOnCompanyName, out bool containsCompanyName, out bool containsSameDomainEmailAddresses, out bool containsRecipientEmailAddresses, string languageCulture, EVTResourceManager resourceManager, SearchValidator searchValidator)
        {
            // Examples: " C:\tmp\body.docx " counts as a document if the trimmed path exists.
            // "<p>Hi</p>" contains '<', so it is treated as HTML.
            bool isDocument = IsDocumentPath(htmlText);
            string text = isDocument ? ExtractText(htmlText.Trim()) : HtmlToText(htmlText);
            // This runs on both paths, so the three out flags are always assigned before the
            // search starts.
            CheckContent(text, companyName, allRecipients, out containsCompanyName, out containsSameDomainEmailAddresses, out containsRecipientEmailAddresses);
            // Only a real document passes its trimmed path along. HTML passes null, the same as a
            // subject search.
            return SearchText(text, isDocument ? htmlText.Trim() : null, regexValues, BodySection, languageCulture, resourceManager);
        }

        /// <summary>
        /// The document's paragraphs (tables' included), one a line
        /// </summary>
        protected internal override string ExtractText(string filePath)
        {
            using (WordprocessingDocument document = WordprocessingDocument.Open(filePath, false))
            {
                // A package missing its main part, document or body gives an empty string and no
                // exception.
                Body body = document.MainDocumentPart?.Document?.Body;
                // Descendants reaches paragraphs nested in tables, in document order. Headers and
                // footers sit in other parts and are not included.
                return body == null ? string.Empty : string.Join("\n", body.Descendants<Paragraph>().Select(paragraph => paragraph.InnerText));
            }
        }

        private static bool IsDocumentPath(string value)
        {
            // The checks short-circuit, so File.Exists runs only for a non-blank string with no
            // invalid path characters, no '<' and a .docx ending. The ending test ignores case, so
            // "Body.DOCX" qualifies.
            return !string.IsNullOrWhiteSpace(value) && value.IndexOfAny(Path.GetInvalidPathChars()) < 0 && !value.Contains("<")
                && value.Trim().EndsWith(".docx", System.StringComparison.OrdinalIgnoreCase) && File.Exists(value.Trim());
        }

        private static string HtmlToText(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return string.Empty;
            }
            // Script, style and head blocks are removed along with their content. The \1
            // back-reference makes the closing tag match the opening name, and Singleline lets a
            // block span several lines.
            string text = Regex.Replace(html, @"<(script|style|head)[^>]*>.*?</\1\s*>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Line breaks and closing block tags become newlines so paragraphs stay apart. For
            // example, "<p>A</p><p>B</p>" becomes "<p>A\n<p>B\n".
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|li|tr|h[1-6])\s*>", "\n", RegexOptions.IgnoreCase);
            // Any remaining tag becomes a space so that neighbouring words don't merge. Continuing
            // the example, the result is " A\n B\n".
            text = Regex.Replace(text, @"<[^>]+>", " ");
            // Entities are decoded last, so "&lt;b&gt;" ends up as text "<b>" instead of being
            // removed as a tag.
            return WebUtility.HtmlDecode(text);
        }
    }
}
