/*
 * Log entry for one item category, with errors and warnings as lists of integer-keyed messages;
 * the constructor creates both lists empty.
 */
using System.Collections.Generic;

namespace BRAVATO.API.Models
{
    public class LogEntity
    {
        public LogEntity()
        {
            ErrorList = new List<KeyValuePair<int, string>>();
            WarningList = new List<KeyValuePair<int, string>>();
        }

        public string ItemCategory { get; set; }
       public  List<KeyValuePair<int, string>> ErrorList { get; set; }
       public List<KeyValuePair<int, string>> WarningList { get; set; }

    }
}
