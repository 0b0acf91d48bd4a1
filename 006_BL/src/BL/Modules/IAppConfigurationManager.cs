using Ralvibex.OutboundEmailValidation.BL.Entities;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public interface IAppConfigurationManager
    {
        ConfigurationObject BuildConfigurationObject(string clientName);
    }
}
