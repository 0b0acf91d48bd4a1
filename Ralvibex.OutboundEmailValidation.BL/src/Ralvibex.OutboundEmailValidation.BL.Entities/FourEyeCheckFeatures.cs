namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// The sections whose errors may be overridden through a four-eye check
    /// </summary>
    public class FourEyeCheckFeatures
    {
        public bool RecipientSection { get; set; }

        public bool MultipleDomainSection { get; set; }

        public bool UnRestrictedMimeTypesSection { get; set; }

        public bool ForceAttachmentEncryptionSection { get; set; }

        public bool AdvanceSearchRecipientSection { get; set; }
    }
}
