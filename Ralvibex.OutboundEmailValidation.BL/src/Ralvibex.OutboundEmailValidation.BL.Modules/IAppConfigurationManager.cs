/*
 * Builds a single ConfigurationObject for a given client name, using the type through an alias.
 */
using Ralvibex.OutboundEmailValidation.BL.Entities;
using ConfigurationObject = BRAVATO.ConfigurationManager.Entities.ConfigurationObject;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public interface IAppConfigurationManager
    {
        ConfigurationObject BuildConfigurationObject(string clientName);
    }
}
