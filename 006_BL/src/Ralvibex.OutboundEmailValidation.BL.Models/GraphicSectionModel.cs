namespace Ralvibex.OutboundEmailValidation.BL.Models
{
    public class GraphicSectionModel : SectionModel
    {
    }
}
