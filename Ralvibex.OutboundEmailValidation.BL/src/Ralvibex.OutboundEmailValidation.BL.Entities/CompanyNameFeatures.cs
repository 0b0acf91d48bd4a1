namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// The prompt asking the user for the company name the pre-checks look for
    /// </summary>
    public class CompanyNameFeatures
    {
        public bool IsEnabled { get; set; }

        public string LabelText { get; set; }

        public string TextBoxLabel { get; set; }

        public string InformationText { get; set; }
    }
}
