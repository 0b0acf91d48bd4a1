/*
 * Holds one search word and its matching options, on top of the reporting settings it inherits
 * from SearchRule.
 */
namespace BravaTo.Searcher
{
    /// <summary>
    /// One configured search word
    /// </summary>
    public class WordValidator : SearchRule
    {
        public string Word { get; set; }

        public bool MatchCase { get; set; }

        public bool MatchWholeWord { get; set; }

        public bool StartsWith { get; set; }

        public bool EndsWith { get; set; }
    }
}
