namespace Ralvibex.OutboundEmailValidation.BL.Models
{
    public class RecipientSectionModel : SectionModel
    {
        /// <summary>
        /// Starts null. No default address is given here.
        /// </summary>
        public string recipientEmail { get; set; }

        /// <summary>
        /// 1: white-listed, 2: black-listed (EmailCategory)
        /// </summary>
        public int EmailCategory { get; set; }
    }
}
