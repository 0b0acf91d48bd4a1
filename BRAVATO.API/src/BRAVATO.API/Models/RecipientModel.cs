/*
 * Sender, recipients and an email type string for one email. The constructor sets both strings
 * empty and creates the To, CC and BCC lists empty, so none of them starts null.
 */
using System.Collections.Generic;
using System.Web;

namespace BRAVATO.API.Models
{
    public class RecipientModel
    {
        public RecipientModel()
        {
            EmailType = string.Empty;
            From = string.Empty;
            To = new List<string>();
            CC = new List<string>();
            BCC = new List<string>();
        }
        public string EmailType { get; set; }
        public string From { get; set; }
        public List<string> To { get; set; }
        public List<string> CC { get; set; }
        public List<string> BCC { get; set; }
    }
}
