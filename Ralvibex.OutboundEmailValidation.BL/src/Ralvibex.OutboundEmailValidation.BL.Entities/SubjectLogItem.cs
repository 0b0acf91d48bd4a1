/*
 * Holds the result of checking a subject line: plain and advanced-search errors and warnings,
 * four-eye-check, success and inspect-manually lists, and the lookup counts, target search text
 * and reference values gathered during an advanced search.
 */
using System.Collections.Generic;

namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// Holder class for Subject And associated Validation
    /// </summary>
    public class SubjectLogItem
    {
        public string Domain { get; set; }
        public List<string> ErrorList { get; set; }
        public List<string> SuccessList { get; set; }
        public List<string> WarningList { get; set; }
        public List<string> FourEyeCheckList { get; set; }
        public bool IsPreChecked { get; set; }
        /// <summary>
        /// Added for Advance Search 2.0 phase
        /// </summary>
        public List<string> AdvanceSErrorList { get; set; }
        public List<string> InspectManuallyList { get; set; }
       /// <summary>
       /// Added for Advance Search 2.0 phase
       /// </summary>
        public List<string> AdvanceSWarningList { get; set; }
        public List<string> AdvanceFourEyeCheckList { get; set; }

        public int CountLookUpValues { get; set; }
        public int OccuranceOfLookUpValues { get; set; }
        public int UniqueReferenceValues { get; set; }
        public string TargetSearch { get; set; }
        public List<string> ReferenceValues { get; set; }



        /// <summary>
        /// All nine lists, ReferenceValues included, start empty, so a new item reports no
        /// messages; Domain and TargetSearch start null, the three counts 0 and IsPreChecked false.
        /// </summary>
        public SubjectLogItem()
        {
            ErrorList = new List<string>();
            WarningList = new List<string>();
            FourEyeCheckList = new List<string>();
            AdvanceSWarningList = new List<string>();
            AdvanceSErrorList = new List<string>();
            InspectManuallyList = new List<string>();
            AdvanceFourEyeCheckList = new List<string>();
            SuccessList = new List<string>();
            ReferenceValues= new List<string>();
        }
    }
}
