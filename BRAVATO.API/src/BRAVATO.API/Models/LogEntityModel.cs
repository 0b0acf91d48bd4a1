/*
 * Nests its own LogEntity class holding only a warning list, created empty; it is a distinct type
 * from Models.LogEntity.
 */
using System.Collections.Generic;
using System.Web;

namespace BRAVATO.API.Models
{
    public class LogEntityModel
    {
        public class LogEntity
        {
            public List<  KeyValuePair<int, string>> WarningList { get; set; }

            public LogEntity()
            {

                WarningList = new List<KeyValuePair<int, string>>();
            }

        }
    }
}
