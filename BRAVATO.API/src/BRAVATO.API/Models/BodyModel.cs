/*
 * Email body text plus a flag for whether it is HTML.
 */
using System.Web;

namespace BRAVATO.API.Models
{
    public class BodyModel
    {
        public BodyModel() { }
        public string Body { get; set; }
        public bool isHTMLBody { get; set; }
    }
}
