/*
 * Combined validation response: one result per section (recipients, subject, body, attachments)
 * and the GUID of the email checked; section results start null.
 */
using System;
using System.Web;

namespace BRAVATO.API.Models
{
    public class EmailValidationResultModel
    {
        public RecipientValidationResultModel RecipientValidationResult { get; set; }
        public SubjectValidationResultModel SubjectValidationResult { get; set; }
        public BodySectionValidationResultModel BodyValidationResult { get; set; }
        public AttachmentSectionValidationResultModel AttachmentValidationResult { get; set; }
        public Guid EmailGuid { get; set; }
    }
}
