/*
 * Request for a full email check: configuration objects plus recipient, subject, body and
 * attachment-result sections, all starting null.
 */
using System.Collections.Generic;
using System.Web;
using BRAVATO.ConfigurationManager.Entities;

namespace BRAVATO.API.Models
{
    public class EmailValidationModel : BaseModel
    {
        public List<ConfigurationObject> ConfigurationObjects { get; set; }
        public RecipientModel Recipient { get; set; }
        public SubjectModel Subject { get; set; }
        public BodyModel Body { get; set; }
        public List<AttachmentSectionValidationResultModel> Attachments { get; set; }
    }
}
