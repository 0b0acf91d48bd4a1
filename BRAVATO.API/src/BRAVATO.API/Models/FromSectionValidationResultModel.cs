/*
 * Result for the sender address: the From email and its warnings; the constructor leaves Warnings
 * null.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web;

namespace BRAVATO.API.Models
{
    public class FromSectionValidationResultModel
    {
        public FromSectionValidationResultModel() { }

        public string FromEmail { get; set; }

        public List<string> Warnings { get; set; }

    }
}
