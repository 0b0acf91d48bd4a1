/*
 * Holds one attachment text-search result: matched strings, error flag and message, and key; the
 * empty constructor leaves Matches null.
 */
using System.Collections.Generic;
using System.Web;

namespace BRAVATO.API.Models
{
    public class AttachmentSearchResults
    {
        public List<string> Matches { get; set; }
        public bool isError { get; set; }
        public string ErrorString { get; set; }
        public string Key { get; set; }

        public string HiddenExcelString { get; set; }

        public AttachmentSearchResults()
        {

        }
    }
}
