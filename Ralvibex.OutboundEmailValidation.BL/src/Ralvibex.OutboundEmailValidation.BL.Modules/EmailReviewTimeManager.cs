using BRAVATO.ConfigurationManager.Entities;
using Ralvibex.OutboundEmailValidation.BL.Entities;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// The time a user must spend reviewing an email before sending it
    /// </summary>
    public class EmailReviewTimeManager : IEmailReviewTimeManager
    {
        /// <summary>
        /// The review time of each part of an email: the configured time of one item times the email's count of
        /// such items (attachmentCount: attachments below the large-attachment size). The subject and the body
        /// count unless they were already reviewed in the pre-check. With IsEnableReviewThreshold the sections
        /// are scaled down so that their sum stays within ExpectedReviewUpperThreshold. All zero when the
        /// client requires no review timer.
        /// </summary>
        public ReviewTimeDetail CalculateEmailItemTime(int recipientCount, int attachmentCount, int largeAttachmentCount, int graphicsFileCount, bool isSubjectPreCheck, bool isBodyPreCheck, ConfigurationObject configuration)
        {
            ReviewTimeDetail perItem = configuration?.ReviewTime;
            if (configuration == null || !configuration.ReviewTimerRequired || perItem == null)
            {
                return new ReviewTimeDetail();
            }

            ReviewTimeDetail time = new ReviewTimeDetail
            {
                FromAddressRequiredTime = perItem.FromAddressRequiredTime,
                RecipientRequiredTime = perItem.RecipientRequiredTime * recipientCount,
                SubjectRequiredTime = isSubjectPreCheck ? 0 : perItem.SubjectRequiredTime,
                BodyRequiredTime = isBodyPreCheck ? 0 : perItem.BodyRequiredTime,
                AttachmentRequiredTime = perItem.AttachmentRequiredTime * attachmentCount,
                LargeAttachmentRequiredTime = perItem.LargeAttachmentRequiredTime * largeAttachmentCount,
                GraphicsRequiredTime = perItem.GraphicsRequiredTime * graphicsFileCount,
                DataPrivacyRequiredTime = perItem.DataPrivacyRequiredTime,
                AttachmentTimerSizeThreshhold = perItem.AttachmentTimerSizeThreshhold,
                ButtonDisplayTime = perItem.ButtonDisplayTime,
                PenaltyTime = perItem.PenaltyTime,
                ErrorReviewThreshold = perItem.ErrorReviewThreshold,
                WarningReviewThreshold = perItem.WarningReviewThreshold,
                ExpectedReviewUpperThreshold = perItem.ExpectedReviewUpperThreshold,
                IsEnableReviewThreshold = perItem.IsEnableReviewThreshold,
                LinkURL = perItem.LinkURL
            };

            double total = time.FromAddressRequiredTime + time.RecipientRequiredTime + time.SubjectRequiredTime + time.BodyRequiredTime
                + time.AttachmentRequiredTime + time.LargeAttachmentRequiredTime + time.GraphicsRequiredTime + time.DataPrivacyRequiredTime;
            if (time.IsEnableReviewThreshold && time.ExpectedReviewUpperThreshold > 0 && total > time.ExpectedReviewUpperThreshold)
            {
                double factor = time.ExpectedReviewUpperThreshold / total;
                time.FromAddressRequiredTime *= factor;
                time.RecipientRequiredTime *= factor;
                time.SubjectRequiredTime *= factor;
                time.BodyRequiredTime *= factor;
                time.AttachmentRequiredTime *= factor;
                time.LargeAttachmentRequiredTime *= factor;
                time.GraphicsRequiredTime *= factor;
                time.DataPrivacyRequiredTime *= factor;
            }
            return time;
        }
    }
}
