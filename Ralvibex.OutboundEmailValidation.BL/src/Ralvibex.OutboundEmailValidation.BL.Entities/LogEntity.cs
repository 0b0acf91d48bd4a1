/*
 * Groups one validated item's logged messages by kind: errors, warnings and four-eye-check errors,
 * each with a separate advance-search list. Every entry pairs an integer code with its message.
 */
using System.Collections.Generic;

namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// What one validated item logs: its category and its messages, each with its ErrorCodeEnum code
    /// </summary>
    public class LogEntity
    {
        public string ItemCategory { get; set; }

        /// <summary>
        /// Every list starts empty rather than null, so callers can add entries directly. Duplicate
        /// codes are kept, because a List does not remove repeats.
        /// </summary>
        public List<KeyValuePair<int, string>> ErrorList { get; set; } = new List<KeyValuePair<int, string>>();

        public List<KeyValuePair<int, string>> WarningList { get; set; } = new List<KeyValuePair<int, string>>();

        public List<KeyValuePair<int, string>> ErrorWithFourEyeCheckList { get; set; } = new List<KeyValuePair<int, string>>();

        public List<KeyValuePair<int, string>> AdvanceSErrorList { get; set; } = new List<KeyValuePair<int, string>>();

        public List<KeyValuePair<int, string>> AdvanceSWarningList { get; set; } = new List<KeyValuePair<int, string>>();

        public List<KeyValuePair<int, string>> ErrorWithFourEyeCheckAdvanceSList { get; set; } = new List<KeyValuePair<int, string>>();
    }
}
