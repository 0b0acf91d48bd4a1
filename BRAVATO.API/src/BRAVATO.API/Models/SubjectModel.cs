/*
 * Holds the email subject as a single string, with no default.
 */
using System.Web;

namespace BRAVATO.API.Models
{
    public class SubjectModel
    {
        public string Subject { get; set; }
    }
}
