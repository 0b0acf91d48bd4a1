namespace Ralvibex.OutboundEmailValidation.BL
{
    /// <summary>
    /// Holds a model for email address
    /// </summary>
    public class AddressValidation
    {
        /// <summary>
        /// Gets or sets Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets Email Id
        /// </summary>
        public string EmailId { get; set; }

        /// <summary>
        /// Gets or sets boolean that checks for valid email Id format
        /// </summary>
        public bool IsValidEmailIdFormat { get; set; }
    }
}
