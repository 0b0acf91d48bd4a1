using System.Collections.Generic;

namespace BravaTo.Searcher
{
    /// <summary>
    /// Sender and recipients of the email, used by the search rules' ignore lists
    /// </summary>
    public class RecipientData
    {
        public string EmailFrom { get; set; }

        /// <summary>
        /// These lists have no default and may be null, unlike SearchValidator.RecipientData.
        /// </summary>
        public List<string> RecipientTo { get; set; }

        public List<string> RecipientCC { get; set; }

        public List<string> RecipientBCC { get; set; }
    }
}
