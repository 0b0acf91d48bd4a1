/*
 * Client id and logged-in user shared by the request models deriving from it.
 */
using System.Web;

namespace BRAVATO.API.Models
{
    public class BaseModel
    {
        public int ClientId { get; set; }
        public string LoggedInUser { get; set; }
    }
}
