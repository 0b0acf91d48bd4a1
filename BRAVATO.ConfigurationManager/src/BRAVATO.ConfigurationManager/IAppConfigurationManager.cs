using BRAVATO.ConfigurationManager.Entities;

namespace BRAVATO.ConfigurationManager
{
    /// <summary>
    /// Builds a single configuration looked up by client name, where IAppConfiguration works by
    /// client ID.
    /// </summary>
    public interface IAppConfigurationManager
    {
        /// <summary>
        /// This method is used to build the configuration and return the configuration object
        /// </summary>
        /// <param name="clientName">name of the client</param>
        /// <returns>configuration object</returns>
        ConfigurationObject BuildConfigurationObject(string clientName);
    }
}
