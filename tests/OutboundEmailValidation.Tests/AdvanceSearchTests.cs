/*
 * Tests the catalog-based search against a small catalog built from the Rows table. The
 * constructor points XDG_DATA_HOME at a fresh folder and Dispose restores it, so every catalog
 * file a test writes lands under Files for that test alone. PlaceCatalog must run first: it writes
 * the constants and catalog files, encrypted with the admin flag of the reader for the chosen
 * format, and returns that reader. A test then loads the catalog, builds match data from it with
 * MatchData, and calls the reader, EmailValidationManager or EmailAdvanceSearchManager. Every
 * expected value is traced by hand from Rows, Header and ClientConstants.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BravaTo.Encryptor;
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using BravaTo.Searcher.AdvanceSearchValidators;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Models;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using Xunit;
using ConfigurationObject = BRAVATO.ConfigurationManager.Entities.ConfigurationObject;

namespace OutboundEmailValidation.Tests
{
    /// <summary>
    /// Jobs 1-4 of the catalog-based ("advance") search, on a small catalog of client "acme" placed where the readers
    /// look: LocalApplicationData\OutboundEmailValidation\Files, which Mono takes from XDG_DATA_HOME.
    /// </summary>
    public class AdvanceSearchTests : IDisposable
    {
        /// <summary>
        /// Must equal the AccountName in ClientConstants and the suffix of the EVTCATALOG_ file;
        /// tests that pass "other" depend on that client being absent from the constants.
        /// </summary>
        private const string Client = "acme";
        private static readonly string[] Header = { "Email", "Domain", "ProjectCode", "CustomerNo" };
        private static readonly string[][] Rows =
        {
            new[] { "anna@alpha.com", "alpha.com", "P-100", "C-1;C-2" },
            new[] { "bob@alpha.com", "alpha.com", "P-101", "C-5" },
            new[] { "", "beta.com", "P-200", "C-3" },
            new[] { "carl@gamma.com", "gamma.com", "P-300", "C-4" },
            new[] { "boss@partner.com", "partner.com", "P-900", "C-9" }
        };
        private static readonly XNamespace Ss = "urn:schemas-microsoft-com:office:spreadsheet";

        /// <summary>
        /// Read before the constructor overwrites the variable, so Dispose can put the outer value
        /// back; xUnit creates a new instance for each test, so each test captures and restores it.
        /// </summary>
        private readonly string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly EVTResourceManager resources = new EVTResourceManager();

        public AdvanceSearchTests()
        {
            // Sets the en-US translations before any test compares messages through Text.
            Ralvibex.OutboundEmailValidation.BL.Entities.Constants.setTranslationForConstants(resources, "en-US");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", TestSettings.NewFolder());
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        }

        /// <summary>
        /// An expression-bodied property, so it is evaluated on every access and always follows the
        /// XDG_DATA_HOME set by the current test's constructor.
        /// </summary>
        private static string Files => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OutboundEmailValidation", "Files");

        /// <summary>
        /// Tests compare the translated en-US text that the code under test returns, not the
        /// resource keys.
        /// </summary>
        private string Text(string key) => resources.GetTranslatedText(key, "en-US");

        private static List<string> List(string values) => values.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();

        /// <summary>Catalog.evt: AdvanceSearchCatalog/CatalogData, one element per column</summary>
        private static XElement XmlCatalog() =>
            new XElement("AdvanceSearchCatalog", Rows.Select(row => new XElement("CatalogData", Header.Select((column, i) => new XElement(column, row[i])))));

        /// <summary>EVTCATALOG_acme: a SpreadsheetML workbook, the first row the header, every cell holding a Data element</summary>
        private static XElement Workbook(IEnumerable<string[]> rows) =>
            new XElement(Ss + "Workbook", new XAttribute(XNamespace.Xmlns + "ss", Ss),
                new XElement(Ss + "Worksheet", new XAttribute(Ss + "Name", "Catalog"),
                    new XElement(Ss + "Table", new[] { Header }.Concat(rows).Select(row =>
                        new XElement(Ss + "Row", row.Select(cell => new XElement(Ss + "Cell", new XElement(Ss + "Data", new XAttribute(Ss + "Type", "String"), cell))))))));

        /// <summary>constants.evt: the clients' blacklists and advance-search bypass lists</summary>
        private static XElement ClientConstants() =>
            new XElement("Clients", new XElement("Client", new XAttribute("AccountName", Client),
                new XElement("Recipients", new XElement("Blacklist", new XAttribute("NotCondition", "false"), new XAttribute("BlockError", "true"),
                    new XAttribute("ErrorWith4EyeCheck", "false"), new XElement("Domain", "blocked.com"))),
                new XElement("AdvancedMatching", new XElement("AdvanceMathingByPassList", new XElement("Domain", "bypass.com"), new XElement("EmailId", "boss@partner.com")))));

        /// <summary>
        /// Writes the catalog files of the format where its reader looks, encrypted with the admin-build flag the reader
        /// decrypts with (the client reader's from the machine; CatalogFileReader always DecryptFile's default)
        /// </summary>
        private ICatalogFileReader PlaceCatalog(int format, bool encrypted = true)
        {
            Directory.CreateDirectory(Files);
            File.WriteAllText(Path.Combine(Files, "constants.evt"), "");
            ICatalogFileReader reader = format == CatalogFormat.XML ? new CatalogFileReader() : (ICatalogFileReader)new CatalogFileReaderClient();
            reader.GetCatalogXMLFilePath(@"OutboundEmailValidation\Files\constants.evt");
            // When the reader reports no admin-access value, "N" is used as the encryption flag.
            string flag = reader.IsAdminAccess ?? "N";

            // When encrypting, the plain XML goes to a scratch folder and only the encrypted file
            // lands in Files; otherwise the plain XML is saved directly into Files.
            void Write(string name, XElement content, bool encrypt = true)
            {
                string plain = Path.Combine(TestSettings.NewFolder(), name);
                content.Save(encrypt ? plain : Path.Combine(Files, name));
                if (encrypt)
                {
                    new EncryptDecrypt().EncryptFile(plain, Path.Combine(Files, name), flag);
                }
            }
            Write("constants.evt", ClientConstants());
            if (format == CatalogFormat.XML)
            {
                Write("Catalog.evt", XmlCatalog());
            }
            else
            {
                // The default catalog holds only the header row; the client's rows go into
                // EVTCATALOG_acme.
                Write("catalog_default.evt", Workbook(new string[0][]));
                Write("EVTCATALOG_" + Client + (encrypted ? ".evt" : ".xml"), Workbook(Rows), encrypted);
            }
            return reader;
        }

        private static CatalogMaintenanceOptions Options(int format) => new CatalogMaintenanceOptions { CatalogFormat = format };

        /// <summary>
        /// The key identifier is always "Both", and the match data is built for the same recipient
        /// string that the test checks.
        /// </summary>
        private static AdvancedMatchCatalogData MatchData(int format, XDocument catalog, string recipients) =>
            new AdvancedMatchSearchInput().GetAdvancedMatchCatalogData("Both", Client, Options(format), catalog, List(recipients));

        [Theory]
        [InlineData(0, true)]
        [InlineData(1, true)]
        [InlineData(1, false)]
        public void ReadsDecryptsAndQueriesTheCatalog(int format, bool encrypted)
        {
            ICatalogFileReader reader = PlaceCatalog(format, encrypted);
            XDocument catalog = reader.LoadCatalogFile(Client, encrypted);
            // Rebuilds the match data for each recipient string, so every assertion checks its own
            // recipients.
            bool ErrorCheck(string recipients) => reader.AdvanceSearchErrorCheck(List(recipients), Client, "Both", catalog, new List<string>(), MatchData(format, catalog, recipients), 1);

            Assert.Equal(new[] { "anna@alpha.com", "beta.com" }, reader.RecipientsFoundInCatalog(catalog, List("anna@alpha.com;x@beta.com;y@delta.com"), "Both"));
            Assert.Equal(new Dictionary<string, string> { ["ProjectCode"] = "P-100", ["CustomerNo"] = "C-1;C-2" },
                reader.GetCatalogLookUpValue(reader.GetCatalogLookUpValuesForRecipient("anna@alpha.com", "alpha.com", "Email", catalog).Single(), reader.GetCatalogLookHeader(catalog)));
            Assert.Equal(new[] { "blocked.com", "bypass.com", "boss@partner.com" },
                reader.GetBlacklistDomains(Client).Concat(reader.GetASByPassedDomains(Client)).Concat(reader.GetASByPassedEmails(Client)));
            Assert.False(ErrorCheck("anna@alpha.com;boss@partner.com"));
            Assert.True(ErrorCheck("nobody@delta.com"));
            // Error: anna (alpha.com) and carl (gamma.com) are in different domains.
            Assert.True(ErrorCheck("anna@alpha.com;carl@gamma.com"));
            // Only the client format compares the reference values of recipients in one domain
            Assert.Equal(format != CatalogFormat.XML, ErrorCheck("anna@alpha.com;bob@alpha.com"));
        }

        [Fact]
        public void CatalogEncryptedWithTheOtherAdminFlagIsNotRead()
        {
            PlaceCatalog(CatalogFormat.XML);
            string plain = Path.Combine(TestSettings.NewFolder(), "Catalog.xml");
            XmlCatalog().Save(plain);
            // Replaces the Catalog.evt that PlaceCatalog wrote with one encrypted under the flag
            // "Y"; constants.evt stays as PlaceCatalog wrote it.
            new EncryptDecrypt().EncryptFile(plain, Path.Combine(Files, "Catalog.evt"), "Y");

            Assert.ThrowsAny<Exception>(() => new CatalogFileReader().LoadCatalogFile());
        }

        [Theory]
        [InlineData("anna@alpha.com;boss@partner.com", true, false, null, null)]
        [InlineData("nobody@delta.com", true, false, "nobody@delta.com", "AS_Recipient_NotFoundInCatalog_Msg")]
        [InlineData("anna@alpha.com;zed@alpha.com", false, false, "zed@alpha.com", "AS_Recipient_NotFoundInCatalog_Msg")]
        [InlineData("anna@alpha.com;carl@gamma.com", true, false, "anna@alpha.com;carl@gamma.com", "AS_Recipient_MultiDomainValidation_Msg")]
        [InlineData("anna@alpha.com;bob@alpha.com", true, true, "anna@alpha.com;bob@alpha.com", "AS_Recipient_MultiRefValues_Msg")]
        [InlineData("x@blocked.com", true, false, "x@blocked.com", "AS_Recipient_BlacklistedDomainValidation_Msg")]
        public void MatchesRecipientsAgainstTheCatalog(string recipients, bool validateAsError, bool fourEyeCheck, string flagged, string message)
        {
            ICatalogFileReader reader = PlaceCatalog(CatalogFormat.XML);
            XDocument catalog = reader.LoadCatalogFile();
            // The first recipient goes to To and the rest to Cc, so every case has at most one Cc
            // entry.
            List<string> to = List(recipients).Take(1).ToList(), cc = List(recipients).Skip(1).ToList();

            List<RecipientSectionModel> results = new EmailValidationManager().ValidateAdvanceSearchRecipients(null, List(recipients), to, cc, new List<string>(),
                validateAsError, fourEyeCheck, reader.GetBlacklistDomains(Client), false, "Both", true, false, "en-US", resources, catalog, new List<string>(), Client,
                Options(CatalogFormat.XML), MatchData(CatalogFormat.XML, catalog, recipients), 1);

            // Only flagged recipients appear, in order; in the first case anna is found and boss
            // is bypassed, so the list is empty.
            Assert.Equal(List(flagged ?? ""), results.Select(result => result.recipientEmail));
            foreach (RecipientSectionModel result in results)
            {
                List<string> messages = fourEyeCheck ? result.OverrideErrors : validateAsError ? result.Errors : result.Warnings;
                // Each flagged recipient carries exactly one message and a total error count of 1.
                Assert.Equal((Text(message), 1), (messages.Single(), result.TotalErrorCount));
            }
        }

        /// <summary>
        /// Advance matching (key "Both", at least one target value) on, or off, for the subject, body and attachment,
        /// with the basic search besides; the word "confidential" is configured for each section
        /// </summary>
        private static SearchValidator MatchingConfig(string section, bool enabled, int minTargetMatchRequired = 1)
        {
            ConfigurationObject config = TestConfig.Load(client =>
            {
                XElement matching = client.Element("AdvancedMatching");
                matching.SetAttributeValue("Enabled", enabled ? "Y" : "N");
                matching.SetAttributeValue("KeyIdentifier", "Both");
                matching.SetAttributeValue("MinTargetMatchRequired", minTargetMatchRequired);
                // Every search setting is switched on for all three sections, whatever section is
                // passed; only the Enabled flag of AdvancedMatching differs between calls.
                foreach (XElement section in new[] { "Subject", "Body", "Attachment" }.Select(name => matching.Element(name)))
                {
                    foreach (string setting in new[] { "Enabled", "TargetSearch", "ValidateTargetSearchAsError", "UnExpectedSearch", "ValidateUnExpectedSearchAsError" })
                    {
                        section.SetAttributeValue(setting, "true");
                    }
                }
                // The subject's Word element already has a parent, so LINQ to XML adds a copy of
                // it; Body and Attachment then search for "confidential" as well.
                client.Element("TextSearch").Element("Body").Add(client.Element("TextSearch").Element("Subject").Element("Word"));
                client.Element("TextSearch").Element("Attachment").Add(client.Element("TextSearch").Element("Subject").Element("Word"));
            });
            return TestConfig.SearchRules(config, section, "me@example.com", List("anna@alpha.com"));
        }

        private static string Docx(string text)
        {
            // A one-paragraph Word document holding the text, used as the body document and as an
            // unsupported-type attachment.
            string path = Path.Combine(TestSettings.NewFolder(), "mail.docx");
            using (WordprocessingDocument document = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                document.AddMainDocumentPart().Document = new Document(new Body(new Paragraph(new Run(new Text(text)))));
            }
            return path;
        }

        /// <summary>The search results of one section of a mail to anna@alpha.com, as the add-in asks for them</summary>
        private List<SearchResults> SearchSection(string section, string text, SearchValidator validator, string attachmentType = ".txt", bool withMatchData = true)
        {
            // Each call places the catalog afresh in the current test's folder.
            XDocument catalog = PlaceCatalog(CatalogFormat.XML).LoadCatalogFile();
            List<string> recipients = List("anna@alpha.com");
            AdvancedMatchCatalogData data = withMatchData ? MatchData(CatalogFormat.XML, catalog, "anna@alpha.com") : null;
            var manager = new EmailValidationManager();
            switch (section)
            {
                case "Subject":
                    return manager.ValidateEmailSubject(text, validator, true, new List<PrecheckDetails>(), null, "en-US", resources,
                        recipients, catalog, false, data).searchResults;
                case "Body":
                    return manager.ValidateEmailBody(Docx(text), "HTML", "<p>" + text + "</p>", validator, true, new List<PrecheckDetails>(),
                        recipients, null, new BypassViewDetails(), "en-US", resources, catalog, false, data).searchResults;
                default:
                    // Only the attachment path sets RegexValues here before searching, using the
                    // validator's own recipient data.
                    validator.RegexValues = new EmailWordSearchManager().GetRegExObjects(validator, validator.RecipientData);
                    string file = Path.Combine(TestSettings.NewFolder(), "offer" + attachmentType);
                    File.WriteAllText(file, text);
                    return new EmailAdvanceSearchManager().AdvanceSearchAttachmentValidations(validator, new FileInfo(file), false, List("txt;docx"), out _,
                        new List<PrecheckDetails>(), null, recipients, false, out _, out _, out _, "en-US", resources, catalog, false, data);
            }
        }

        /// <summary>
        /// Search type, success flag and matches joined with " | "; the basic word search has an
        /// empty SearchType, so its line starts with a space.
        /// </summary>
        private static string Describe(SearchResults result) => result.SearchType + " " + result.isSuccess + ": " + string.Join(" | ", result.Matches);

        [Theory]
        [InlineData("Subject")]
        [InlineData("Body")]
        [InlineData("Attachment")]
        public void SearchesASectionForTheRecipientsAndOtherCatalogValues(string section)
        {
            // The text holds anna's P-100 and C-1 (not C-2) and carl's P-300, so the target search
            // succeeds with one hit each and the unexpected search fails on P-300.
            List<SearchResults> results = SearchSection(section, "Confidential: offer P-100 for customer C-1, not the P-300 one", MatchingConfig(section, true));

            Assert.Equal(new[]
            {
                "TargetSearch True: Key recipient: | anna@alpha.com | P-100: 1 | C-1: 1",
                "UnExpectedSearch False: Unexpected values found: | P-300",
                " False: Confidential"
            }, results.Select(Describe));
            // Both advance results are errors because ValidateTargetSearchAsError and
            // ValidateUnExpectedSearchAsError are set to true.
            Assert.True(results[0].isError && results[1].isError);
        }

        [Theory]
        [InlineData("Subject", "Offer P-100", 2, ".txt", "TargetSearch False: Key recipient: | anna@alpha.com | P-100: 1", null, null)]
        [InlineData("Subject", "Offer X-1", 1, ".txt", "TargetSearch False: Key recipient: | anna@alpha.com | ProjectCode [P-100]  | CustomerNo [C-1;C-2] ", "AdvanceSearch_Attach_OverAll_Msg", null)]
        [InlineData("Attachment", "Offer P-100", 1, ".csv", "TargetSearch False: Recipient could not be validated against the catalog. Please inspect manually.",
            "AdvanceSearch_Attach_OverAll_Msg", "AdvanceSearch_NotSupportedFileError_Msg")]
        public void TargetSearchFailsBelowTheMinimumWithoutATargetAndOnAnUnknownFileType(string section, string text, int minTargetMatchRequired, string attachmentType,
            string target, string error, string warning)
        {
            // Case 1: only P-100 is found but 2 matches are required, so the search fails. Case 2:
            // no value is found, so the expected values are listed. Case 3: the .csv type is not
            // allowed, so the file is not searched.
            SearchResults result = SearchSection(section, text, MatchingConfig(section, true, minTargetMatchRequired), attachmentType)[0];

            Assert.Equal(target, Describe(result));
            Assert.Equal((error == null ? null : Text(error), warning == null ? null : Text(warning)), (result.ErrorString, result.FileInfo?.WarningMessage));
        }

        [Theory]
        [InlineData("Subject")]
        [InlineData("Body")]
        [InlineData("Attachment")]
        public void AnAdvanceSearchThatFailsIsToBeInspectedManually(string section)
        {
            List<SearchResults> results = SearchSection(section, "Confidential: offer P-100", MatchingConfig(section, true), withMatchData: false);

            // Without match data the target search fails with the validation message, and the
            // unexpected search reports nothing.
            Assert.Equal(new[] { "TargetSearch False: " + Text("AS_Recipient_Validation_Msg"), "UnExpectedSearch False: ", " False: Confidential" }, results.Select(Describe));
        }

        [Theory]
        [InlineData("Subject")]
        [InlineData("Body")]
        [InlineData("Attachment")]
        public void ASectionWithoutSearchRulesHasNoAdvanceSearchResults(string section)
        {
            var manager = new EmailAdvanceSearchManager();
            string file = Docx("Offer P-100");
            // Each call gets a null validator (the first argument of the subject and attachment
            // calls, the fourth of the body call), and the test expects no advance-search results
            // in return.
            List<SearchResults> results = section == "Subject" ? manager.AdvanceSearchSubjectValidations(null, "Offer P-100", resources, "en-US", List("anna@alpha.com"), null, false, null)
                : section == "Body" ? manager.AdvanceSearchBodyValidations(file, "HTML", "Offer P-100", null, true, new List<PrecheckDetails>(), List("anna@alpha.com"), null, new BypassViewDetails(),
                    "en-US", resources, null, false, out _, out _, out _, null)
                : manager.AdvanceSearchAttachmentValidations(null, new FileInfo(file), false, List("docx"), out _, new List<PrecheckDetails>(), null, List("anna@alpha.com"), false,
                    out _, out _, out _, "en-US", resources, null, false, null);

            Assert.Empty(results);
        }

        [Theory]
        [InlineData("Subject")]
        [InlineData("Body")]
        public void FallsBackToTheBasicSearchWhenAdvanceMatchingIsOff(string section)
        {
            // With matching off, the P-100 and P-300 in the text produce no results; only the word
            // search remains.
            List<SearchResults> results = SearchSection(section, "Confidential: offer P-100, not P-300", MatchingConfig(section, false));

            Assert.Equal(new[] { "Word Search- (confidential)" }, results.Select(result => result.Key));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void PreparesTheCatalogMatchDataOfTheFirstRecipientNotBypassed(int format)
        {
            XDocument catalog = PlaceCatalog(format).LoadCatalogFile(Client, true);

            AdvancedMatchCatalogData data = MatchData(format, catalog, "boss@partner.com;anna@alpha.com;x@delta.com");

            Assert.Equal(new[] { "anna@alpha.com", "anna@alpha.com", "alpha.com" }, data.EmailsInCatalog.Append(data.FirstRecipient).Append(data.FirstRecipientDomain));
            Assert.Equal(new Dictionary<string, string> { ["ProjectCode"] = "P-100", ["CustomerNo"] = "C-1;C-2" }, data.CatalogLookUpValue);
            // Eight values: the ProjectCode and CustomerNo of the four rows other than anna's; her
            // own P-100, C-1 and C-2 are excluded.
            Assert.Equal(new[] { "C-3", "C-4", "C-5", "C-9", "P-101", "P-200", "P-300", "P-900" }, data.UnexpectedValuesFromCatalog.OrderBy(value => value));
        }

        [Fact]
        public void AFailedCatalogLookUpIsLogged()
        {
            XDocument catalog = PlaceCatalog(CatalogFormat.XML).LoadCatalogFile();
            using (var log = new EventLog("Application"))
            {
                // If the Application log does not exist yet, it counts as empty, so exactly one
                // new entry is expected either way.
                int entries = EventLog.Exists("Application") ? log.Entries.Count : 0;
                // With no recipients the catalog look-up fails, and the test expects exactly one
                // entry to be written to the log.
                MatchData(CatalogFormat.XML, catalog, "");
                Assert.Equal(entries + 1, log.Entries.Count);
            }
        }

        [Fact]
        public void AClientMissingFromTheConstantsIsNotReadAsValid()
        {
            XDocument catalog = PlaceCatalog(CatalogFormat.XML).LoadCatalogFile();
            ICatalogFileReader reader = new CatalogFileReader();

            // The client is "other", which ClientConstants does not contain, and the match data is
            // null.
            List<RecipientSectionModel> results = new EmailValidationManager().ValidateAdvanceSearchRecipients(null, List("anna@alpha.com;x@delta.com"), List("anna@alpha.com"),
                List("x@delta.com"), new List<string>(), true, false, new List<string>(), false, "Both", true, false, "en-US", resources, catalog, new List<string>(), "other",
                Options(CatalogFormat.XML), null, 1);

            Assert.True(reader.AdvanceSearchErrorCheck(List("anna@alpha.com"), "other", "Both", catalog, new List<string>(), null, 1));
            Assert.Equal(new[] { "anna@alpha.com", "x@delta.com" }, results.Select(result => result.recipientEmail));
            // Even with validateAsError true, each recipient is expected to get only the
            // validation warning, including anna, who is in the catalog.
            Assert.All(results, result => Assert.Equal(Text("AS_Recipient_Validation_Msg"), result.Warnings.Single()));
        }

        [Fact]
        public void TheClientCatalogChecksAClientWithoutConstants()
        {
            // The client catalog of acme is loaded, but the check below runs for client "other".
            XDocument catalog = PlaceCatalog(1).LoadCatalogFile(Client, true);
            bool ErrorCheck(string recipients) => new CatalogFileReaderClient().AdvanceSearchErrorCheck(List(recipients), "other", "Both", catalog, new List<string>(),
                MatchData(1, catalog, recipients), 1);

            Assert.True(ErrorCheck("nobody@delta.com"));
            Assert.False(ErrorCheck("anna@alpha.com"));
        }

        [Fact]
        public void ReadsTheClientCatalogPastABlankRow()
        {
            // An empty row is inserted after the third data row, so carl's row comes after the
            // blank.
            XDocument catalog = new XDocument(Workbook(Rows.Take(3).Append(new string[0]).Concat(Rows.Skip(3))));
            var reader = new CatalogFileReaderClient();

            Assert.Equal(new[] { "carl@gamma.com" }, reader.RecipientsFoundInCatalog(catalog, List("carl@gamma.com"), "Both"));
            Assert.Single(reader.GetCatalogLookUpValuesForRecipient("carl@gamma.com", "gamma.com", "Both", catalog));
        }

        [Fact]
        public void FindsTheCatalogEntryOfOneOfItsSeveralEmails()
        {
            // One Email cell holds two addresses separated by a semicolon, and looking up the
            // second one must still return exactly one entry.
            XDocument catalog = new XDocument(new XElement("AdvanceSearchCatalog", new XElement("CatalogData",
                new XElement("Email", "dan@delta.com;eve@delta.com"), new XElement("Domain", "delta.com"), new XElement("ProjectCode", "P-400"))));

            Assert.Single(new CatalogFileReader().GetCatalogLookUpValuesForRecipient("eve@delta.com", "delta.com", "Both", catalog));
        }
    }
}
