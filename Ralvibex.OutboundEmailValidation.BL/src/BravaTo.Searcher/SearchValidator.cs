using System.Collections.Generic;

namespace BravaTo.Searcher
{
    /// <summary>
    /// Text-search settings of one section (Subject, Body or Attachment)
    /// </summary>
    public class SearchValidator
    {
        public string Type { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// RecipientData and the two lists start non-null. RegexValues has no default, and
        /// SearchText treats null as no rules.
        /// </summary>
        public RecipientData RecipientData { get; set; } = new RecipientData();

        public List<WordValidator> WordValidators { get; set; } = new List<WordValidator>();

        public List<RegexValidator> RegexValidators { get; set; } = new List<RegexValidator>();

        /// <summary>
        /// The prepared regexes, keyed by rule name (see EmailWordSearchManager.GetRegExObjects)
        /// </summary>
        public List<KeyValuePair<string, RegexValidator>> RegexValues { get; set; }

        public AdvanceSearchValidator AdvanceSearchValidator { get; set; }
    }
}
