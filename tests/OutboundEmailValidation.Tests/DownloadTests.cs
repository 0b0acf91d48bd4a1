/*
 * Checks downloading a client's catalog and supervisor list from a share folder and from a
 * SharePoint path mapped onto that same folder. Each download is saved in the files folder, and
 * the day is recorded in an Excel master workbook of last updates. Every test instance gets new
 * folders: the constructor repoints XDG_DATA_HOME, creates the files folder holding an empty
 * Catalog.evt, and maps the site; Dispose restores the variable. Helpers write share files of
 * chosen ages, read and write the master with EPPlus, and build options for client Acme with a
 * two-day frequency.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BravaTo.Encryptor;
using BravaTo.Searcher;
using OfficeOpenXml;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using Xunit;

namespace OutboundEmailValidation.Tests
{
    /// <summary>
    /// Catalog and supervisor downloads from a network share (a folder, through the mpr.dll stand-in) and from
    /// SharePoint (a folder standing in for the site) into the add-in's files folder. That folder is under
    /// LocalApplicationData, which Mono takes from XDG_DATA_HOME: each test points it at a new folder.
    /// </summary>
    public class DownloadTests : IDisposable
    {
        private const string Site = "https://contoso.sharepoint.com/sites/evt";
        /// <summary>
        /// Kept so Dispose can restore it. If it was unset, restoring null removes the variable
        /// again.
        /// </summary>
        private readonly string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly string files;
        /// <summary>
        /// A new share per test instance, so files from one test never reach another.
        /// </summary>
        private readonly string share = TestSettings.NewFolder();

        public DownloadTests()
        {
            string local = TestSettings.NewFolder();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", local);
            files = Path.Combine(local, "OutboundEmailValidation", "Files");
            Directory.CreateDirectory(files);
            // the installed catalog, by which the download managers find the files folder
            File.WriteAllText(Path.Combine(files, "Catalog.evt"), "");
            // Maps the site URL to the share folder, so site paths such as "/Shared
            // Documents/Catalog" resolve inside it.
            TestSettings.Set("SharePointSite:" + Site, share);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        }

        /// <summary>
        /// Same yyyy-MM-dd form that LastUpdate cuts from the master cell.
        /// </summary>
        private static string Today => DateTime.Now.ToString("yyyy-MM-dd");

        /// <summary>
        /// A one-sheet SpreadsheetML table: a header row, then one data row. The header text is
        /// what the "Name" case changes to make the catalog unacceptable.
        /// </summary>
        private static string Catalog(string header, string email)
        {
            return "<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\"><Worksheet><Table>"
                + "<Row><Cell><Data>" + header + "</Data></Cell><Cell><Data>Domain</Data></Cell></Row>"
                + "<Row><Cell><Data>" + email + "</Data></Cell><Cell><Data>example.com</Data></Cell></Row></Table></Worksheet></Workbook>";
        }

        private void WriteShareFile(string name, string text, int daysAgo)
        {
            string path = Path.Combine(share, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            // The back-dated write time lets the tests check that the more recent file is the one
            // copied.
            File.SetLastWriteTime(path, DateTime.Now.AddDays(-daysAgo));
        }

        /// <summary>The master file of last updates (as the installation ships it), with Acme's last update if given</summary>
        private string WriteMaster(string fileType, int? daysAgo)
        {
            string path = Path.Combine(files, fileType == "Catalog" ? "EVTCatalogLastUpdated.xlsx" : "SupervisorListLastUpdated.xlsx");
            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                var sheet = package.Workbook.Worksheets.Add(fileType + "LastUpdateDetails");
                sheet.Cells[1, 1].Value = "Client";
                sheet.Cells[1, 2].Value = "LastUpdated";
                // With no age, the sheet holds only its header, so there is no Acme row.
                if (daysAgo != null)
                {
                    sheet.Cells[2, 1].Value = "Acme";
                    // Written as yyyy-MM-dd HH:mm:ss so that LastUpdate's first ten characters
                    // give the day.
                    sheet.Cells[2, 2].Value = DateTime.Now.AddDays(-daysAgo.Value).ToString("yyyy-MM-dd HH:mm:ss");
                }
                package.Save();
            }
            return path;
        }

        /// <summary>The day of Acme's last update in the master file</summary>
        private static string LastUpdate(string master, string fileType)
        {
            using (var package = new ExcelPackage(new FileInfo(master)))
            {
                var sheet = package.Workbook.Worksheets[fileType + "LastUpdateDetails"];
                // Scans column A for "Acme" and returns the first ten characters of column B in
                // the same row. The result is null when there is no Acme row, and an exception if
                // there are two.
                return sheet.Cells["A:A"].Where(c => c.Text == "Acme").Select(c => sheet.Cells[c.Start.Row, 2].Text.Substring(0, 10)).SingleOrDefault();
            }
        }

        private CatalogMaintenanceOptions CatalogOptions(string connectionType, string path)
        {
            // A frequency of 2 means a last update 3 days ago is due, 1 day ago is not, and no
            // record at all is due.
            return new CatalogMaintenanceOptions { ClientAccountName = "Acme", CatalogConnectionType = connectionType, URL = Site, Path = path, CatalogUpateFrequency = 2, DownloadLatestCatalog = true, IsASEnabled = true };
        }

        [Theory]
        [InlineData(null, "Email", true)]
        [InlineData(3, "Email", true)]
        [InlineData(1, "Email", false)]
        [InlineData(null, "Name", false)]
        public async Task NetworkDriveGivesTheNewestValidCatalogWhenTheLastUpdateIsOlderThanTheFrequency(int? daysAgo, string header, bool downloads)
        {
            string master = WriteMaster("Catalog", daysAgo);
            WriteShareFile(Path.Combine("old", "EVTCATALOG_acme.xml"), Catalog(header, "old@example.com"), 2);
            WriteShareFile("EVTCATALOG_acme_v2.xml", Catalog(header, "new@example.com"), 1);

            // The call returns true even when nothing is copied, as in the 1-day and "Name" cases.
            Assert.True(await new NetworkDriveManager().DownloadCatalogFileFromNetworkDrive(CatalogOptions("NetworkDrive", share), files, "N"));

            // Saved under the options' account-name casing "Acme", although the share file is
            // lowercase.
            string catalog = Path.Combine(files, "EVTCATALOG_Acme.xml");
            Assert.Equal(downloads, File.Exists(catalog));
            Assert.True(!downloads || File.ReadAllText(catalog).Contains("new@example.com"));
            // When downloaded, the day is today. Otherwise it stays the written day, or stays
            // absent when no age was given.
            Assert.Equal(downloads ? Today : daysAgo == null ? null : DateTime.Now.AddDays(-daysAgo.Value).ToString("yyyy-MM-dd"), LastUpdate(master, "Catalog"));
        }

        [Fact]
        public async Task NetworkDriveDownloadFailsWhenTheShareCannotBeConnected()
        {
            // The missing subfolder makes the connection fail, which is reported as false.
            Assert.False(await new NetworkDriveManager().DownloadCatalogFileFromNetworkDrive(CatalogOptions("NetworkDrive", Path.Combine(share, "missing")), files, "N"));
        }

        [Fact]
        public async Task NetworkDriveCatalogIsEncryptedWhenConfigured()
        {
            WriteShareFile("EVTCATALOG_acme.xml", Catalog("Email", "new@example.com"), 1);
            CatalogMaintenanceOptions options = CatalogOptions("NetworkDrive", share);
            options.CatalogFileEncryption = true;

            await new NetworkDriveManager().DownloadCatalogFileFromNetworkDrive(options, files, "N");

            // With encryption on, only the .evt file remains and its text is unreadable.
            // Decrypting with "N" restores the catalog.
            string encrypted = Path.Combine(files, "EVTCATALOG_Acme.evt");
            Assert.False(File.Exists(Path.Combine(files, "EVTCATALOG_Acme.xml")));
            Assert.DoesNotContain("new@example.com", File.ReadAllText(encrypted));
            Assert.Contains("new@example.com", File.ReadAllText(new EncryptDecrypt().DecryptFile(encrypted, "N")));
        }

        [Theory]
        [InlineData("SharePoint", true)]
        [InlineData("NetworkDrive", false)]
        public void CatalogDownloadManagerDownloadsByTheConnectionType(string connectionType, bool downloads)
        {
            string master = WriteMaster("Catalog", null);
            // The "_old" file is older, so the newer file's address must be the one saved.
            WriteShareFile(Path.Combine("Shared Documents", "Catalog", "EVTCATALOG_acme_old.xml"), Catalog("Email", "old@example.com"), 2);
            WriteShareFile(Path.Combine("Shared Documents", "Catalog", "EVTCATALOG_acme.xml"), Catalog("Email", "new@example.com"), 1);

            // a share that is not a mapped network drive is left for a retry (false)
            Assert.Equal(downloads, new CatalogDownloadManager().DownloadCatalogFile(new List<CatalogMaintenanceOptions> { CatalogOptions(connectionType, "/Shared Documents/Catalog") }));

            string catalog = Path.Combine(files, "EVTCATALOG_Acme.xml");
            Assert.Equal(downloads, File.Exists(catalog) && File.ReadAllText(catalog).Contains("new@example.com"));
            Assert.Equal(downloads ? Today : null, LastUpdate(master, "Catalog"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SupervisorListIsDownloadedFromSharePointAndRead(bool encrypted)
        {
            string master = WriteMaster("Supervisor", 3);
            WriteShareFile(Path.Combine("Supervisors", "EVTSupervisorDetails_acme.csv"), "id,supervisormail\nS1,boss@example.com\nS2,\n,nobody@example.com\n", 1);
            // The lowercase "sharepoint" connection type is expected to work like "SharePoint".
            var options = new SupervisorMaintenanceOptions { ClientAccountName = "Acme", CatalogConnectionType = "sharepoint", URL = Site, Path = "/Supervisors", SupervisorFileUpdateFrequency = 2, SupervisorFileEncryption = encrypted, DownloadLatestSupervisorFile = true, MapSupervisorDetailFromFile = true };
            var manager = new SupervisorDownloadManager();

            Assert.True(manager.DownloadSupervisorFile(new List<SupervisorMaintenanceOptions> { options }));

            Assert.Equal(encrypted, File.Exists(Path.Combine(files, "EVTSupervisorDetails_Acme.evt")));
            Assert.Equal(!encrypted, File.Exists(Path.Combine(files, "EVTSupervisorDetails_Acme.csv")));
            Assert.Equal(Today, LastUpdate(master, "Supervisor"));
            // Of the three CSV rows, only S1 has both a code and a mail, so it is the only
            // supervisor read back.
            Assert.Equal("S1 boss@example.com", string.Join(";", manager.GetSupervisorlistFromFile("N", "Acme", encrypted).Select(s => s.SupervisorCode + " " + s.SupervisorName)));
        }

        [Theory]
        [InlineData("Catalog", "SharePoint")]
        [InlineData("Catalog", "NetworkDrive")]
        [InlineData("Supervisor", "SharePoint")]
        [InlineData("Supervisor", "NetworkDrive")]
        public async Task FailedEncryptionLeavesNoPlainFileAndNoUpdate(string fileType, string connectionType)
        {
            string master = WriteMaster(fileType, 3);
            bool catalog = fileType == "Catalog";
            // The plain file name is .xml for a catalog and .csv for a supervisor list.
            string name = catalog ? "EVTCATALOG_Acme" : "EVTSupervisorDetails_Acme", plain = name + (catalog ? ".xml" : ".csv");
            WriteShareFile(Path.Combine("Lists", plain), catalog ? Catalog("Email", "new@example.com") : "id,supervisormail\nS1,boss@example.com\n", 1);
            // the encrypted file cannot be written: a folder has its name
            Directory.CreateDirectory(Path.Combine(files, name + ".evt"));
            // SharePoint takes a site path; the network drive takes the share's real folder.
            string path = connectionType == "SharePoint" ? "/Lists" : Path.Combine(share, "Lists");
            CatalogMaintenanceOptions options = CatalogOptions(connectionType, path);
            options.CatalogFileEncryption = true;
            var supervisorOptions = new SupervisorMaintenanceOptions { ClientAccountName = "Acme", URL = Site, Path = path, SupervisorFileUpdateFrequency = 2, SupervisorFileEncryption = true };

            // Only the network drive branch assigns this; the SharePoint calls' results are not
            // used.
            bool downloaded = false;
            if (connectionType == "SharePoint" && catalog)
                new SharePointManager().DownloadCatalogFileFromSharePoint(options, files, "N");
            else if (connectionType == "SharePoint")
                new SharePointManager().DownloadSupervisorList(files, supervisorOptions, "N");
            else
                downloaded = catalog ? await new NetworkDriveManager().DownloadCatalogFileFromNetworkDrive(options, files, "N")
                    : await new NetworkDriveManager().DownloadSupervisorFileFromNetworkDrive(supervisorOptions, files, "N");

            Assert.False(downloaded);
            // No plain copy may be left behind when the encrypted file cannot be written.
            Assert.False(File.Exists(Path.Combine(files, plain)));
            // The master still shows the day written three days ago, so no update was recorded.
            Assert.Equal(DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd"), LastUpdate(master, fileType));
        }

        [Fact]
        public void SupervisorListIsReadPastBlankAndShortLines()
        {
            File.WriteAllText(Path.Combine(files, "EVTSupervisorDetails_Acme.csv"), "id,supervisormail\nS1,boss@example.com\n\nS2\nS3,chief@example.com\n");

            // The blank line and the line with only "S2" are skipped, so only S1 and S3 are read.
            Assert.Equal("S1 boss@example.com;S3 chief@example.com", string.Join(";", new SupervisorDownloadManager().GetSupervisorlistFromFile("N", "Acme", false).Select(s => s.SupervisorCode + " " + s.SupervisorName)));
        }

        [Fact]
        public void EncryptionKeyIsTheConfiguredPassphrase()
        {
            string plain = Path.Combine(files, "list.csv"), encrypted = Path.Combine(files, "list.evt"), read = null;
            File.WriteAllText(plain, "id,supervisormail");
            // Encryption and the first decryption both run with this passphrase set.
            TestSettings.Set("CatalogEncryptionPassphrase", "a passphrase of this installation");
            try
            {
                new EncryptDecrypt().EncryptFile(plain, encrypted, "N");
                Assert.Equal("id,supervisormail", File.ReadAllText(new EncryptDecrypt().DecryptFile(encrypted, "N")));
            }
            finally
            {
                // Cleared in finally so later tests use the default key.
                TestSettings.Set("CatalogEncryptionPassphrase", null);
            }

            // Without the passphrase, decryption either throws, which leaves read null, or yields
            // other text. Either way the original text does not come back.
            try { read = File.ReadAllText(new EncryptDecrypt().DecryptFile(encrypted, "N")); } catch (System.Security.Cryptography.CryptographicException) { }
            Assert.NotEqual("id,supervisormail", read);
        }
    }
}
