/*
 * Lets a client report the send outcome and dialog times of an email it validated, updating the
 * audit row written for that email through AuditLogBL.
 */
using BRAVATO.API.BL_Layer;
using BRAVATO.API.Models;
using System.Net;
using System.Web.Http;

namespace BRAVATO.API.Controllers
{
    [Authorize]
    public class LogSummaryController : ApiController
    {
        /// <summary>
        /// Records the send status and the dialog times of a validated email on its audit row
        /// </summary>
        [HttpPost]
        public IHttpActionResult Post([FromBody] LogSummary logSummary)
        {
            // The parameter is null when the body is missing or cannot be bound as a LogSummary.
            if (logSummary == null)
            {
                return Content(HttpStatusCode.BadRequest, new ExceptionModel() { ErrorMessage = "A LogSummary must be sent as JSON." });
            }
            // UpdateAuditLog returns the number of rows it changed, so 0 means no AuditLog row has
            // this EmailGUID.
            if (new AuditLogBL().UpdateAuditLog(logSummary) == 0)
            {
                return Content(HttpStatusCode.NotFound, new MessageModel() { ErrorMessage = "There is no audit log for email " + logSummary.EmailGUID + "." });
            }
            return Ok(new MessageModel() { SuccessMessage = "The audit log of email " + logSummary.EmailGUID + " is updated." });
        }
    }
}
