namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// Review-timer settings: the seconds each part of an email needs, and the thresholds
    /// </summary>
    public class ReviewTimeDetail
    {
        /// <summary>
        /// Values are in seconds, as the class summary says. Nothing here checks that they are
        /// positive.
        /// </summary>
        public double FromAddressRequiredTime { get; set; }

        public double RecipientRequiredTime { get; set; }

        public double SubjectRequiredTime { get; set; }

        public double BodyRequiredTime { get; set; }

        public double AttachmentRequiredTime { get; set; }

        public double LargeAttachmentRequiredTime { get; set; }

        /// <summary>
        /// The size from which an attachment counts as large
        /// </summary>
        public double AttachmentTimerSizeThreshhold { get; set; }

        public double GraphicsRequiredTime { get; set; }

        public double DataPrivacyRequiredTime { get; set; }

        public double ButtonDisplayTime { get; set; }

        public double PenaltyTime { get; set; }

        public double ErrorReviewThreshold { get; set; }

        public double WarningReviewThreshold { get; set; }

        public double ExpectedReviewUpperThreshold { get; set; }

        /// <summary>
        /// Defaults to false, and the numeric settings default to zero, when a setting is not
        /// supplied.
        /// </summary>
        public bool IsEnableReviewThreshold { get; set; }

        public string LinkURL { get; set; }
    }
}
