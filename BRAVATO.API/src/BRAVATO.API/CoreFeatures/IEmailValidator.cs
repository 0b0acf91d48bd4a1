using BRAVATO.API.Models;
using BRAVATO.ConfigurationManager.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BRAVATO.API.CoreFeatures
{
    /// <summary>
    /// Validates an email (recipients, subject, body, attachments) against the client's configuration
    /// </summary>
    public interface IEmailValidator
    {
        /// <summary>
        /// Returns one combined result, with a Guid when auditing stored it.
        /// </summary>
        Task<EmailValidationResultModel> GetEmailValidationAsync(List<ConfigurationObject> appConfiguration, EmailItemsModel EmailItems);
    }
}
