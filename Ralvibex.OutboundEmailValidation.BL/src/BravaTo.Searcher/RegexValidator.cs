using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BravaTo.Searcher
{
    /// <summary>
    /// One configured search regex, or a search word turned into one
    /// </summary>
    public class RegexValidator : SearchRule
    {
        /// <summary>
        /// The rule name and the regex to run (with its surrounding-text context when SurroundedText is set)
        /// </summary>
        public KeyValuePair<string, Regex> RegexValue { get; set; }

        /// <summary>
        /// The bare regex, without surrounding-text context
        /// </summary>
        public KeyValuePair<string, Regex> OriginalRegexValue { get; set; }

        /// <summary>
        /// The number of matches a text must hold before the rule hits (0 or 1: any match)
        /// </summary>
        public int MatchCount { get; set; }

        public string ReplacementPattern { get; set; }

        /// <summary>
        /// Domains whose matches are dropped
        /// </summary>
        public List<string> IgnoreListFinal { get; set; }
    }
}
