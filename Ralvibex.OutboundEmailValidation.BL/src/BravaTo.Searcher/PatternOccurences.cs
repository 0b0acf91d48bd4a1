using System.Collections.Generic;

namespace BravaTo.Searcher
{
    /// <summary>
    /// The matches of one pattern in a text
    /// </summary>
    public class PatternOccurences
    {
        public string Name { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// Starts as an empty list, so adding needs no null check.
        /// </summary>
        public List<PatternMatches> PatternMatches { get; set; } = new List<PatternMatches>();
    }

    public class PatternMatches
    {
        public int Index { get; set; }

        public int Length { get; set; }

        public string Value { get; set; }
    }
}
