/*
 * Bundles an email's recipients, subject, body, attachments and multipart upload provider. The
 * constructor zeroes the base fields and creates recipient, subject and body, leaving Attachments
 * and provider null.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace BRAVATO.API.Models
{
    public class EmailItemsModel : BaseModel
    {
        public EmailItemsModel()
        {
            ClientId = 0;
            LoggedInUser = string.Empty;
            Recipient = new RecipientModel();
            Subject = new SubjectModel();
            Body = new BodyModel();
        }
        public RecipientModel Recipient { get; set; }
        public SubjectModel Subject { get; set; }
        public BodyModel Body { get; set; }

        public List<AttachmentModel> Attachments { get; set; }
        public MultipartFormDataStreamProvider provider { get; set; }
    }
}
