namespace Ralvibex.OutboundEmailValidation.BL.Models
{
    /// <summary>
    /// Adds only the file size text to SectionModel.
    /// </summary>
    public class GraphicSectionModel : SectionModel
    {
        /// <summary>
        /// The size of the file, as "12.3KB"
        /// </summary>
        public string FileSize { get; set; }
    }
}
