using BRAVATO.API.Models;
using BRAVATO.ConfigurationManager.Entities;
using System.Threading.Tasks;

namespace BRAVATO.API.CoreFeatures
{
    /// <summary>
    /// Searches the body of an email for the client's words and patterns
    /// </summary>
    public interface IBodyValidation
    {
        /// <summary>
        /// Returns the body search results for one configuration.
        /// </summary>
        Task<BodySectionValidationResultModel> BodyValidationResult(ConfigurationObject appConfiguration, EmailItemsModel emailItems);
    }
}
