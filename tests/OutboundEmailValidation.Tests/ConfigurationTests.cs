/*
 * Checks how a client's XML configuration becomes a ConfigurationObject through several loaders,
 * how XMLParser reads and updates the client entry, and how search rules are built per section. It
 * also checks the Common helpers that turn objects into DataTables, merge tables and copy
 * properties. Most tests first write a configuration with TestConfig.Write or TestConfig.Load,
 * often editing the client element in a callback. Only then do they construct a loader and compare
 * its result. Settings changed through TestSettings are put back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BravaTo.Searcher;
using BRAVATO.ConfigurationManager;
using BRAVATO.ConfigurationManager.Entities;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using Xunit;
using BlAppConfiguration = Ralvibex.OutboundEmailValidation.BL.Modules.AppConfiguration;
using BlAppConfigurationManager = Ralvibex.OutboundEmailValidation.BL.Modules.AppConfigurationManager;

namespace OutboundEmailValidation.Tests
{
    /// <summary>Jobs 1–3: load a client's configuration, read its entry, build the search rules.</summary>
    public class ConfigurationTests
    {
        /// <summary>
        /// Runs on the client element before it is written. The added domain is given in mixed
        /// case, and the first test expects it back lowercased after the sample's own entry.
        /// </summary>
        private static void BlacklistEvil(XElement client)
        {
            client.Element("Recipients").Element("Blacklist").Add(new XElement("Domain", "Evil.Example"));
        }

        [Fact]
        public void LoadsAClientsConfigurationThroughTheMappingFile()
        {
            ConfigurationObject config = TestConfig.Load(BlacklistEvil);

            // Order matters here: the sample's gmail.com comes first and the appended domain
            // follows it.
            Assert.Equal(new[] { "gmail.com", "evil.example" }, config.BlacklistsDomains);
            Assert.Equal(new[] { "example.com" }, config.WhiteListDomains);
            Assert.Equal(new[] { "partner@trusted.example" }, config.WhiteListEmailIds);
            Assert.Equal(("ExampleClient", "exampleclient", "audit@example.com"), (config.ClientName, config.ClientAccountName, config.AuditMailbox));
            Assert.Equal(("1.0.0", "(c) Example", "en-US", false, false), (config.ToolVersion, config.CopyrightText, config.LanguageCulture, config.IsAdminBuild, config.SeenDPText));
            Assert.Equal((2, false, true), (config.AllowedDomainsInRecipients, config.CheckBCCDomainCount, config.MultipleDomainBlockWarning));
            Assert.Equal("AXE", config.FileNameClientPseudo);
            // Asking this loader for id 2 gives an empty sequence rather than an exception.
            Assert.Empty(new BRAVATO.ConfigurationManager.AppConfiguration().BuildConfigurationObject(2));
        }

        /// <summary>
        /// The expected values come from the API loader for the same file, not from fixed strings,
        /// so this checks that the loaders agree with each other.
        /// </summary>
        [Theory]
        [InlineData("006 AppConfiguration")]
        [InlineData("ClientConfiguration")]
        public void TheOtherLoadersReadTheSameValues(string loader)
        {
            // The file is written as client 0 because the API loader below is asked for id 0. The
            // BL loader's call takes no id at all.
            string path = TestConfig.Write(BlacklistEvil, clientId: 0);
            ConfigurationObject expected = new BRAVATO.ConfigurationManager.AppConfiguration().BuildConfigurationObject(0).Single();

            // Only ClientConfiguration is handed the path. Single() fails if either loader returns
            // zero or several entries.
            ConfigurationObject config = (loader == "ClientConfiguration" ? new ClientConfiguration().BuildConfigurationObject(path) : new BlAppConfiguration().BuildConfigurationObject()).Single();

            Assert.Equal(expected.BlacklistsDomains, config.BlacklistsDomains);
            Assert.Equal(expected.WhiteListEmailIds, config.WhiteListEmailIds);
            Assert.Equal(expected.FromDomains, config.FromDomains);
            Assert.Equal((expected.ClientName, expected.AuditMailbox, expected.LanguageCulture, expected.ToolVersion, expected.AllowedDomainsInRecipients, expected.TextSearchEnabled),
                (config.ClientName, config.AuditMailbox, config.LanguageCulture, config.ToolVersion, config.AllowedDomainsInRecipients, config.TextSearchEnabled));
        }

        [Theory]
        [InlineData("TextSearch")]
        [InlineData("CheckForAttachmentsOwner")]
        [InlineData("MapSupervisorDetailFromFile")]
        public void ClientConfigurationKeepsAClientWithoutAnOptionalSetting(string setting)
        {
            // The setting may appear as an element or as a FourEyeCheck attribute, so both forms
            // are stripped. Remove on an empty LINQ to XML sequence does nothing, so whichever
            // form is absent is harmless.
            string path = TestConfig.Write(client =>
            {
                client.Descendants(setting).Remove();
                client.Element("FourEyeCheck").Attributes(setting).Remove();
            });

            Assert.Equal("ExampleClient", new ClientConfiguration().BuildConfigurationObject(path).Single().ClientName);
        }

        [Fact]
        public void BothAppConfigurationManagersGiveTheBuiltInConfiguration()
        {
            // "any" names no written client. Both managers are expected to give the same fixed
            // lists anyway.
            ConfigurationObject api = new BRAVATO.ConfigurationManager.AppConfigurationManager().BuildConfigurationObject("any");
            ConfigurationObject bl = new BlAppConfigurationManager().BuildConfigurationObject("any");

            foreach (ConfigurationObject config in new[] { api, bl })
            {
                Assert.Equal(new[] { "valmevex.com" }, config.FromDomains);
                Assert.Equal(new[] { "yahoo.co.in", "gmail.com", "hotmail.com" }, config.BlacklistsDomains);
                Assert.Equal(new[] { "valmevex.com" }, config.WhiteListDomains);
                Assert.Equal((true, true, false), (config.CheckAttachmentsScan, config.CheckGraphicsAttachments, config.CheckMeetings));
            }
        }

        [Fact]
        public void XMLParserReadsTheClientEntryAndSavesTheDataPrivacyFlag()
        {
            // Adds a second Client sibling with Default N, so the root holds two entries:
            // XmlElements.Count is 2 below.
            string path = TestConfig.Write(client => client.Parent.Add(new XElement("Client", new XAttribute("Name", "Other"), new XAttribute("AccountName", "other"),
                new XAttribute("Default", "N"), new XAttribute("MailboxName", "other@example.com"))));
            var parser = new XMLParser(1);

            ClientConfigInfo info = parser.GetToolVersion(1);
            Assert.Equal(("1.0.0", "N", "(c) Example", false, "en-US", 2), (info.Toolversion, info.IsAdminBuild, info.CopyRight, info.SeenDPText, info.LanguageCulture, info.XmlElements.Count));
            Assert.Equal("other", parser.GetXMLElementsByClientName("other", "", out string version, out string admin, out string culture).Attribute("AccountName").Value);
            Assert.Equal(("1.0.0", "N", "en-US"), (version, admin, culture));
            // A name with no entry gives the original exampleclient element, not null.
            Assert.Equal("exampleclient", parser.GetXMLElementsByClientName("unknown", "", out _, out _, out _).Attribute("AccountName").Value);
            // Values come back in document order with duplicates kept, so example.com appears
            // twice.
            Assert.Equal(new[] { "example.com", "gmail.com", "example.com" }, parser.GetXMLElementsByTag("Domain"));

            // The change is checked on disk: the file is reloaded, and then the parser is asked
            // again.
            parser.SetDPSeenValue(true);

            // A bool written into the attribute reads back as "True".
            Assert.Equal("True", XDocument.Load(path).Root.Attribute("SeenDataPrivacy").Value);
            Assert.True(parser.GetToolVersion(1).SeenDPText);
        }

        [Fact]
        public void LooksUpTheAuditMailboxOfAClient()
        {
            TestConfig.Write(clientId: 0);

            Assert.Equal("audit@example.com", new BlAppConfiguration().GetAuditMailboxName("exampleclient"));
            Assert.Equal("audit@example.com", new ClientConfiguration().GetAuditMailboxName("exampleclient"));
        }

        [Theory]
        [InlineData("Subject", "Word Search- (confidential)")]
        [InlineData("Body", "IBAN")]
        [InlineData("Attachment", null)]
        public void BuildsTheSearchRulesOfEachSection(string section, string rule)
        {
            ConfigurationObject config = TestConfig.Load();
            var to = new List<string> { "to@client.example" };

            // The client node comes from the loaded configuration. The last two lists are empty,
            // so only the sender and the To list reach RecipientData.
            SearchValidator search = new BlAppConfiguration(false, true, new XMLParser(1)).BuildSearchFeatures(config.clienNode, section, "me@example.com", to, new List<string>(), new List<string>());

            Assert.Equal((section, true), (search.Type, search.Enabled));
            Assert.Equal(("me@example.com", to), (search.RecipientData.EmailFrom, search.RecipientData.RecipientTo));
            Assert.Equal(("N", "exampleclient"), (search.AdvanceSearchValidator.AdvancedMatchingEnabled, search.AdvanceSearchValidator.SelectedClientNode));
            // GetRegExObjects turns the built validator into keyed regex rules. The sample's
            // Attachment section yields none, which is the null case of the theory.
            List<KeyValuePair<string, RegexValidator>> rules = new EmailWordSearchManager().GetRegExObjects(search, search.RecipientData);
            Assert.Equal(rule == null ? new string[0] : new[] { rule }, rules.Select(r => r.Key));
        }

        [Fact]
        public void GivesNoConfigurationWhenAClientNodeCannotBeRead()
        {
            TestConfig.Write(client =>
            {
                // new XElement(client) deep-copies the entry, so the copy has the same attributes
                // but lacks CheckMeetings.
                var broken = new XElement(client);
                broken.Element("Features").Element("CheckMeetings").Remove();
                client.AddAfterSelf(broken);
            });

            // The original entry is intact, yet the result for id 1 is empty: the unreadable copy
            // empties the whole load.
            Assert.Empty(new BRAVATO.ConfigurationManager.AppConfiguration().BuildConfigurationObject(1));
        }

        [Fact]
        public void LogsWhyTheClientEntryCannotBeRead()
        {
            // The inserted entry has no AccountName or MailboxName, and it comes before the real
            // one.
            TestConfig.Write(client => client.AddBeforeSelf(new XElement("Client", new XAttribute("Name", "Other"), new XAttribute("Default", "N"))));
            // The separator is appended because the log file name is concatenated directly onto
            // the folder at the end of the test.
            string folder = TestSettings.NewFolder() + Path.DirectorySeparatorChar;
            TestSettings.Set("LogPath", folder);
            try
            {
                Assert.Null(new XMLParser(1).GetXMLElementsByClientName("exampleclient", "", out _, out _, out _));
            }
            finally
            {
                TestSettings.Set("LogPath", "/tmp/evt-tests/errlog/");
            }

            // The log file is named EVTAPILog plus today's date as dd-MM-yy, so a run crossing
            // midnight would look in the wrong file.
            Assert.Contains("GetXMLElementsByClientName", File.ReadAllText(folder + "EVTAPILog" + DateTime.Today.ToString("dd-MM-yy") + ".txt"));
        }

        /// <summary>
        /// Three nullable properties with different underlying types.
        /// </summary>
        public class Payment
        {
            public bool? Sent { get; set; }
            public decimal? Amount { get; set; }
            public Guid? Id { get; set; }
        }

        [Fact]
        public void TurnsNullablePropertiesIntoColumnsOfTheirOwnType()
        {
            var payment = new Payment { Sent = true, Amount = 12.5m, Id = Guid.NewGuid() };

            DataRow row = Common.TtypeToDataTable(payment).Rows[0];

            // Unboxed bool, decimal and Guid values compare equal only if each column took the
            // underlying type; string columns would fail.
            Assert.Equal(new object[] { true, 12.5m, payment.Id }, row.ItemArray);
        }

        /// <summary>
        /// Two columns, one row. Status is shared by every table built here, and the second column
        /// name differs.
        /// </summary>
        private static DataTable Table(string column, string value)
        {
            var table = new DataTable();
            table.Columns.Add("Status");
            table.Columns.Add(column);
            table.Rows.Add("sent", value);
            return table;
        }

        [Fact]
        public void MergesTwoTablesThatShareAColumn()
        {
            DataTable merged = Common.MergeDataTables(Table("Subject", "s"), Table("Body", "b"));

            // The tables share Status, so the merge gives one row with three columns, not two
            // rows.
            Assert.Equal(new object[] { "sent", "s", "b" }, merged.Rows.Cast<DataRow>().Single().ItemArray);
        }

        [Fact]
        public void MergesADataSetWhoseTablesShareAColumn()
        {
            var set = new DataSet();
            set.Tables.Add(Table("Subject", "s"));
            set.Tables.Add(Table("Body", "b"));

            DataTable merged = Common.MergeDataSettoTable(set);

            Assert.Equal(new object[] { "sent", "s", "b" }, merged.Rows.Cast<DataRow>().Single().ItemArray);
        }

        public enum Shade { Light, Dark }

        public class Painted
        {
            public Shade Shade { get; set; }
        }

        [Fact]
        public void CopiesAPropertyOfAnEnumType()
        {
            var copy = new Painted();

            // Shade is an enum property, which the copy must carry across.
            Common.CopyProperties(new Painted { Shade = Shade.Dark }, copy);

            Assert.Equal(Shade.Dark, copy.Shade);
        }
    }
}
