using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BravaTo.Searcher;
using BRAVATO.ConfigurationManager;
using BRAVATO.ConfigurationManager.Entities;

namespace OutboundEmailValidation.Tests
{
    /// <summary>
    /// A client configuration for one test: the shipped sample (BRAVATO.API/App_Data/ExampleClient.xml),
    /// changed by the test, saved in a new folder and mapped to a client id through ClientConfigMappingFilePath.
    /// </summary>
    public static class TestConfig
    {
        /// <summary>
        /// Each call writes a new folder and repoints ClientConfigMappingFilePath at it, so the
        /// latest call decides what loads. The edit sees the &lt;Client&gt; element before saving.
        /// </summary>
        public static string Write(Action<XElement> changeClient = null, int clientId = 1)
        {
            // ExampleClient.xml has to be copied into the test output folder.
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

        /// <summary>Writes the configuration as client 1 and loads it as the API does (004's AppConfiguration).</summary>
        public static ConfigurationObject Load(Action<XElement> changeClient = null)
        {
            Write(changeClient);
            // The mapping holds one client, so exactly one configuration is expected.
            return new AppConfiguration().BuildConfigurationObject(1).Single();
        }

        /// <summary>The text-search rules of a section (Subject, Body or Attachment) of client 1, for a mail from "from" to "to".</summary>
        public static SearchValidator SearchRules(ConfigurationObject config, string section, string from, List<string> to)
        {
            // XMLParser(1) reads client 1, the id Write maps by default.
            return new Ralvibex.OutboundEmailValidation.BL.Modules.AppConfiguration(false, true, new XMLParser(1))
                .BuildSearchFeatures(config.clienNode, section, from, to, new List<string>(), new List<string>());
        }
    }
}
