/*
 * Reads a subject line or a whole .txt file as plain text and hands it to the base class's
 * SearchText, which produces the results.
 */
using System.Collections.Generic;
using System.IO;
using BravaTo.LanguagePack;

namespace BravaTo.Searcher
{
    /// <summary>
    /// Searches plain text: .txt attachments and the subject
    /// </summary>
    public class FreeTextSearcher : DocumentSearcher
    {
        public List<SearchResults> PerformSubjectWordSearch(string subject, List<KeyValuePair<string, RegexValidator>> regexValues, string languageCulture, EVTResourceManager resourceManager, SearchValidator searchValidator)
        {
            // A subject has no file behind it, so null goes where a file path would, and
            // SubjectSection marks the section being searched.
            return SearchText(subject, null, regexValues, SubjectSection, languageCulture, resourceManager);
        }

        protected internal override string ExtractText(string filePath)
        {
            return File.ReadAllText(filePath);
        }
    }
}
