/*
 * Declares one calculation that turns counts of recipients, attachments, large attachments and
 * graphics files, plus subject and body precheck flags and the configuration, into a
 * ReviewTimeDetail.
 */
using Ralvibex.OutboundEmailValidation.BL.Entities;
using ConfigurationObject = BRAVATO.ConfigurationManager.Entities.ConfigurationObject;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public interface IEmailReviewTimeManager
    {
        ReviewTimeDetail CalculateEmailItemTime(int recipientCount, int attachmentCount, int largeAttachmentCount, int graphicsFileCount, bool isSubjectPreCheck, bool isBodyPreCheck, ConfigurationObject configuration);
    }
}
