/*
 * Wraps a single error message for returning to a caller.
 */
using System.Web;

namespace BRAVATO.API.Models
{
    public class ExceptionModel
    {
       public string ErrorMessage { get; set; }
    }
}
