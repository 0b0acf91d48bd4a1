using BRAVATO.API.Models;
using BRAVATO.ConfigurationManager.Entities;
using System.Threading.Tasks;

namespace BRAVATO.API.CoreFeatures
{
    /// <summary>
    /// Validates the From address and the recipients of an email
    /// </summary>
    public interface IRecipientValidation
    {
        /// <summary>
        /// Quick first pass over From and the whitelist. Its flags decide whether the full checks
        /// run.
        /// </summary>
        Task<RecipientValidationResultModel> RecipientPreValidationResultAsync(ConfigurationObject appConfiguration, EmailItemsModel emailItems);

        /// <summary>
        /// Full recipient check. isRecipientValid carries the outcome of the pre-check.
        /// </summary>
        Task<RecipientValidationResultModel> RecipientValidationResultAsync(ConfigurationObject appConfiguration, EmailItemsModel emailItems, bool isRecipientValid);
    }
}
