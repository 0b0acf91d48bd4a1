using BRAVATO.API.Models;
using BRAVATO.ConfigurationManager.Entities;
using System.Threading.Tasks;

namespace BRAVATO.API.CoreFeatures
{
    /// <summary>
    /// Validates the attachments and graphics of an email
    /// </summary>
    public interface IAttachmentValidation
    {
        /// <summary>
        /// Checks an email's attachments against the given configuration.
        /// </summary>
        Task<AttachmentSectionValidationResultModel> AttachmentValidationResult(ConfigurationObject appConfiguration, EmailItemsModel emailItems);
    }
}
