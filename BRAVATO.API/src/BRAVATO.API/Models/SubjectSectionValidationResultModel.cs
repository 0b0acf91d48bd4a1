/*
 * Wraps a subject section result from the business-layer models.
 */
using Ralvibex.OutboundEmailValidation.BL.Models;
using System.Web;

namespace BRAVATO.API.Models
{
    public class SubjectSectionValidationResultModel
    {
        public SubjectSectionModel ValidateEmailSubject { get; set; }
    }
}
