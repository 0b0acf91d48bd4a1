namespace Ralvibex.OutboundEmailValidation.BL.Models
{
    /// <summary>
    /// Adds only the sender's category to SectionModel.
    /// </summary>
    public class FromSectionModel : SectionModel
    {
        /// <summary>
        /// 1: the sender domain is allowed (EmailCategory.WhiteList)
        /// </summary>
        public int EmailCategory { get; set; }
    }
}
