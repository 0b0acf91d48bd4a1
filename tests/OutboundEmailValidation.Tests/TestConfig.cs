using System;
using System.IO;
using System.Xml.Linq;

namespace OutboundEmailValidation.Tests
{
    /// <summary>
    /// A client configuration for one test: the shipped sample (003_BRAVATOAPI/App_Data/ExampleClient.xml),
    /// changed by the test, saved in a new folder and mapped to a client id through ClientConfigMappingFilePath.
    /// </summary>
    public static class TestConfig
    {
        public static string Write(Action<XElement> changeClient = null, int clientId = 1)
        {
            XDocument doc = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExampleClient.xml"));
            changeClient?.Invoke(doc.Root.Element("Client"));
            string folder = TestSettings.NewFolder();
            string configPath = Path.Combine(folder, "client.xml");
            doc.Save(configPath);
            string mappingPath = Path.Combine(folder, "mapping.xml");
            new XElement("ClientConfigMapping",
                new XElement("Client", new XElement("ID", clientId), new XElement("ConfigPath", configPath))).Save(mappingPath);
            TestSettings.Set("ClientConfigMappingFilePath", mappingPath);
            return configPath;
        }
    }
}
