using System.Collections.Generic;
using System.Xml.Linq;

namespace BRAVATO.ConfigurationManager.Entities
{
    /// <summary>
    /// The root attributes of a client configuration file and its Client nodes
    /// </summary>
    public class ClientConfigInfo
    {
        public string Toolversion { get; set; }

        /// <summary>
        /// "Y" or "N"
        /// </summary>
        public string IsAdminBuild { get; set; }

        public string CopyRight { get; set; }

        /// <summary>
        /// Kept as a bool, while IsAdminBuild stays as its raw text.
        /// </summary>
        public bool SeenDPText { get; set; }

        public string LanguageCulture { get; set; }

        /// <summary>
        /// One element per Client node; BuildConfigurationObject skips null entries.
        /// </summary>
        public List<XElement> XmlElements { get; set; }
    }
}
