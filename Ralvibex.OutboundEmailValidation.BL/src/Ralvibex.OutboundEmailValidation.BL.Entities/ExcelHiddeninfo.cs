namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// Whether hidden sheets, rows and columns of Excel attachments are reported, and how
    /// </summary>
    public class ExcelHiddeninfo
    {
        public bool ExcelHidden { get; set; }

        public bool ExcelHiddeninfoAsErrorWarning { get; set; }

        public bool CheckForHiddenFourEyeCheckEnabled { get; set; }
    }
}
