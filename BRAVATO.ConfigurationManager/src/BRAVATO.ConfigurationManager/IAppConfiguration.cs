using BRAVATO.ConfigurationManager.Entities;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BRAVATO.ConfigurationManager
{
    /// <summary>
    /// This interface is is the clause to make the consumer of the configuration reader to invoke specific
    /// methods for getting the configuration objects.
    /// </summary>
    public interface IAppConfiguration
    {
        /// <summary>
        /// This method is used to build the configurable objects and return a list of configuration objects.
        /// </summary>
        /// <returns>A list of configuration objects.</returns>
        List<ConfigurationObject> BuildConfigurationObject(int ClientID);

        /// <summary>
        ///  This method is used to build the search features for the given client node.
        /// </summary>
        ConfigurationObjectModels BuildSearchFeatures(XElement clientNode, string type, string FromAddress, List<string> ToDomains, List<string> CcDomains, List<string> BccDomains, int ClientID);
    }
}
