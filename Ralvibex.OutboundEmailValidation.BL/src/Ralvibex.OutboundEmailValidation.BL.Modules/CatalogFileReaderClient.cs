/*
 * Reads spreadsheet-style XML catalogs (Worksheet, Row, Cell) and a per-client config file, turns
 * their email and domain columns into lowercase lists, and checks a recipient set against them.
 * GetCatalogXMLFilePath resolves each file location and sets IsAdminAccess from registry flags or
 * the user's Windows role. For a "Y" result it also refreshes copies in local application data.
 * The load methods decrypt encrypted files through EncryptDecrypt, passing that IsAdminAccess
 * value. AdvanceSearchErrorCheck combines catalog matches, bypass lists from the config and
 * per-row lookup columns into a single Boolean. The "Email", "Domain" and "Both" keys choose which
 * columns count, and most methods return empty or default results on exceptions.
 */
using BravaTo.EventLogger;
using BravaTo.Encryptor;
using BravaTo.Searcher.AdvanceSearchValidators;
using Ralvibex.OutboundEmailValidation.Logger.Implementations;
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Implements ICatalogFileReader. Apart from the logger and the logging flag, its only state is
    /// IsAdminAccess, which each GetCatalogXMLFilePath call overwrites. DecryptCatalogXMLFile reads
    /// that value, so a path lookup must run before any decryption; the load methods ensure this by
    /// resolving the path first.
    /// </summary>
    public class CatalogFileReaderClient : ICatalogFileReader
    {
        /// <summary>
        /// Key identifiers are compared with ==, which is ordinal and case-sensitive, so a key such
        /// as "email" falls through every branch and yields no values or matches. Domain also
        /// doubles as the element name read by GetBlacklistDomains and GetASByPassedDomains.
        /// </summary>
        private const string Email = "Email";
        private const string Domain = "Domain";
        private const string Both = "Both";

        /// <summary>
        /// Read once in the constructor; when true, resolved catalog paths are written to _logger
        /// at LogLevel.All.
        /// </summary>
        private bool IsAdvanceSearchLoggingEnabled
        {
            get;
            set;
        }

        private ILogger _logger
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the admin flag found by the last GetCatalogXMLFilePath call, usually "Y", "N" or
        /// the raw registry text. It stays null until that method first completes, and it is the
        /// value handed to EncryptDecrypt.DecryptFile.
        /// </summary>
        public string IsAdminAccess
        { get; set; }

        /// <summary>
        /// Receives exceptions caught in the matching and blacklist methods; the constructor
        /// assigns a fresh instance again.
        /// </summary>
        ErrorLogger errorLogger = new ErrorLogger();

        /// <summary>
        /// Creates the loggers and reads the logging switch; IsAdminAccess is not set here, so it
        /// stays null until a path lookup runs.
        /// </summary>
        public CatalogFileReaderClient()
        {
            this.errorLogger = new ErrorLogger();
            _logger = new Logger.Implementations.Logger();
            // AppSettings returns null for a missing key, so .ToString() throws and the object
            // cannot be built. A present value must parse as a Boolean, for example "true" or
            // "False", or Convert.ToBoolean throws FormatException.
            this.IsAdvanceSearchLoggingEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings["IsAdvanceSearchLoggingEnabled"].ToString());
        }

        /// <summary>
        /// Returns the first Row element under any Worksheet, which the other readers treat as the
        /// header row and skip; null when the document has no such row or the query throws. The
        /// double Descendants call can list elements more than once, which does not change the
        /// first match.
        /// </summary>
        public XElement GetCatalogLookHeader(XDocument catalogFileData)
        {
            XElement element = null;
            try
            {
                var list = catalogFileData.Descendants().ToList().Descendants().Where(x => x.Name.LocalName == "Worksheet")
                                         .Descendants().Where(x => x.Name.LocalName == "Row");
                element = list.FirstOrDefault();
            }
            catch (Exception)
            {
                element = null;
            }
            return element;
        }

        /// <summary>
        /// Resolves the full path of a file given relative to a base folder and, as a side effect,
        /// sets IsAdminAccess. With an XMLPath app setting the base is that folder under the web
        /// application root, which needs HttpContext.Current; without it the base is the local
        /// application data folder. The registry and role checks run in both cases, since
        /// IsAdminAccess is reassigned before returning.
        /// </summary>
        public string GetCatalogXMLFilePath(string filePath)
        {
            // Example: a root of C:\site\ and an XMLPath of Data give C:\site\Data, which is then
            // combined with a filePath such as OutboundEmailValidation\Files\constants.evt.
            // String.Empty marks the case handled later by the local application data branch.
            string path = ConfigurationManager.AppSettings.AllKeys.Contains("XMLPath") ?
               Path.Combine(HttpContext.Current.Server.MapPath("~/") + ConfigurationManager.AppSettings["XMLPath"], filePath) : String.Empty;
            string documentPath = filePath;
            // This local shadows the property of the same name; the property only receives its
            // value just before returning.
            string IsAdminAccess = string.Empty;
            // On a 64-bit OS the flag's registry location depends on a Bitness value, and the key
            // holding it includes a version number, so the CurVer value is read first.
            if (Environment.Is64BitOperatingSystem)
            {
                #region

                string strOutlookVersion = string.Empty;
                string strOutlookBitness = string.Empty;
                using (RegistryKey rk = Registry.ClassesRoot.OpenSubKey(@"Outlook.Application\\CurVer"))
                {
                    object objApplicationDoc = rk?.GetValue("");
                    if (objApplicationDoc != null)
                    {
                        // Keeps the text after the last dot of the CurVer value, for example
                        // "App.Application.16" gives "16", which forms the version folder "16.0"
                        // in the key read below. A missing key or value leaves it empty, and the
                        // version folder then becomes ".0".
                        strOutlookVersion = objApplicationDoc.ToString().Substring(objApplicationDoc.ToString().LastIndexOf('.') + 1);
                    }
                }

                // Outer try: any failure of both registry attempts ends in the Windows role check,
                // so IsAdminAccess always receives a value on this path.
                try
                {
                    try
                    {
                        using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                        {
                            // OpenSubKey returns null for a missing key and GetValue returns null
                            // for a missing value, so the chained call throws
                            // NullReferenceException and control moves to the HKEY_CURRENT_USER
                            // retry.
                            strOutlookBitness = rk.OpenSubKey(@"SOFTWARE\Microsoft\Office\" + strOutlookVersion + ".0\\Outlook").GetValue("Bitness").ToString();
                            // An x64 bitness reads the flag from the native SOFTWARE key; any
                            // other value reads the WOW6432Node copy inside the same 64-bit view.
                            if (string.Equals(strOutlookBitness, "x64", StringComparison.OrdinalIgnoreCase))
                            {
                                IsAdminAccess = rk.OpenSubKey(@"SOFTWARE\Microsoft\OEVT").GetValue("IsAdminBuild").ToString();
                            }
                            else
                            {
                                IsAdminAccess = rk.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\OEVT").GetValue("IsAdminBuild").ToString();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Retries the same key under HKEY_CURRENT_USER. If the bitness read itself
                        // failed, strOutlookBitness is still empty, so the WOW6432Node path is
                        // chosen.
                        if (string.Equals(strOutlookBitness, "x64", StringComparison.OrdinalIgnoreCase))
                        {
                            using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                            {
                                IsAdminAccess = rk.OpenSubKey(@"SOFTWARE\Microsoft\OEVT").GetValue("IsAdminBuild").ToString();
                            }
                        }
                        else
                        {
                            using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                            {
                                IsAdminAccess = rk.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\OEVT").GetValue("IsAdminBuild").ToString();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Last resort when neither hive holds the flag: "Y" when the current Windows
                    // identity is in the built-in Administrators role, otherwise "N".
                    bool isAdministrator;
                    // The identity is disposed after the role check; only the resulting Boolean is
                    // kept.
                    using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                    {
                        isAdministrator = new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
                    }
                    if (isAdministrator)
                    {
                        IsAdminAccess = "Y";
                    }
                    else
                    {
                        IsAdminAccess = "N";
                    }
                }

                #endregion Check if new tool installed
            }
            else
            {
                // On a 32-bit OS no version or bitness lookup is needed. The flag is read from the
                // 32-bit view of HKEY_LOCAL_MACHINE, then from HKEY_CURRENT_USER, and is otherwise
                // derived from the Administrators role.
                try
                {
                    try
                    {
                        using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                        {
                            IsAdminAccess = rk.OpenSubKey(@"SOFTWARE\Microsoft\OEVT").GetValue("IsAdminBuild").ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        using (RegistryKey rk = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
                        {
                            IsAdminAccess = rk.OpenSubKey(@"SOFTWARE\Microsoft\OEVT").GetValue("IsAdminBuild").ToString();
                        }
                    }
                }
                catch (Exception)
                {
                    // Same role-based fallback as in the 64-bit branch.
                    bool isAdministrator;
                    using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                    {
                        isAdministrator = new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
                    }
                    if (isAdministrator)
                    {
                        IsAdminAccess = "Y";
                    }
                    else
                    {
                        IsAdminAccess = "N";
                    }
                }
            }
            // Only taken without an XMLPath setting; the file is then expected under local
            // application data.
            if (string.IsNullOrEmpty(path))
            {
                #region  Get path of xml file

                // IsAdminAccess is non-null here because every branch above assigns it. Only an
                // exact "Y" after trimming creates the folders and refreshes the local copy. Any
                // other value returns the local path without checking that the file exists.
                if (IsAdminAccess.Trim() == "Y")
                {
                    // Creates OutboundEmailValidation and its Files subfolder so File.Copy below
                    // has a destination directory; the callers' relative paths point into that
                    // Files folder.
                    if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OutboundEmailValidation")))
                    {
                        Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OutboundEmailValidation"));
                    }
                    if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"OutboundEmailValidation\Files")))
                    {
                        Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"OutboundEmailValidation\Files"));
                    }
                    // First run for this file: copies the installed copy from Program Files (x86)
                    // on a 64-bit OS, or from Program Files on a 32-bit OS. File.Copy throws if
                    // the installed file is missing, and nothing in this method catches that.
                    if (!File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), documentPath)))
                    {
                        string strCatalogFilePath = string.Empty;
                        if (Environment.Is64BitOperatingSystem)
                        {
                            strCatalogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), documentPath); ;
                        }
                        else
                        {
                            strCatalogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), documentPath);
                        }
                        File.Copy(strCatalogFilePath, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), documentPath));
                    }
                    else if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), documentPath)))
                    {
                        string strCatalogFilePath = string.Empty;
                        string strExistingCatalogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), documentPath);
                        strCatalogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), documentPath);
                        if (Environment.Is64BitOperatingSystem)
                        {
                            strCatalogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), documentPath);
                        }
                        else
                        {
                            strCatalogFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), documentPath);
                        }
                        // When a local copy exists, the installed copy replaces it only if its
                        // creation time is later. For an installed file that does not exist,
                        // FileInfo reports the earliest file time, so nothing is copied.
                        FileInfo fiNewCatalogFile = new FileInfo(strCatalogFilePath);
                        FileInfo fiExistingCatalogFile = new FileInfo(strExistingCatalogFilePath);

                        DateTime dtNewCatalogFileDate = fiNewCatalogFile.CreationTime;
                        DateTime dtExistingCatalogFileDate = fiExistingCatalogFile.CreationTime;

                        if (dtNewCatalogFileDate > dtExistingCatalogFileDate)
                        {
                            File.Copy(strCatalogFilePath, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), documentPath), true);
                        }
                    }
                }
                // The returned path points at local application data whether or not a file is
                // there; decryption or XDocument.Load fails later if it is missing.
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), documentPath);
                #endregion Get path of xml file
            }
            if (IsAdvanceSearchLoggingEnabled)
            {
                _logger.WriteLog("GetCatalogXMLFilePath  : strXmlPath = " + path, EVTEnum.LogLevel.All, "");
            }
            // Publishes the flag for DecryptCatalogXMLFile, which passes it to
            // EncryptDecrypt.DecryptFile.
            this.IsAdminAccess = IsAdminAccess;
            return path;
        }

        /// <summary>
        /// Returns the catalog for a client from the folder holding catalog_default.evt. It reads
        /// EVTCATALOG_ followed by the client name with .evt (decrypted) or .xml (plain), or the
        /// decrypted default catalog when that client file does not exist. Example: client ABC with
        /// encryptedFile false looks for ...\Files\EVTCATALOG_ABC.xml.
        /// </summary>
        public XDocument LoadCatalogFile(string selectedClientNode = "", bool encryptedFile = false)
        {
            XDocument CatalogFileData;
            #region Decrypt Catalog and Load Data
            // Resolving the path also sets IsAdminAccess, which the decryption on the next line
            // depends on.
            string strDefaultCatalogFilePath = this.GetCatalogXMLFilePath("OutboundEmailValidation\\Files\\" + "catalog_default.evt");
            // The default catalog is decrypted up front and then replaced by both branches below,
            // so a missing or unreadable default makes the call throw even when the client file
            // exists. Each GetCatalogXMLFilePath call repeats the registry reads and the copy
            // check.
            CatalogFileData = this.DecryptCatalogXMLFile(strDefaultCatalogFilePath, true);
            string defaultCatalogPath = GetCatalogXMLFilePath("OutboundEmailValidation\\Files\\" + "catalog_default.evt");
            // The client file is looked up beside the default catalog, so both resolve to the same
            // local or XMLPath folder.
            FileInfo fi = new FileInfo(defaultCatalogPath);
            string catatlogfilePath = "";
            if (encryptedFile)
            {
                catatlogfilePath = Path.Combine(fi.Directory.FullName, "EVTCATALOG_" + selectedClientNode + ".evt");
            }
            else
            {
                catatlogfilePath = Path.Combine(fi.Directory.FullName, "EVTCATALOG_" + selectedClientNode + ".xml");
            }

            if (File.Exists(catatlogfilePath))
            {
                if (IsAdvanceSearchLoggingEnabled) { _logger.WriteLog("GetCatalogXMLFilePath  : catatlogfilePath = " + catatlogfilePath, EVTEnum.LogLevel.All, ""); }
                if (encryptedFile == true)
                {
                    CatalogFileData = this.DecryptCatalogXMLFile(catatlogfilePath, true);
                }
                else
                {
                    // Plain client catalogs are loaded directly, without decryption.
                    CatalogFileData = XDocument.Load(catatlogfilePath);
                }
            }
            else
            {
                // Falls back to the default catalog, decrypted a second time.
                CatalogFileData = this.DecryptCatalogXMLFile(defaultCatalogPath, true);
                if (IsAdvanceSearchLoggingEnabled) { _logger.WriteLog("GetCatalogXMLFilePath  : defaultFilePath = " + defaultCatalogPath, EVTEnum.LogLevel.All, ""); }
            }
            #endregion Decrypt Catalog and Load Data
            return CatalogFileData;
        }

        /// <summary>
        /// Loads and decrypts constants.evt, the per-client settings file. Every config lookup
        /// below calls this, so each lookup re-resolves the path and decrypts the file again.
        /// </summary>
        public XDocument LoadClientConfigFile()
        {
            #region Decrypt Catalog and Load Data
            string ClientConfigFilePath = GetCatalogXMLFilePath("OutboundEmailValidation\\Files\\" + "constants.evt");
            XDocument ClientConfigFileData = this.DecryptCatalogXMLFile(ClientConfigFilePath, true);
            #endregion Decrypt Catalog and Load Data
            return ClientConfigFileData;
        }

        /// <summary>
        /// With IsCatalogEncrypted true, DecryptFile receives the path and the IsAdminAccess value
        /// from the most recent path lookup and returns the location that XDocument.Load reads.
        /// With false, the argument goes through GetCatalogXMLFilePath again. Every caller here
        /// passes true.
        /// </summary>
        private XDocument DecryptCatalogXMLFile(String filePath, Boolean IsCatalogEncrypted)
        {
            XDocument catalogFileData;
            if (IsCatalogEncrypted)
            {
                #region Decrypt Catalog
                //Decryptor Method Call

                String FilePathUrl = new EncryptDecrypt().DecryptFile(filePath, this.IsAdminAccess);
                catalogFileData = XDocument.Load(FilePathUrl);
                #endregion Decrypt Catalog
            }
            else
            {
                #region Load Outlook Configuration
                catalogFileData = XDocument.Load(GetCatalogXMLFilePath(filePath));
                #endregion Load Outlook Configuration
            }

            return catalogFileData;
        }

        /// <summary>
        /// Collects lowercase, trimmed catalog values from every Row after the header. In each row
        /// the first element inside the Cell elements is read as the email column and the second as
        /// the domain column. That holds only while each Cell contains exactly one child element
        /// such as Data; an empty Cell without a child shifts the domain read to the next cell.
        /// </summary>
        public List<string> GetCatalogValues(XDocument xmlDoc, string keyIdentifier)
        {
            var descendants = xmlDoc.Descendants().ToList()
                                         .Where(x => x.Name.LocalName == "Worksheet")
                                         .Descendants().Where(x => x.Name.LocalName == "Row");
            List<string> catalogValues = new List<string>();
            // An exception stops the row loop; values gathered before it are still returned.
            try
            {
                // Skip(1) drops the header row, the same row GetCatalogLookHeader returns.
                foreach (var item in descendants.Skip(1))
                {
                    if (keyIdentifier == Email)
                    {
                        string strEmail = item.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().FirstOrDefault()?.Value.ToString();
                        string strDomain = item.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().Skip(1).FirstOrDefault()?.Value.ToString();
                        if (!string.IsNullOrEmpty(strEmail) && !strEmail.Equals("*") && strEmail.Contains("@"))
                        {
                            if (strEmail.Contains(";"))
                            {
                                List<string> lstEmails = GetMultiRecipientEmail(strEmail, strDomain);
                                if (lstEmails != null && lstEmails.Count > 0)
                                {
                                    catalogValues.AddRange(lstEmails);
                                }
                            }
                            else
                            {
                                catalogValues.Add(strEmail.ToLower().Trim());
                            }
                        }
                    }
                    else if (keyIdentifier == Domain)
                    {
                        // Domain mode takes a domain only from rows whose email column is blank or
                        // "*", so a row naming a specific address never contributes its domain
                        // here. Example: email "*" with domain "X.com " gives "x.com".
                        string strEmail = item.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().FirstOrDefault()?.Value.ToString();
                        string strDomain = item.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().Skip(1).FirstOrDefault()?.Value.ToString();
                        if (!string.IsNullOrEmpty(strDomain) && !strDomain.Equals("*") && (string.IsNullOrWhiteSpace(strEmail) || strEmail.Equals("*")))
                        {
                            catalogValues.Add(strDomain.ToLower().Trim());
                        }
                    }
                    else if (keyIdentifier == Both)
                    {
                        // Both mode applies the email and domain rules to the same row and keeps
                        // both results. A row adds either an address or a domain, never both,
                        // since the domain rule needs a blank or "*" email.
                        string strEmail = item.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().FirstOrDefault()?.Value.ToString();
                        string strDomain = item.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().Skip(1).FirstOrDefault()?.Value.ToString();
                        if (!string.IsNullOrEmpty(strEmail) && !strEmail.Equals("*") && strEmail.Contains("@"))
                        {
                            if (strEmail.Contains(";"))
                            {
                                List<string> lstEmails = GetMultiRecipientEmail(strEmail, strDomain);
                                if (lstEmails != null && lstEmails.Count > 0)
                                {
                                    catalogValues.AddRange(lstEmails);
                                }
                            }
                            else
                            {
                                catalogValues.Add(strEmail.ToLower().Trim());
                            }
                        }
                        if (!string.IsNullOrEmpty(strDomain) && !strDomain.Equals("*"))
                        {
                            if (string.IsNullOrWhiteSpace(strEmail) || strEmail.Equals("*"))
                            {
                                catalogValues.Add(strDomain.ToLower().Trim());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return catalogValues;
        }

        public List<string> RecipientsFoundInCatalog(XDocument CatalogFileData, List<string> recipientList, string keyIdentifier)
        {
            List<string> RecipientFoundInCatalog = new List<string>();
            List<string> catalogValues = new List<string>();
            try
            {
                // Split('@')[1] takes the text after the first "@"; the domains are lowercased and
                // deduplicated.
                List<string> DomainList = recipientList.Where(recipient => recipient.Contains('@'))
                                                         .Select(recipient => recipient.Split('@')[1].ToLower()).Distinct().ToList();
                catalogValues = GetCatalogValues(CatalogFileData, keyIdentifier);
                // Deduplication matters for the SingleOrDefault calls below, which throw
                // InvalidOperationException when a value occurs more than once.
                catalogValues = catalogValues.Distinct().ToList();
                if (catalogValues != null)
                {
                    if (keyIdentifier == Email)
                    {
                        foreach (var recipient in recipientList)
                        {
                            if (catalogValues.Contains(recipient))
                            {
                                RecipientFoundInCatalog.Add(recipient);
                            }
                        }
                    }
                    else if (keyIdentifier == Domain)
                    {
                        List<string> lstDomain = new List<string>();
                        foreach (var domain in DomainList)
                        {
                            // Each recipient domain contributes at most one catalog value, the
                            // domain itself.
                            string singleDomain = catalogValues.SingleOrDefault(s => s.Equals(domain));
                            if (!string.IsNullOrEmpty(singleDomain))
                            {
                                lstDomain.Add(singleDomain);
                            }
                        }
                        RecipientFoundInCatalog = lstDomain;
                    }
                    else if (keyIdentifier == Both)
                    {
                        List<string> lstDomain = new List<string>();
                        foreach (var recipient in recipientList)
                        {
                            if (catalogValues.Contains(recipient))
                            {
                                RecipientFoundInCatalog.Add(recipient);
                            }
                            string singleDomain = "";
                            // Addresses without "@" are matched only as whole addresses; the
                            // domain check is skipped for them.
                            if (recipient.Contains('@'))
                            {
                                singleDomain = catalogValues.SingleOrDefault(s => s.Equals(recipient.Split('@')[1].ToLower().ToString()));
                            }
                            if (!string.IsNullOrEmpty(singleDomain))
                            {
                                lstDomain.Add(singleDomain);
                            }
                        }
                        // Domains are appended after the addresses; a domain shared by several
                        // recipients appears once after the final Distinct.
                        RecipientFoundInCatalog.AddRange(lstDomain);
                    }
                }
                RecipientFoundInCatalog = RecipientFoundInCatalog.Distinct().ToList();
            }
            catch (Exception ex)
            {
                // Failures are logged, and the recipients gathered up to that point are returned.
                errorLogger.LogException(ex);
            }

            return RecipientFoundInCatalog;
        }

        /// <summary>
        /// Returns true when the recipient set fails the check and false when it passes. Lowercased
        /// recipients are matched against the catalog, and bypass lists from the client config then
        /// remove addresses and domains. More than one remaining domain gives true at once. With at
        /// most one, other known recipients' lookup columns are compared with
        /// advancedMatchCatalogData.CatalogLookUpValue, and true means a recipient matched fewer
        /// than minTargetMatchRequired entries. Without lookup data, true means no recipient is in
        /// the catalog. Any exception is logged and returns true.
        /// </summary>
        public bool AdvanceSearchErrorCheck(List<string> allRecipient, string selectedClientNode, string keyIdentifier, XDocument catalogFileData, List<string> WhitelistsDomains, AdvancedMatchCatalogData advancedMatchCatalogData, int minTargetMatchRequired)
        {
            bool affirm = false;
            bool isBlackError = false;
            bool isBlackConditionError = false;
            bool withResultRecipientReChecked = false;
            bool isAllRecipientsAreUnknown = false;
            int minCountRequired = 0;

            try
            {

                // The last Blacklist element of the client's config supplies BlockError and
                // ErrorWith4EyeCheck. A missing attribute, or a value bool.Parse rejects, throws,
                // and the method then returns true.
                IEnumerable<XElement> blacklistelement = GetBlacklistDomainConfigValues(selectedClientNode) ?? Enumerable.Empty<XElement>();
                foreach (XElement item in blacklistelement)
                {
                    //BlackListed Domain Values from xml
                    isBlackError = bool.Parse(item.Attributes("BlockError").FirstOrDefault().Value);
                    isBlackConditionError = bool.Parse(item.Attributes("ErrorWith4EyeCheck").FirstOrDefault().Value);
                }

                // Only addresses containing "@" are checked, lowercased and deduplicated, so the
                // case-sensitive catalog matching sees the same form as the catalog values.
                var recipientList = allRecipient.Where(recipient => recipient.Contains('@')).Select(recipient => recipient.ToLower()).Distinct().ToList();
                // Check Recipient List within Catalog
                List<string> RecipientListFoundInCatalog = RecipientsFoundInCatalog(catalogFileData, recipientList, keyIdentifier);
                //For Getting Known REcipients in the List we are spliting it with domain name 
                List<string> objKnownRecipientDomainOnly = new List<string>();
                foreach (string email in RecipientListFoundInCatalog)
                {
                    if (email.Contains('@'))
                    {
                        objKnownRecipientDomainOnly.Add(email.Split('@')[1]);
                    }
                    else
                    {
                        objKnownRecipientDomainOnly.Add(email);
                    }
                }
                //Removing Duplicate Recipient with Same Domain From total Recipient list
                objKnownRecipientDomainOnly = objKnownRecipientDomainOnly.Distinct().ToList();
                List<string> allByPassedDomain = GetASByPassedDomains(selectedClientNode);
                List<string> allByPassedEmails = GetASByPassedEmails(selectedClientNode);
                // Recipients whose full address is on the bypass email list are dropped from
                // further checks; the comparison is exact, with both sides lowercase.
                List<string> allRecipientsToCheck = recipientList.Where(p => !allByPassedEmails.Any(p2 => p2.Equals(p))).Distinct().ToList();
                // Get All unknown Recipient Email List as well as Domain to validate if there is Unknown recipients have Known domain or not. 
                List<string> allunknownRecipient = allRecipientsToCheck.Where(recipient => recipient.Contains('@')).Select(recipient => recipient.Split('@')[1]).Distinct().ToList();
                List<string> allRecipientDomain = recipientList.Where(recipient => recipient.Contains('@')).Select(recipient => recipient.Split('@')[1]).Distinct().ToList();
                List<string> allRecipientDomainNotWhitelisted = allunknownRecipient.Where(p => !allByPassedDomain.Any(p2 => p2.Equals(p))).Distinct().ToList();
                if (allRecipientDomainNotWhitelisted.Count > 1 && allRecipientDomain.Count > 1)
                {
                    isAllRecipientsAreUnknown = true;
                }
                if (isAllRecipientsAreUnknown)
                {
                    affirm = true;
                }
                else
                {
                    // Reached with at most one non-bypassed domain.
                    if (allRecipientDomainNotWhitelisted.Count <= 1 && isAllRecipientsAreUnknown == false)
                    {
                        //Get all CatalogLookup Values
                        Dictionary<string, string> catalogValues = advancedMatchCatalogData.CatalogLookUpValue;
                        //Remove Initial Reicipient From Known Recipient If recipient send to Single recipient in AdvanceSearch by checking may Create issue with result where Now Send alert Due To delaer send 10 email other Alert Initial Sender send only Single email. 
                        List<string> recipientsFoundInCatalog = RecipientListFoundInCatalog.Select(x => x)
                                                    .Where(x => x != advancedMatchCatalogData.FirstRecipient).ToList();
                        Dictionary<string, string> catalogLookUp_new = new Dictionary<string, string>();
                        // The lookup comparison runs only when the first recipient has lookup
                        // values and some recipient other than FirstRecipient is in the catalog.
                        if (catalogValues.Count > 0 && recipientsFoundInCatalog.Count > 0)
                        {
                            List<string> allKnownContacts = new List<string>();
                            foreach (string known in allRecipientsToCheck)
                            {
                                // Builds a one-element list to reuse the domain projection: a
                                // recipient counts as a known contact when it contains an "@" and
                                // its domain is not on the bypass list.
                                var AllByPassedContacts = new List<string> { known }.Where(recipient => recipient.Contains('@')).Select(recipient => recipient.Split('@')[1]).Distinct().ToList();
                                var knownContacts = AllByPassedContacts.Where(p => !allByPassedDomain.Any(p2 => p2.Equals(p))).Distinct().ToList();
                                if (knownContacts.Count > 0)
                                {
                                    allKnownContacts.Add(known);
                                }
                            }
                            List<string> AllRecipientNew = recipientsFoundInCatalog;
                            // Known contacts, minus FirstRecipient, replace the catalog matches as
                            // the recipients to compare; the catalog matches are used only when
                            // there are no known contacts.
                            if (allKnownContacts.Count > 0)
                            {
                                AllRecipientNew = new List<string>();
                                AllRecipientNew = allKnownContacts.Select(x => x)
                                                .Where(x => x != advancedMatchCatalogData.FirstRecipient).ToList();

                            }
                            foreach (string AllSendToRecipient in AllRecipientNew)
                            {
                                // A fresh dictionary per recipient keeps the lookup values of
                                // different recipients apart; GetCatalogLookUpValue_new merges the
                                // values from all of one recipient's matching rows into it.
                                catalogLookUp_new = new Dictionary<string, string>();
                                // Rows are looked up with the first recipient's domain and the key
                                // identifier stored in advancedMatchCatalogData, not with this
                                // method's keyIdentifier argument.
                                foreach (XElement item in GetCatalogLookUpValuesForRecipient(AllSendToRecipient, advancedMatchCatalogData.FirstRecipientDomain, advancedMatchCatalogData.KeyIdentifier, catalogFileData))
                                {
                                    catalogLookUp_new = GetCatalogLookUpValue_new(item, advancedMatchCatalogData.Header, catalogLookUp_new);
                                }
                                //Get CatalogLookup Values
                                if (catalogLookUp_new != null && catalogLookUp_new.Values.Count > 0)
                                {
                                    //if theory data equals catalog lookup data
                                    foreach (KeyValuePair<string, string> item in catalogValues)
                                    {
                                        // Each entry of the first recipient's lookup and of this
                                        // recipient's lookup is split on ";" into distinct trimmed
                                        // parts. An empty key or value returns null, and the
                                        // resulting exception makes the method return true.
                                        List<string> catalogKeys = ConvertStringToStringList(item.Key);
                                        List<string> catalogValue = ConvertStringToStringList(item.Value);
                                        foreach (KeyValuePair<string, string> itemSelected in catalogLookUp_new)
                                        {
                                            List<string> otherKey = ConvertStringToStringList(itemSelected.Key);
                                            List<string> otherValue = ConvertStringToStringList(itemSelected.Value);
                                            // A pair counts when the keys share a part, ignoring
                                            // case, and every value part of the first recipient's
                                            // entry appears among this recipient's parts. Example:
                                            // Region "EU;US" against Region "us;eu;apac" counts
                                            // one; against "EU" alone it does not, since only one
                                            // of the two parts is found.
                                            if (catalogKeys.Where(p => otherKey.Any(x => x.Equals(p, StringComparison.OrdinalIgnoreCase)) && !string.IsNullOrEmpty(p)).Distinct().ToList().Count > 0)
                                            {
                                                List<string> intersection = catalogValue.Where(p => otherValue.Any(x => x.Equals(p, StringComparison.OrdinalIgnoreCase)) && !string.IsNullOrEmpty(p)).Distinct().ToList();
                                                if (catalogValue.Count == intersection.Count)
                                                {
                                                    minCountRequired = minCountRequired + 1;
                                                }
                                            }
                                        }
                                    }
                                    
                                    // With only one distinct recipient the flag is never set here,
                                    // so this branch then returns false.
                                    if (recipientList.Count > 1)
                                    {
                                        if (minCountRequired < minTargetMatchRequired)
                                        {
                                            withResultRecipientReChecked = true;
                                        }
                                    }
                                    // The match count is reset for each recipient; the first
                                    // recipient below the threshold stops both loops with a true
                                    // result.
                                    minCountRequired = 0;
                                    if (withResultRecipientReChecked)
                                    {
                                        break;
                                    }
                                }
                                if (withResultRecipientReChecked)
                                {
                                    break;
                                }
                            }
                            // True only when some recipient fell below the threshold.
                            affirm = withResultRecipientReChecked;
                        }
                        else
                        {
                            // Without lookup data or other catalog matches, the result is true
                            // only when no recipient is in the catalog at all.
                            if (RecipientListFoundInCatalog == null || RecipientListFoundInCatalog.Count == 0)
                            {
                                affirm = true;
                            }
                        }
                    }
                    else
                    {
                        #region Validation of Catalog Having Blacklist Domain Values

                        List<string> blacklistDomains = GetBlacklistDomains(selectedClientNode);
                        bool blacklistCondition = bool.Parse(blacklistelement.Attributes().FirstOrDefault(x => x.Name == "NotCondition").Value);
                        if (IsRecipientBlackListedDomain(blacklistDomains, blacklistCondition, allRecipient))
                        {
                            if (isBlackError)
                            {
                                if (isBlackConditionError)
                                {
                                    affirm = true;
                                }
                                else
                                {
                                    affirm = true;
                                }
                            }
                            else
                            {
                                if (RecipientListFoundInCatalog == null || RecipientListFoundInCatalog.Count == 0)
                                {
                                    affirm = true;
                                }
                            }
                        }
                        else
                        {
                            if (RecipientListFoundInCatalog == null || RecipientListFoundInCatalog.Count == 0)
                            {
                                affirm = true;
                            }
                        }
                    }
                    #endregion Validation of Catalog Having Blacklist Domain Values
                }
                return affirm;

            }
            catch (Exception ex)
            {
                errorLogger.LogException(ex);
                // Any exception, including failed config parsing, is logged and reported as true.
                return true;
            }
        }

        /// <summary>
        /// Loads the config again and returns the Blacklist elements under Recipients of the Client
        /// whose AccountName equals selectedClient exactly; if several clients match, the last one
        /// wins. Returns null when none match or on any exception. One example is a Client without
        /// an AccountName placed ahead of the match, which throws before the match is reached.
        /// </summary>
        public IEnumerable<XElement> GetBlacklistDomainConfigValues(string selectedClient)
        {
            IEnumerable<XElement> lstblacklistelement = null;
            try
            {
                var clientConfigFile = LoadClientConfigFile();
                var clients = clientConfigFile.Descendants("Clients").ToList().Descendants("Client").ToList();
                if (clients != null && clients.Count > 0)
                {
                    for (int clientCount = 0; clientCount < clients.Count; clientCount++)
                    {
                        if (clients[clientCount] != null && clients[clientCount].Attribute("AccountName").Value == selectedClient)
                        {
                            lstblacklistelement = clients[clientCount].Descendants("Recipients").Descendants("Blacklist");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return lstblacklistelement;
        }

        /// <summary>
        /// Same lookup as GetBlacklistDomainConfigValues, returning the AdvanceMathingByPassList
        /// elements under AdvancedMatching, or null.
        /// </summary>
        public IEnumerable<XElement> GetASByPassedDomainConfigValues(string selectedClient)
        {
            IEnumerable<XElement> elByPassedDomain = null;
            try
            {
                var clientConfigFile = LoadClientConfigFile();
                var clients = clientConfigFile.Descendants("Clients").ToList().Descendants("Client").ToList();
                if (clients != null && clients.Count > 0)
                {
                    for (int clientCount = 0; clientCount < clients.Count; clientCount++)
                    {
                        if (clients[clientCount] != null && clients[clientCount].Attribute("AccountName").Value == selectedClient)
                        {
                            elByPassedDomain = clients[clientCount].Descendants("AdvancedMatching").Descendants("AdvanceMathingByPassList");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
            }
            return elByPassedDomain;
        }

        /// <summary>
        /// Returns the lowercase, trimmed text of the Domain elements under the client's Blacklist.
        /// A null config result makes Descendants throw ArgumentNullException, so an unknown client
        /// yields an empty list.
        /// </summary>
        public List<string> GetBlacklistDomains(string selectedClient)
        {
            List<string> blacklistDomains = new List<string>();
            try
            {
                var domainNodes = GetBlacklistDomainConfigValues(selectedClient).Descendants(Domain).Nodes();

                // Each node is cast to XText, so a Domain holding anything but text throws, and
                // the domains read so far are returned.
                foreach (XText txt in domainNodes)
                {
                    blacklistDomains.Add(txt.Value.ToLower().Trim());
                }
                return blacklistDomains;
            }
            catch (Exception ex)
            {
                return blacklistDomains;
            }
        }

        /// <summary>
        /// Bypass domains for the advanced check, read like GetBlacklistDomains from the Domain
        /// elements of the bypass list; empty for an unknown client.
        /// </summary>
        public List<string> GetASByPassedDomains(string selectedClient)
        {
            List<string> allByPassedDomain = new List<string>();
            try
            {
                var domainNodes = GetASByPassedDomainConfigValues(selectedClient).Descendants(Domain).Nodes();

                foreach (XText txt in domainNodes)
                {
                    allByPassedDomain.Add(txt.Value.ToLower().Trim());
                }
                return allByPassedDomain;
            }
            catch (Exception ex)
            {
                return allByPassedDomain;
            }
        }

        /// <summary>
        /// Bypass addresses, read from the EmailId elements of the bypass list, lowercased and
        /// trimmed; empty for an unknown client or on error.
        /// </summary>
        public List<string> GetASByPassedEmails(string selectedClient)
        {
            List<string> allByPassedEmails = new List<string>();
            try
            {
                var domainNodes = GetASByPassedDomainConfigValues(selectedClient).Descendants("EmailId").Nodes();

                foreach (XText txt in domainNodes)
                {
                    allByPassedEmails.Add(txt.Value.ToLower().Trim());
                }
                return allByPassedEmails;
            }
            catch (Exception ex)
            {
                return allByPassedEmails;
            }
        }

        public bool IsRecipientBlackListedDomain(List<string> blacklistDomains, bool blacklistCondition, List<string> recepientList)
        {
            bool result = false;
            try
            {
                if (recepientList != null)
                {
                    foreach (string domain in recepientList.Where(recepient => recepient.Contains('@')).Select(recepient => recepient.Split('@')[1].ToLower()).Distinct().ToList())
                    {
                        if (blacklistCondition)
                        {
                            #region AND
                            if (blacklistDomains.Contains(domain))
                            {
                                result = false;
                            }
                            else
                            {
                                result = true;
                                break;
                            }
                            #endregion AND
                        }
                        else
                        {
                            #region OR
                            if (blacklistDomains.Contains(domain))
                            {
                                result = true;
                                break;
                            }
                            else
                            {
                                result = false;
                            }
                            #endregion OR
                        }
                    }
                }

            }
            catch (Exception ex)
            { errorLogger.LogException(ex); }
            return result;
        }

        /// <summary>
        /// Single-address form of the rule above. An address without "@" makes the index throw; the
        /// exception is logged and false is returned.
        /// </summary>
        public bool IsRecipientBlackListedDomain(List<string> blacklistDomains, bool blacklistCondition, string recepient)
        {
            bool result = false;
            try
            {
                if (!string.IsNullOrWhiteSpace(recepient))
                {
                    string domain = recepient.Split('@')[1].ToLower();
                    if (blacklistCondition)
                    {
                        #region AND
                        if (!blacklistDomains.Contains(domain))
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                        #endregion AND
                    }
                    else
                    {
                        #region OR
                        if (blacklistDomains.Contains(domain))
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                        #endregion OR
                    }
                }

            }
            catch (Exception ex)
            { errorLogger.LogException(ex); }
            return result;
        }

        /// <summary>
        /// Returns whether at least one recipient is covered by the catalog under the given key. At
        /// least one recipient must contain "@", because First() otherwise throws; the exception is
        /// logged and the result is false.
        /// </summary>
        public bool IsRecipientFoundInCatalog(List<string> recipientList, string keyIdentifier, XDocument catalogFileData)
        {
            bool result = false;
            List<string> catalogValues = new List<string>();
            try
            {
                string RecipientDomain = recipientList.Where(recipient => recipient.Contains('@'))
                                                     .Select(recipient => recipient.Split('@')[1].ToLower()).Distinct().ToList().First().ToString();
                catalogValues = GetCatalogValues(catalogFileData, keyIdentifier);
                if (catalogValues != null)
                {
                    if (keyIdentifier == Email)
                    {
                        #region Matching Email

                        // Email mode: exact, case-sensitive address match against the lowercase
                        // catalog values.
                        foreach (var catalogEmailOrDomain in recipientList)
                        {
                            if (catalogValues.Contains(catalogEmailOrDomain))
                            {
                                result = true;
                                break;
                            }
                        }

                        #endregion Matching Email
                    }
                    else if (keyIdentifier == Domain)
                    {
                        #region Matching Domain

                        // Domain mode: any recipient's domain, lowercased, among the catalog
                        // domains.
                        if (recipientList.Where(recipient => recipient.Contains('@')).Any(recipient => catalogValues.Contains(recipient.Split('@')[1].ToLower())))
                        {
                            result = true;
                        }

                        #endregion Matching Domain
                    }
                    else
                    {
                        #region Matching Both

                        foreach (var recipient in recipientList)
                        {
                            // Both mode: either the address itself or the text after its last "@"
                            // matches. An address without "@" is compared whole in both checks.
                            if (catalogValues.Contains(recipient) || catalogValues.Contains(recipient.Split('@').Last().ToLower()))
                            {
                                result = true;
                                break;
                            }
                        }

                        #endregion Matching Both
                    }
                }
            }
            catch (Exception ex)
            {
                errorLogger.LogException(ex);
            }

            return result;
        }

        /// <summary>
        /// Public entry point with a different argument order; any exception yields an empty list.
        /// </summary>
        public List<XElement> GetCatalogLookUpValuesForRecipient(string email, string domain, string keyIdentifier, XDocument catalogFileData)
        {
            //Get CatlogLookup Values data
            List<XElement> recipient = new List<XElement>();
            try
            {
                recipient = GetCatalogLookUpValuesForRecipient(catalogFileData, keyIdentifier, email, domain);
            }
            catch (Exception ex)
            {
            }
            return recipient;
        }

        /// <summary>
        /// Returns the catalog Row elements describing one recipient, for GetCatalogLookUpValue_new
        /// to read their lookup columns. Email rows must match toAddress, ignoring case and
        /// surrounding spaces. Domain rows must match the domain argument and need a blank or "*"
        /// email column. Columns are read as in GetCatalogValues, and an exception, such as a null
        /// argument reaching ToLower, ends the scan with the rows found so far.
        /// </summary>
        private List<XElement> GetCatalogLookUpValuesForRecipient(XDocument xmlDoc, string keyIdentifier, string toAddress, string domain)
        {
            var descendants = xmlDoc.Descendants().ToList()
                                         .Where(x => x.Name.LocalName == "Worksheet")
                                         .Descendants().Where(x => x.Name.LocalName == "Row");
            List<XElement> catalogValues = new List<XElement>();
            try
            {
                foreach (var item in descendants.Skip(1))
                {
                    if (keyIdentifier == Email)
                    {
                        string strEmail = item.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().FirstOrDefault()?.Value.ToString();
                        string strDomain = item.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().Skip(1).FirstOrDefault()?.Value.ToString();
                        if (!string.IsNullOrEmpty(strEmail) && !strEmail.Equals("*") && strEmail.Contains("@"))
                        {
                            // A row listing several addresses counts only when all share the first
                            // address's domain. It is added once for each listed address equal to
                            // toAddress, so a list repeating that address in a different case adds
                            // the row twice. A first entry without "@" throws and ends the scan.
                            if (strEmail.Contains(";"))
                            {
                                string[] emailSplit = strEmail.Split(';').Where(e => !string.IsNullOrWhiteSpace(e)).ToArray();
                                string[] domainSplit = strDomain?.Split(';').Where(d => !string.IsNullOrWhiteSpace(d)).ToArray();
                                string idomain = emailSplit[0].Split('@')[1].ToLower().ToString();
                                List<string> emailIds = emailSplit.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();
                                List<string> emailIdWithOtherDomain = emailIds.Where(x => x.Split('@')[1].ToLower().ToString().Trim() != idomain.Trim()).ToList();
                                if (emailIdWithOtherDomain == null || emailIdWithOtherDomain.Count == 0)
                                {
                                    foreach (var data in emailIds)
                                    {
                                        if (data.ToLower().Trim() == toAddress.ToLower().Trim())
                                        {
                                            catalogValues.Add(item);
                                            // when either of domain or email match the return search params for that catalog entry.
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (strEmail.ToLower().Trim() == toAddress.ToLower().Trim())
                                {
                                    catalogValues.Add(item);
                                    // when either of domain or email match the return search params for that catalog entry.
                                }
                            }
                        }
                    }
                    else if (keyIdentifier == Domain)
                    {
                        string strEmail = item.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().FirstOrDefault()?.Value.ToString();
                        string strDomain = item.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().Skip(1).FirstOrDefault()?.Value.ToString();
                        // Domain mode matches the domain column against the domain argument only
                        // for rows whose email column is blank or "*".
                        if (!string.IsNullOrEmpty(strDomain) && !strDomain.Equals("*") && strDomain.ToLower().Trim() == domain.ToLower().Trim() && (string.IsNullOrWhiteSpace(strEmail) || strEmail.Equals("*")))
                        {
                            catalogValues.Add(item);
                            // when either of domain or email match the return search params for that catalog entry.
                        }
                    }
                    else if (keyIdentifier == Both)
                    {
                        // Both mode runs the email check and then the domain check on the same
                        // row. The two conditions exclude each other, so only one of them can add
                        // a given row, apart from repeats within a multi-address list.
                        string strEmail = item.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().FirstOrDefault()?.Value.ToString();
                        string strDomain = item.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().Skip(1).FirstOrDefault()?.Value.ToString();
                        if (!string.IsNullOrEmpty(strEmail) && !strEmail.Equals("*") && strEmail.Contains("@"))
                        {
                            if (strEmail.Contains(";"))
                            {
                                string[] emailSplit = strEmail.Split(';').Where(e => !string.IsNullOrWhiteSpace(e)).ToArray();
                                string[] domainSplit = strDomain?.Split(';').Where(d => !string.IsNullOrWhiteSpace(d)).ToArray();
                                string idomain = emailSplit[0].Split('@')[1].ToLower().ToString();
                                List<string> emailIds = emailSplit.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();
                                List<string> emailIdWithOtherDomain = emailIds.Where(x => x.Split('@')[1].ToLower().ToString().Trim() != idomain.Trim()).ToList();
                                if (emailIdWithOtherDomain == null || emailIdWithOtherDomain.Count == 0)
                                {
                                    foreach (var data in emailIds)
                                    {
                                        if (data.ToLower().Trim() == toAddress.ToLower().Trim())
                                        {
                                            catalogValues.Add(item);
                                            // when either of domain or email match the return search params for that catalog entry.
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (strEmail.ToLower().Trim() == toAddress.ToLower().Trim())
                                {
                                    catalogValues.Add(item);
                                    // when either of domain or email match the return search params for that catalog entry.
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(strDomain) && !strDomain.Equals("*") && strDomain.ToLower().Trim() == domain.ToLower().Trim())
                        {
                            if (string.IsNullOrWhiteSpace(strEmail) || strEmail.Equals("*"))
                            {
                                catalogValues.Add(item);
                                // when either of domain or email match the return search params for that catalog entry.
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return catalogValues;
        }

        public Dictionary<string, string> GetCatalogLookUpValue(XElement CatalogNodes, XElement header)
        {
            Dictionary<string, string> catalogLookUp = new Dictionary<string, string>();
            try
            {
                if (header != null)
                {
                    var parentElements = header.Descendants().Where(x => x.Name.LocalName == "Cell").Skip(2);
                    var childrenElements = CatalogNodes.Descendants().Where(x => x.Name.LocalName == "Cell").Skip(2);
                    // Each pair is joined as XML text and reparsed under a row element. The first
                    // element inside the cells gives the key and the last gives the value, which
                    // assumes one child element per cell.
                    var cartesian = parentElements.Zip(childrenElements, (first, second) => first + " " + second);
                    foreach (string item in cartesian)
                    {
                        var doc = XElement.Parse("<row>" + item + "</row>");
                        string strKey = doc.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().FirstOrDefault().Value.ToString();
                        string strValue = doc.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().LastOrDefault().Value.ToString();
                        if (!string.IsNullOrWhiteSpace(strKey) && !string.IsNullOrWhiteSpace(strValue))
                        {
                            catalogLookUp.Add(strKey, strValue);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return catalogLookUp;
        }

        /// <summary>
        /// Works like GetCatalogLookUpValue but adds into catalogLookUp1 and returns that same
        /// dictionary, so several rows of one recipient accumulate. An existing key receives the
        /// new ";"-separated parts not already present, ignoring case and surrounding spaces.
        /// Example: existing EU plus new us;eu gives EU;us. An exception keeps the entries merged
        /// before it.
        /// </summary>
        public Dictionary<string, string> GetCatalogLookUpValue_new(XElement CatalogNodes, XElement header, Dictionary<string, string> catalogLookUp1)
        {
            try
            {
                if (header != null)
                {
                    var parentElements = header.Descendants().Where(x => x.Name.LocalName == "Cell").Skip(2);
                    var childrenElements = CatalogNodes.Descendants().Where(x => x.Name.LocalName == "Cell").Skip(2);
                    var cartesian = parentElements.Zip(childrenElements, (first, second) => first + " " + second);
                    foreach (string item in cartesian)
                    {
                        var doc = XElement.Parse("<row>" + item + "</row>");
                        string strKey = doc.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().FirstOrDefault().Value.ToString();
                        string strValue = doc.Descendants().Where(x => x.Name.LocalName == "Cell").Descendants().LastOrDefault().Value.ToString();
                        if (!string.IsNullOrWhiteSpace(strKey) && !string.IsNullOrWhiteSpace(strValue))
                        {
                            //If Key already Exisits then Add the Existing Value and Distinct for different Email recipient and use all value in comparsion.
                            if (catalogLookUp1.ContainsKey(strKey))
                            {
                                string[] emailSplit = catalogLookUp1[strKey].Split(';');
                                string[] strValue1 = strValue.Split(';');
                                for (int i = 0; i < strValue1.Length; i++)
                                {
                                    var splitData = strValue1[i];
                                    if (emailSplit.Where(x => x.ToLower().Trim() == splitData.ToLower().Trim()).Count() == 0)
                                    {
                                        catalogLookUp1[strKey] = catalogLookUp1[strKey] + ";" + splitData;
                                    }
                                }
                            }
                            else
                            {
                                catalogLookUp1.Add(strKey, strValue);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return catalogLookUp1;
        }

        /// <summary>
        /// Same AND/OR rule as IsRecipientBlackListedDomain, but it can return true only when
        /// IsBlacklistError is true; with false, every domain sets false and the result is false.
        /// </summary>
        public bool BlackListedRecipientErrorCheck(List<string> blacklistDomains, bool blacklistCondition, List<string> recipientList, bool IsBlacklistError)
        {
            bool result = false;
            try
            {
                if (recipientList != null)
                {
                    foreach (string domain in recipientList.Where(recipient => recipient.Contains('@')).Select(recipient => recipient.Split('@')[1].ToLower()).Distinct().ToList())
                    {
                        if (blacklistCondition)
                        {
                            #region AND
                            if (blacklistDomains.Contains(domain) == false && IsBlacklistError == true)
                            {
                                result = true;
                                break;
                            }
                            else
                            {
                                result = false;
                            }
                            #endregion AND
                        }
                        else
                        {
                            #region OR
                            if (blacklistDomains.Contains(domain) && IsBlacklistError == true)
                            {
                                result = true;
                                break;
                            }
                            else
                            {
                                result = false;
                            }
                            #endregion OR
                        }
                    }
                }

            }
            catch (Exception ex)
            { errorLogger.LogException(ex); }
            return result;
        }

        public List<string> GetMultiRecipientEmail(string emailNodeData, string DomianNodeData)
        {
            List<string> lstEmails = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(emailNodeData))
                {
                    string[] emailSplit = emailNodeData.Split(';').Where(e => !string.IsNullOrWhiteSpace(e)).ToArray();
                    string[] domainSplit = DomianNodeData.Split(';').Where(d => !string.IsNullOrWhiteSpace(d)).ToArray();
                    string domain = emailSplit[0].Split('@')[1].ToLower().ToString();
                    // Duplicates are removed before lowercasing, so two spellings that differ only
                    // in case both remain, as the same lowercase address.
                    List<string> emailIds = emailSplit.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();
                    if (emailIds != null && emailIds.Count > 0)
                    {
                        List<string> emailIdWithOtherDomain = emailIds.Where(x => x.Split('@')[1].ToLower().ToString().Trim() != domain.Trim()).ToList();
                        //To Check 1 to many Email with multiple domain than not to Verify.
                        if (emailIdWithOtherDomain == null || emailIdWithOtherDomain.Count == 0)
                        {
                            lstEmails = emailIds.Select(x => x.ToLower().Trim()).ToList();
                        }
                    }
                }

            }
            catch (Exception ex)
            { return lstEmails; }
            return lstEmails;
        }

        /// <summary>
        /// Splits on ";" and keeps the trimmed first occurrence of each part, comparing parts while
        /// ignoring case and surrounding spaces. Example: " EU;eu; US" gives [EU, US]. Empty parts
        /// are skipped. Null or empty input returns null rather than an empty list, so callers that
        /// use the result directly need non-empty input.
        /// </summary>
        public List<string> ConvertStringToStringList(string input)
        {
            List<string> _List = new List<string>();
            if (!string.IsNullOrEmpty(input))
            {
                string[] Values = input.Split(';');
                for (int i = 0; i < Values.Length; i++)
                {
                    string item = Values[i];
                    if (!string.IsNullOrEmpty(item) && _List.Where(x => x.ToLower().TrimStart().TrimEnd() == item.ToLower().TrimStart().TrimEnd()).Count() == 0)
                    {   // removing duplicates
                        _List.Add(item.TrimStart().TrimEnd());
                    }
                }
                return _List.Distinct().ToList();
            }
            else
            {
                return null;
            }
        }
    }
}
