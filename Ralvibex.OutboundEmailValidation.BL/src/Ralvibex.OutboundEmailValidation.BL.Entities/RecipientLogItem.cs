/*
 * Holds the result of checking one recipient: plain and advanced-search error, warning and
 * four-eye-check lists, plus flags for catalog membership, exact match and pre-checking.
 */
using System.Collections.Generic;

namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// Holder class for Recipient And associated Validation
    /// </summary>
    public class RecipientLogItem
    {
        public string Domain { get; set; }
        public List<string> ErrorList { get; set; }
        public List<string> WarningList { get; set; }
        public List<string> FourEyeCheckList { get; set; }
        public List<string> AdvanceSErrorList { get; set; }
        public List<string> AdvanceSWarningList { get; set; }
        public List<string> AdvanceSFourEyeCheck { get; set; }
        public bool IsRecipientFoundInCatalog { get; set; }
        public bool ExactMatch { get; set; }
        public bool IsPreChecked { get; set; }

        /// <summary>
        /// The six lists start empty so messages can be added at once; Domain stays null and the
        /// three flags false until set.
        /// </summary>
        public RecipientLogItem()
        {
            ErrorList = new List<string>();
            WarningList = new List<string>();
            FourEyeCheckList = new List<string>();
            AdvanceSWarningList = new List<string>();
            AdvanceSErrorList = new List<string>();
            AdvanceSFourEyeCheck = new List<string>();
        }
    }
}
