/*
 * Carries a success message and an error message for a response.
 */
using System.Web;

namespace BRAVATO.API.Models
{
    public class MessageModel
    {
        public string SuccessMessage { get; set; }
        public string ErrorMessage { get; set; }
    }
}
