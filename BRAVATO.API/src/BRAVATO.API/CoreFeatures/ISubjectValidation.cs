using BRAVATO.API.Models;
using BRAVATO.ConfigurationManager.Entities;
using System.Threading.Tasks;

namespace BRAVATO.API.CoreFeatures
{
    /// <summary>
    /// Searches the subject of an email for the client's words and patterns
    /// </summary>
    public interface ISubjectValidation
    {
        /// <summary>
        /// Returns the subject search results for one configuration.
        /// </summary>
        Task<SubjectValidationResultModel> SubjectValidationResult(ConfigurationObject appConfiguration, EmailItemsModel emailItems);
    }
}
