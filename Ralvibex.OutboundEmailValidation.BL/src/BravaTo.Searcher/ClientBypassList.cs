/*
 * Holds a client's bypass domains and email addresses, and a single advanced-match keyword with
 * its enabled and match-case flags.
 */
using System.Collections.Generic;

namespace BravaTo.Searcher
{
    public class ClientBypassList
    {
        public List<string> Domains { get; set; }

        public List<string> Emails { get; set; }
    }

    public class AdvanceMatchKeywordList
    {
        public bool Enabled { get; set; }

        public string Word { get; set; }

        public bool MatchCase { get; set; }
    }
}
