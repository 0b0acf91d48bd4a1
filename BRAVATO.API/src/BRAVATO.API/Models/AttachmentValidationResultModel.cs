/*
 * Attachment validation result; adds nothing to what ResultBaseModel provides.
 */
using System.Web;

namespace BRAVATO.API.Models
{
    public class AttachmentValidationResultModel : ResultBaseModel
    {
        public AttachmentValidationResultModel()
        {
        }
    }
}
