namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// Log of one attachment's validation: the same record as the body's
    /// </summary>
    public class AttachmentLogItem : BodyLogItem
    {
    }
}
