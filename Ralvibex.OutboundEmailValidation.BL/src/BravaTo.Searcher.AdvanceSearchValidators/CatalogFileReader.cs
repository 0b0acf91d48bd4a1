/*
 * Resolves where the encrypted catalog and client configuration files live, loads them as XML, and
 * checks an outgoing message's recipients against them. GetCatalogXMLFilePath picks a path in one
 * of two ways. It uses a web-application folder when the XMLPath setting exists; otherwise it uses
 * the user's local application data folder, which is seeded from the install folder when the
 * registry or the user's role marks an admin build. LoadCatalogFile and LoadClientConfigFile
 * decrypt those files into XDocuments. The catalog feeds GetCatalogValues and the
 * recipient-matching methods, and the client config feeds the blacklist and bypass lookups.
 * AdvanceSearchErrorCheck combines both documents into one error decision.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Web;
using System.Xml.Linq;
using BravaTo.EventLogger;
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using Microsoft.Win32;


namespace BravaTo.Searcher.AdvanceSearchValidators
{
    /// <summary>
    /// Implements ICatalogFileReader with no cached documents. Each config lookup reloads and
    /// decrypts the client config file, so one AdvanceSearchErrorCheck call decrypts it several
    /// times, and the catalog XDocument must be passed in by the caller.
    /// </summary>
    public class CatalogFileReader : ICatalogFileReader
    {
        #region Declaration
        /// <summary>
        /// These three strings are used both as XML element names and as the keyIdentifier mode
        /// values. The comparisons are ordinal and case-sensitive. In most methods a key such as
        /// "email" matches no branch and gives an empty result; IsRecipientFoundInCatalog instead
        /// treats any key other than Email or Domain like Both.
        /// </summary>
        private const string Email = "Email";
        private const string Domain = "Domain";
        private const string Both = "Both";
        /// <summary>
        /// Receives the exceptions that the check methods catch, so those methods can return a
        /// default result instead of throwing.
        /// </summary>
        private ErrorLogger errorLogger= new ErrorLogger();
        private ILogger _logger { get; set; }
        /// <summary>
        /// Set once in the constructor; when true, GetCatalogXMLFilePath logs every path it
        /// resolves.
        /// </summary>
        private bool IsAdvanceSearchLoggingEnabled { get; set; }

        /// <summary>
        /// For Admin Check
        /// </summary>
        public string IsAdminAccess { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Intializes object
        /// </summary>
        public CatalogFileReader()
        {
            errorLogger = new ErrorLogger();
            _logger = new Ralvibex.OutboundEmailValidation.Logger.Implementations.Logger();
            // The IsAdvanceSearchLoggingEnabled app setting must exist, because ToString on a
            // missing value throws and the constructor fails. The value must also parse as "true"
            // or "false" in any letter case, or Convert.ToBoolean throws FormatException.
            IsAdvanceSearchLoggingEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings["IsAdvanceSearchLoggingEnabled"].ToString());
        }

        /// <summary>
        ///  Gets XML Catalog File Path
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string GetCatalogXMLFilePath(string filePath)
        {
            // When the XMLPath setting exists, the path is the site root from MapPath("~/") joined
            // with that setting as plain text, then combined with filePath. This needs a live
            // HttpContext. When the setting is absent, serverPath stays empty and the local-folder
            // branch further down decides the path.
            var serverPath = (ConfigurationManager.AppSettings.AllKeys.Contains("XMLPath")) ? Path.Combine(HttpContext.Current.Server.MapPath("~/") + ConfigurationManager.AppSettings["XMLPath"], filePath) : string.Empty;
            var relatedFilePathSource = filePath;
            var isAdminBuild = string.Empty;

            // The registry probing below only sets isAdminBuild, which matters only when
            // serverPath is empty. It still runs on every call, and each step falls back to the
            // next on any exception.
            if (Environment.Is64BitOperatingSystem)
            {
                string outlookVersion = string.Empty;
                string bitness = string.Empty;
                // The default value of this class key holds a dotted identifier. Only the text
                // after its last '.' is kept, so a value ending in ".16" gives "16", which names
                // the version subkey read next.
                using (var key = Registry.ClassesRoot.OpenSubKey("Outlook.Application\\\\CurVer"))
                {
                    var value64bit = key?.GetValue("");
                    if (value64bit != null)
                    {
                        outlookVersion = value64bit.ToString().Substring(value64bit.ToString().LastIndexOf('.') + 1);
                    }
                }

                try
                {

                    using (var view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    {
                        // Reads the Bitness value under the version-numbered key. A missing key
                        // makes OpenSubKey return null, and the chained GetValue call then throws.
                        // Control drops to the catch below with bitness still empty.
                        bitness = view.OpenSubKey("SOFTWARE\\Microsoft\\Office\\" + outlookVersion + ".0\\Outlook").GetValue("Bitness").ToString();
                        // For an "x64" bitness, IsAdminBuild is read from the native OEVT key;
                        // otherwise it is read from the WOW6432Node copy used by 32-bit installs.
                        // Both paths are read through the 64-bit view of the machine hive.
                        if (string.Equals(bitness, "x64", StringComparison.OrdinalIgnoreCase))
                        {
                            isAdminBuild = view.OpenSubKey(@"SOFTWARE\Microsoft\OEVT").GetValue("IsAdminBuild").ToString();
                        }
                        else
                        {
                            isAdminBuild = view.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\OEVT").GetValue("IsAdminBuild").ToString();
                        }

                    }
                }
                catch (Exception)
                {
                    try
                    {
                        if (string.Equals(bitness, "x64", StringComparison.OrdinalIgnoreCase))
                        {
                            using (var view = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                            {
                                isAdminBuild = view.OpenSubKey(@"SOFTWARE\Microsoft\OEVT").GetValue("IsAdminBuild").ToString();
                            }
                        }
                        else
                        {
                            using (var view = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                            {
                                isAdminBuild = view.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\OEVT").GetValue("IsAdminBuild").ToString();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // The last fallback uses the process identity. Membership in the built-in
                        // Administrators role gives "Y" and anything else gives "N", so
                        // isAdminBuild is never left empty on 64-bit systems.
                        bool isAdministrator;
                        using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                        {
                            WindowsPrincipal principal = new WindowsPrincipal(identity);
                            isAdministrator = principal.IsInRole(WindowsBuiltInRole.Administrator);
                        }
                        if (isAdministrator)
                        {
                            isAdminBuild = "Y";
                        }
                        else
                        {
                            isAdminBuild = "N";
                        }
                    }
                }
            }
            else
            {
                try
                {

                    // On a 32-bit OS there is no bitness check: the machine hive is tried first,
                    // then the current-user hive, then the administrator role, in the same order
                    // as above.
                    using (var view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    {
                        isAdminBuild = view.OpenSubKey(@"SOFTWARE\Microsoft\OEVT").GetValue("IsAdminBuild").ToString();
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        using (var view = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
                        {
                            isAdminBuild = view.OpenSubKey(@"SOFTWARE\Microsoft\OEVT").GetValue("IsAdminBuild").ToString();
                        }
                    }
                    catch (Exception)
                    {
                        bool isAdministrator;
                        using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                        {
                            WindowsPrincipal principal = new WindowsPrincipal(identity);
                            isAdministrator = principal.IsInRole(WindowsBuiltInRole.Administrator);
                        }
                        if (isAdministrator)
                        {
                            isAdminBuild = "Y";
                        }
                        else
                        {
                            isAdminBuild = "N";
                        }
                    }
                }
            }

            // The local-folder path applies only when XMLPath is not configured. A configured path
            // is returned as is, with no copy and no admin check.
            if (string.IsNullOrEmpty(serverPath))
            {
                // Trim lets a registry value such as "Y " still count as an admin build. Any other
                // value skips seeding, and the method just returns the local path, whether or not
                // a file exists there.
                if (isAdminBuild.Trim() == "Y")
                {
                    // The folders are created in this order because File.Copy below does not
                    // create missing directories. This assumes filePath sits under
                    // "OutboundEmailValidation\Files", as both shown callers pass.
                    if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OutboundEmailValidation")))
                    {
                        Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OutboundEmailValidation"));
                    }
                  
                    if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OutboundEmailValidation\\Files")))
                    {
                        Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OutboundEmailValidation\\Files"));
                    }


                    // filePath is relative. For example,
                    // "OutboundEmailValidation\Files\Catalog.evt" is joined to the local
                    // application data folder here, and the same path is used under the install
                    // folder as the copy source.
                    if (!File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), relatedFilePathSource)))
                    {
                        string targetFile = string.Empty;
                        if (Environment.Is64BitOperatingSystem)
                        {
                            // On a 64-bit OS the installed copy is looked for under the 32-bit
                            // Program Files folder; on a 32-bit OS it is looked for under the only
                            // Program Files folder.
                            targetFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), relatedFilePathSource);
                        }
                        else
                        {
                            targetFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), relatedFilePathSource);
                        }
                        // First-time seeding copies without overwrite. It runs only when the local
                        // file is absent, so the copy cannot collide with an existing file.
                        File.Copy(targetFile, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), relatedFilePathSource));
                    }
                    else if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), relatedFilePathSource)))
                    {
                        string targetFile = string.Empty;
                        string startingFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), relatedFilePathSource); ;
                        targetFile  = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),relatedFilePathSource );
                        if (Environment.Is64BitOperatingSystem)
                        {
                            targetFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), relatedFilePathSource);
                        }
                        else
                        {
                            targetFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), relatedFilePathSource);
                        }
                        // When the local file already exists, the installed and local files are
                        // compared by creation time. This lets a newer install replace the user's
                        // copy.
                        FileInfo targetFileInfo = new FileInfo(targetFile);
                        FileInfo startingFileInfo = new FileInfo(startingFile);

                        // A copy is made only when the installed file is newer. With overwrite set
                        // to true, the older local file is replaced in place; equal or older
                        // installed files leave the local copy untouched.
                        if (targetFileInfo.CreationTime > startingFileInfo.CreationTime)
                        {
                            File.Copy(targetFile, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), relatedFilePathSource), true);
                        }
                    }
                }
                // The local path is returned even when isAdminBuild is not "Y", so non-admin
                // builds read whatever file already exists in the user's folder.
                serverPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),relatedFilePathSource);
            }

            if (IsAdvanceSearchLoggingEnabled)
            {
                _logger.WriteLog("GetCatalogXMLFilePath  : strXmlPath = "+serverPath, Ralvibex.OutboundEmailValidation.BL.EVTEnum.LogLevel.All,"");
            }
            
            return serverPath;
        }

        /// <summary>
        /// Loads Catalog file
        /// </summary>
        /// <param name="selectedClientNode">String, Selected Client</param>
        /// <param name="encryptedFile">Bool</param>
        /// <returns>XDocument</returns>
        public XDocument LoadCatalogFile(string selectedClientNode = "", bool encryptedFile = false)
        {
            // Resolves the catalog path and always decrypts it, because the literal true is passed
            // for the encryption flag.
            return DecryptCatalogXMLFile(GetCatalogXMLFilePath(@"OutboundEmailValidation\Files\Catalog.evt".ToString()), true);
        }

        /// <summary>
        /// Loads Client config file
        /// </summary>
        /// <returns></returns>
        public XDocument LoadClientConfigFile()
        {         
            // Same path resolution and decryption as LoadCatalogFile, but for the client
            // configuration file. The blacklist and bypass lookups below call this on every use.
            return DecryptCatalogXMLFile(GetCatalogXMLFilePath(@"OutboundEmailValidation\Files\constants.evt".ToString()), true);
        }

        /// <summary>
        /// Decrypts XML Document
        /// </summary>
        /// <param name="filePath">String, File Path</param>
        /// <param name="IsCatalogEncrypted">Bool, Is Catalog File Encrypted</param>
        /// <returns></returns>
        private XDocument DecryptCatalogXMLFile(string filePath, bool IsCatalogEncrypted)
        {
            XDocument xmlElement;

            // The path has already been resolved when the flag is true; the decrypted output of
            // EncryptDecrypt.DecryptFile for that path is handed straight to XDocument.Load.
            if (IsCatalogEncrypted)
            {
                xmlElement = XDocument.Load(new Encryptor.EncryptDecrypt().DecryptFile(filePath));
            }
            else
            {
                // The unencrypted branch runs filePath through GetCatalogXMLFilePath again. Both
                // shown callers pass true, so they never reach it.
                xmlElement = XDocument.Load(GetCatalogXMLFilePath(filePath));
            }
            return xmlElement;
        }

        /// <summary>
        ///To check recipients found in catalog
        /// </summary>
        ///  <param name="CatalogFileData">Catalog File Data</param>
        ///  <param name="recipientList">Recipient List</param>
        ///  <param name="keyIdentifier">Condition</param>
        ///  <returns>List of String</returns>
        public List<string> RecipientsFoundInCatalog(XDocument CatalogFileData, List<string> recipientList, string keyIdentifier)
        {
            // Returns the catalog values that match the recipients. The result is addresses in
            // Email mode, domains in Domain mode, and a mix in Both mode. Any exception is logged
            // and the list built so far is returned.
            List<string> lstRecipientFoundInCatalog = new List<string>();
            List<string> lstCatalogValues = new List<string>();
            try
            {
                List<string> tempDomainList = recipientList.Where(recipient => recipient.Contains("@")).Select(recipient => recipient.Split('@')[1].ToLower()).Distinct().ToList();
                lstCatalogValues = GetCatalogValues(CatalogFileData, keyIdentifier);
                // After Distinct, each value appears at most once, so the SingleOrDefault lookups
                // below find zero or one match and cannot throw for duplicates.
                lstCatalogValues = lstCatalogValues.Distinct().ToList();
                if (lstCatalogValues != null)
                {
                    // Email mode compares each recipient string as given against catalog values
                    // that GetCatalogValues lowercased and trimmed. Mixed-case recipients only
                    // match when the caller has already lowercased them.
                    if (keyIdentifier == Email)
                    {
                        foreach (string recipient in recipientList)
                        {
                            if (lstCatalogValues.Contains(recipient))
                            {
                                lstRecipientFoundInCatalog.Add(recipient);
                            }
                        }
                    }
                    else if (keyIdentifier == Domain)
                    {
                        List<string> finalList = new List<string>();
                        foreach (string domain in tempDomainList)
                        {
                            string value = lstCatalogValues.SingleOrDefault(s => s.Equals(domain));
                            if (!string.IsNullOrEmpty(value))
                            {
                                finalList.Add(value);
                            }
                        }
                        lstRecipientFoundInCatalog = finalList;
                    }
                    else if (keyIdentifier == Both)
                    {
                        List<string> finalList = new List<string>();
                        foreach (string recipient in recipientList)
                        {
                            if (lstCatalogValues.Contains(recipient))
                            {
                                lstRecipientFoundInCatalog.Add(recipient);
                            }
                            // This split assumes every recipient contains '@'. A recipient without
                            // one throws IndexOutOfRangeException, and the catch returns only what
                            // was gathered before it.
                            string value = lstCatalogValues.SingleOrDefault(s => s.Equals(recipient.Split('@')[1].ToLower().ToString()));
                            if (!string.IsNullOrEmpty(value))
                            {
                                finalList.Add(value);
                            }
                        }
                        lstRecipientFoundInCatalog.AddRange(finalList);
                    }
                 
                }
                // The Both branch can add the same domain once per recipient in that domain, so
                // this final Distinct collapses those repeats.
                lstRecipientFoundInCatalog = lstRecipientFoundInCatalog.Distinct().ToList();

            }
            catch (Exception exception)
            {
                errorLogger.LogException(exception);
            }
            return lstRecipientFoundInCatalog;
        }

        /// <summary>
        /// Gets Catalog Values
        /// </summary>
        /// <param name="xmlDoc">XDocument</param>
        /// <param name="keyIdentifier">Condition</param>
        /// <returns>List of String</returns>
        public List<string> GetCatalogValues(XDocument xmlDoc, string keyIdentifier)
        {
            // Every CatalogData element under any AdvanceSearchCatalog element is read. With none
            // present, the result is an empty list rather than null.
            List<XElement> searchCatalog = xmlDoc.Descendants("AdvanceSearchCatalog").ToList();

            List<string> lstRecipientFoundInCatalog = new List<string>();

            List<XElement> domainCatlogList = new List<XElement>();
            if (searchCatalog != null)
            {
                if (searchCatalog.Count > 0)
                {
                    foreach (XElement element in searchCatalog.Descendants("CatalogData"))
                    {
                        /*For Email*/

                        if ((keyIdentifier == Email) && element.Element(Email) != null && !string.IsNullOrWhiteSpace(element.Element(Email).Value) && element.Element(Email).Value.Contains("@"))
                        {
                            // A semicolon-separated Email value is accepted only when all of its
                            // addresses share the domain of the first one. Empty segments from a
                            // trailing ';' are removed first.
                            if (element.Element(Email).Value.Contains(";"))
                            {

                                var tempRecipients = element.Element(Email).Value.Split(';').Where(e => !string.IsNullOrWhiteSpace(e)).ToArray();
                                var tempDomain = element.Element(Domain).Value.Split(';').Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
                                string domain = tempRecipients[0].Split('@')[1].ToLower().ToString();
                                List<string> recipientListing = tempRecipients.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();
                                if (recipientListing != null && recipientListing.Count > 0)
                                {
                                    List<string> finalRecipient = recipientListing.Where(x => x.Split('@')[1].ToLower().ToString().Trim() != domain.Trim()).ToList();
                                    if (finalRecipient == null || finalRecipient.Count == 0)
                                    {
                                        lstRecipientFoundInCatalog.AddRange(recipientListing.Select(x => x.ToLower().Trim()).ToList());
                                    }
                                }
                            }
                            else
                            {
                                // A single-address element contributes its Email text lowercased
                                // and trimmed. The only requirement is that it contains '@'.
                                lstRecipientFoundInCatalog.Add(element.Element(Email).Value.ToLower().Trim());
                            }
                        }
                        else if (keyIdentifier == Domain && element.Element(Domain) != null && !string.IsNullOrWhiteSpace(element.Element(Domain).Value) && string.IsNullOrWhiteSpace(element.Element(Email).Value))
                        {
                            // Domain mode collects only elements whose Domain is set and whose
                            // Email is blank, so a row that names specific addresses never counts
                            // as a whole-domain entry. These rows must have an Email child,
                            // because its Value is read directly.
                            domainCatlogList.Add(element);
                        }
                        else if (keyIdentifier == Both)
                        {
                            // Both mode first gathers every element with a non-blank Email or a
                            // domain-only row. The pass below then turns them into values.
                            if (element.Element(Email) != null && !string.IsNullOrWhiteSpace(element.Element(Email).Value))
                            {
                                domainCatlogList.Add(element);
                            }
                            else if (element.Element(Domain) != null && !string.IsNullOrWhiteSpace(element.Element(Domain).Value) && string.IsNullOrWhiteSpace(element.Element(Email).Value))
                            {
                                domainCatlogList.Add(element);
                            }
                        }
                    }

                    // In the second pass for Both, address rows go through the same same-domain
                    // rule as Email mode. Their addresses are listed before all domain-only
                    // values, so the result is ordered as addresses first, then domains.
                    if (keyIdentifier == Both && domainCatlogList != null && domainCatlogList.Count > 0)
                    {
                        List<string> catlogRecipientListTemp = new List<string>();
                        List<string> catlogDomainList = new List<string>();

                        foreach (XElement element in domainCatlogList)
                        {
                            if (element.Element(Email) != null && !string.IsNullOrWhiteSpace(element.Element(Email).Value) && element.Element(Email).Value.Contains("@"))
                            {
                                if (element.Element(Email).Value.Contains(";"))
                                {

                                    var tempRecipients = element.Element(Email).Value.Split(';').Where(e => !string.IsNullOrWhiteSpace(e)).ToArray();
                                    var tempDomain = element.Element(Domain).Value.Split(';').Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
                                    string tempDomainName = tempRecipients[0].Split('@')[1].ToLower().ToString();
                                    List<string> recipientListing = tempRecipients.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();
                                    if (recipientListing != null && recipientListing.Count > 0)
                                    {
                                        List<string> finalRecipient = recipientListing.Where(x => x.Split('@')[1].ToLower().ToString().Trim() != tempDomainName.Trim()).ToList();
                                        if (finalRecipient == null || finalRecipient.Count == 0)
                                        {
                                            catlogRecipientListTemp.AddRange(recipientListing.Select(x => x.ToLower().Trim()).ToList());
                                        }
                                    }

                                }
                                else
                                {
                                    catlogRecipientListTemp.Add(element.Element(Email).Value.ToLower().Trim());
                                }
                            }
                            else if (element.Element(Domain) != null && !string.IsNullOrWhiteSpace(element.Element(Domain).Value) && string.IsNullOrWhiteSpace(element.Element(Email).Value))
                            {
                                // Domain-only rows contribute their Domain text lowercased and
                                // trimmed. This is the form RecipientsFoundInCatalog compares
                                // against lowercased recipient domains.
                                catlogDomainList.Add(element.Element(Domain).Value.ToLower().Trim());
                            }

                        }

                        lstRecipientFoundInCatalog.AddRange(catlogRecipientListTemp);
                        lstRecipientFoundInCatalog.AddRange(catlogDomainList);
                    }

                    else if (keyIdentifier == Domain && domainCatlogList != null && domainCatlogList.Count > 0)
                    {

                        foreach (XElement element in domainCatlogList)
                        {
                            // The Domain values of the rows collected in the first loop are added
                            // lowercased and trimmed. Duplicates are kept here; callers apply
                            // Distinct.
                            if (element.Element(Domain) != null && !string.IsNullOrWhiteSpace(element.Element(Domain).Value))
                            {
                                lstRecipientFoundInCatalog.Add(element.Element(Domain).Value.ToLower().Trim());
                            }
                        }
                    }

                    else if (keyIdentifier == Email && domainCatlogList != null && domainCatlogList.Count > 0)
                    {

                        foreach (XElement element in domainCatlogList)
                        {
                            if (element.Element(Email) != null && !string.IsNullOrWhiteSpace(element.Element(Email).Value))
                            {
                                lstRecipientFoundInCatalog.Add(element.Element(Email).Value.ToLower().Trim());
                            }
                        }
                    }
                }
            }
            return lstRecipientFoundInCatalog;
        }

        /// <summary>
        /// Advance Search Error Check
        /// </summary>
        /// <param name="allRecipient">List of string, RecipientAddress</param>
        /// <param name="selectedClientNode">String, Selected Client</param>
        /// <param name="keyIdentifier">Condition</param>
        /// <param name="catalogFileData">Catalog File Data</param>
        /// <param name="WhitelistsDomains">List of String WhitelistsDomains</param>
        /// <param name="advancedMatchSearchInput">AdvancedMatchCatalogData</param>
        /// <param name="minTargetMatchRequired">int MinRequiredMatchCondition</param>
        /// <returns></returns>
        public bool AdvanceSearchErrorCheck(List<string> allRecipient, string selectedClientNode, string keyIdentifier, XDocument catalogFileData,List<string> WhitelistsDomains, AdvancedMatchCatalogData advancedMatchSearchInput, int minTargetMatchRequired)
        {

            // Returns true when the message should be flagged. Any exception, including an unknown
            // client whose config lookup yields null, is logged and also treated as an error.
            bool isError = false;
            bool blacklistCondition = false;
            bool blacklistError = false;
            bool flgDifferentDomain = false;

            try
            {
                // If several Blacklist elements exist for the client, each loop pass overwrites
                // both flags, so the attributes of the last element win. Each element needs the
                // BlockError and ErrorWith4EyeCheck attributes.
                var allBlacklistDomainConfigValues = GetBlacklistDomainConfigValues(selectedClientNode);
                foreach (var blacklistDomainConfigValue in allBlacklistDomainConfigValues)
                {
                    blacklistCondition = Convert.ToBoolean(blacklistDomainConfigValue.Attributes("BlockError").FirstOrDefault().Value);
                    blacklistError =Convert.ToBoolean(blacklistDomainConfigValue.Attributes("ErrorWith4EyeCheck").FirstOrDefault().Value);
                }
                // Works on lowercased, distinct addresses that contain '@'. The unfiltered
                // allRecipient list is still what goes to the blacklist check further down.
                var allRecipients = allRecipient.Where(recipient => recipient.Contains("@")).Select(recipient => recipient.ToLower()).Distinct().ToList();
                var recipientsFoundInCatalog = RecipientsFoundInCatalog(catalogFileData, allRecipients, keyIdentifier);
                var recipientsFoundInCatalogInDomains = new List<string>();

                foreach (var recepient in recipientsFoundInCatalog)
                {
                    if (recepient.Contains("@"))
                    {
                        recipientsFoundInCatalogInDomains.Add(recepient.Split('@')[1]);
                    }
                    else
                    {
                        recipientsFoundInCatalogInDomains.Add(recepient);
                    }
                }
                recipientsFoundInCatalogInDomains = recipientsFoundInCatalogInDomains.Distinct().ToList();
                // Both bypass lists come from the client's AdvancedMatching section and are
                // lowercased. They exempt recipients from the mixed-domain test below but not from
                // the catalog or blacklist checks.
                List<string> allByPassedDomain = GetASByPassedDomains(selectedClientNode);
                List<string> allByPassedEmails = GetASByPassedEmails(selectedClientNode);
                var recipientFoundInCatalogDomains = allRecipients.Where(p => !allByPassedEmails.Any(p2 => p2.Equals(p))).Distinct().ToList().Where(recipient => recipient.Contains("@")).Select(recipient => recipient.Split('@')[1]).Distinct().ToList();
                // Every distinct recipient domain, ignoring the bypass lists. The mixed-domain
                // test needs this count to be above one as well.
                var recipientDomainFoundInCatalogDomains = allRecipients.Where(recipient => recipient.Contains("@")).Select(recipient => recipient.Split('@')[1]).Distinct().ToList();
                // Removes bypassed domains from the non-bypassed recipients' domains. What remains
                // are the domains that can trigger the mixed-domain error.
                var allRecipientDomainNotWhitelisted = recipientFoundInCatalogDomains.Where(p => !allByPassedDomain.Any(p2 => p2.Equals(p))).Distinct().ToList(); 
                var recipientDomainFoundIncatalogNotWhiteListed = recipientsFoundInCatalogInDomains.Where(p => allRecipientDomainNotWhitelisted.Any(p2 => p2.Contains(p))).Distinct().ToList(); 
               
                // A message counts as mixed-domain when two or more domains remain after both
                // bypass lists are applied. For example, "x.com" and "y.com" with neither bypassed
                // gives an error at once, while bypassing "y.com" leaves one domain and moves on
                // to the blacklist step.
                if (allRecipientDomainNotWhitelisted.Count > 1 && recipientDomainFoundInCatalogDomains.Count > 1)
                {
                    flgDifferentDomain = true;
                }
                if (flgDifferentDomain == true)
                {
                    isError = true;
                }
                else
                {
                    var  blacklistDomains = GetBlacklistDomains(selectedClientNode);
                    // The NotCondition attribute is read from the first Blacklist element only.
                    // When it is true, the domain list acts as an allowed list and any domain
                    // outside it is flagged.
                    var NotConditionVal = Convert.ToBoolean(allBlacklistDomainConfigValues.Attributes("NotCondition").FirstOrDefault().Value);

                    // The blacklist verdict is combined with BlockError. When BlockError is set, a
                    // flagged domain is an error whatever ErrorWith4EyeCheck holds; when it is
                    // clear, the error depends only on whether the catalog matched.
                    if (IsRecipientBlackListedDomain(blacklistDomains, NotConditionVal, allRecipient))
                    {
                        if (blacklistCondition)
                        {
                            if (blacklistError)
                            {
                                isError = true;
                            }
                            else
                            {
                                isError = true;
                            }
                        }
                        else
                        {
                            // A flagged domain without BlockError is an error only when no
                            // recipient address or domain was found in the catalog.
                            if (recipientsFoundInCatalogInDomains == null || recipientsFoundInCatalogInDomains.Count == 0)
                            {
                                isError = true;
                            }
                        }
                        
                    }
                    else if (recipientsFoundInCatalogInDomains == null || recipientsFoundInCatalogInDomains.Count == 0)
                    {
                        // With no blacklist hit, the message is still an error when none of its
                        // recipients matches the catalog. Reaching false needs a single effective
                        // domain and at least one catalog hit.
                        isError = true;
                    }
                }
                return isError;
            }
            catch (Exception exception)
            {
                errorLogger.LogException(exception);
                return true;
            }
        }

        /// <summary>
        /// Gets Blacklist Domain Config Values.
        /// </summary>
        /// <param name="selectedClient"></param>
        /// <returns></returns>
        public IEnumerable<XElement> GetBlacklistDomainConfigValues(string selectedClient)
        {
            // Returns the Blacklist elements under Recipients for the client whose AccountName
            // equals selectedClient exactly. It returns null when no client matches, so callers
            // that enumerate the result must handle that.
            IEnumerable<XElement> allBlacklistDomainConfigValues = null;

            // The client config is decrypted again on each call, because nothing caches it between
            // lookups.
            XDocument xmlDoc = LoadClientConfigFile();
            List<XElement> clients = xmlDoc.Descendants("Clients").Descendants("Client").ToList();

            if (clients != null)
            {
                for (int i = 0; i < clients.Count; i++)
                {

                    if (clients[i] != null)
                    {
                        // Every Client element must carry an AccountName attribute, or reading
                        // Value throws. When several clients match, the last one wins, because the
                        // loop does not stop on a match.
                        if (clients[i].Attribute("AccountName").Value == selectedClient)
                        {
                            // The result is a deferred LINQ query. It is evaluated each time a
                            // caller enumerates it, as AdvanceSearchErrorCheck does more than
                            // once.
                            allBlacklistDomainConfigValues=(clients[i].Descendants("Recipients").Descendants("Blacklist"));
                        }
                    }
                }
            }

            return allBlacklistDomainConfigValues;
        }
         public IEnumerable<XElement> GetASByPassedDomainConfigValues(string selectedClient)
         {
             // Same lookup as GetBlacklistDomainConfigValues, but it returns the client's
             // AdvanceMathingByPassList elements under AdvancedMatching. It also returns null when
             // no client has a matching AccountName.
             IEnumerable<XElement> allByPassedDomainConfigValues = null;

             XDocument xmlDoc = LoadClientConfigFile();
             List<XElement> clients = xmlDoc.Descendants("Clients").Descendants("Client").ToList();

             if (clients != null)
             {
                 for (int i = 0; i < clients.Count; i++)
                 {

                     if (clients[i] != null)
                     {
                         if (clients[i].Attribute("AccountName").Value == selectedClient)
                         {
                             // The element name is matched exactly as written, so config files
                             // must use this same spelling.
                             allByPassedDomainConfigValues = (clients[i].Descendants("AdvancedMatching").Descendants("AdvanceMathingByPassList"));
                         }
                     }
                 }
             }

             return allByPassedDomainConfigValues;
         }
        /// <summary>
        /// Gets Blacklist Domains
        /// </summary>
        /// <param name="selectedClient"></param>
        /// <returns></returns>
        public List<string> GetBlacklistDomains(string selectedClient)
        {
            // Collects the text of every Domain element under the client's Blacklist sections,
            // lowercased and trimmed so it matches the lowercased recipient domains.
            List<string> domains = new List<string>();
            // Each child node of a Domain element is cast to XText. A comment or nested element
            // inside Domain fails the cast, and a null config list throws before the loop starts.
            foreach (XText node in GetBlacklistDomainConfigValues(selectedClient).Descendants(Domain).Nodes())
            {
                domains.Add(node.Value.ToLower().Trim());
            }

            return domains;
        }
        /// <summary>
        /// Gets Advance Search ByPassed Domains
        /// </summary>
        /// <param name="selectedClient"></param>
        /// <returns></returns>
        public List<string> GetASByPassedDomains(string selectedClient)
        {
            // Bypassed domains come from Domain elements inside the bypass lists, lowercased and
            // trimmed to match the lowercased domains in AdvanceSearchErrorCheck.
            List<string> domains = new List<string>();
            foreach (XText node in GetASByPassedDomainConfigValues(selectedClient).Descendants(Domain).Nodes())
            {
                domains.Add(node.Value.ToLower().Trim());
            }

            return domains;
        }
        /// <summary>
        /// Gets Advance Search ByPassed Emails
        /// </summary>
        /// <param name="selectedClient"></param>
        /// <returns></returns>
        public List<string> GetASByPassedEmails(string selectedClient)
        {
            // Bypassed addresses come from EmailId elements inside the same bypass lists. They are
            // lowercased and trimmed so Equals matches the lowercased recipients.
            List<string> emails = new List<string>();
            foreach (XText node in GetASByPassedDomainConfigValues(selectedClient).Descendants("EmailId").Nodes())
            {
                emails.Add(node.Value.ToLower().Trim());
            }

            return emails;
        }

        /// <summary>
        /// Is Recipient BL Domain
        /// </summary>
        /// <param name="blacklistDomains">List of String, Blacklist Domain</param>
        /// <param name="blacklistCondition">Bool, BL Condition</param>
        /// <param name="recepientList">List of String, Recipient</param>
        /// <returns></returns>
        public bool IsRecipientBlackListedDomain(List<string> blacklistDomains, bool blacklistCondition, List<string> recepientList)
        {
            // Returns true when any recipient domain is flagged. Null or empty input, and any
            // exception (which is logged), give false.
            bool isError = false;

            try
            {
                if (recepientList != null)
                {
                        foreach (string recepientDomain in recepientList.Where(recepient => recepient.Contains("@")).Select(recepient => recepient.Split('@')[1].ToLower()).Distinct().ToList())
                        {
                            if (blacklistCondition)
                            {
                                if (!blacklistDomains.Contains(recepientDomain))
                                {
                                    isError = true;
                                    break;
                                }
                                else
                                {
                                    isError = false;
                                }
                            }
                            else
                            {
                                if (blacklistDomains.Contains(recepientDomain))
                                {
                                    isError = true;
                                    break;
                                }
                                else
                                {
                                    isError = false;
                                }
                            }
                        }
                }
            }
            catch (Exception exception)
            {
                errorLogger.LogException(exception);
            }

            // The loop breaks on the first flagged domain, so the result is true exactly when some
            // domain was flagged. The false resets only run before any hit.
            return isError;
        }

        /// <summary>
        /// Is Recipient BL Domain
        /// </summary>
        /// <param name="blacklistDomains">List Of String, Blacklist Domain</param>
        /// <param name="blacklistCondition">Bool</param>
        /// <param name="recepient">String</param>
        /// <returns></returns>
        public bool IsRecipientBlackListedDomain(List<string> blacklistDomains, bool blacklistCondition, string recepient)
        {
            // Single-recipient form of the list check, with the same allowed/blocked meaning for
            // blacklistCondition. Null or whitespace input gives false.
            bool isError = false;

            try
            {
                    if (!string.IsNullOrWhiteSpace(recepient))
                    {
                        // An address without '@' makes index 1 out of range. The catch logs it,
                        // and the method returns false.
                        var recepientDomain = recepient.Split('@')[1].ToLower();
                        if (blacklistCondition)
                        {
                            // The domain is lowercased but blacklistDomains is used as given, so
                            // entries must already be lowercase, as GetBlacklistDomains produces
                            // them.
                            if (!blacklistDomains.Contains(recepientDomain))
                            {
                                isError = true;
                            }
                            else
                            {
                                isError = false;
                            }
                        }
                        else
                        {
                            if (blacklistDomains.Contains(recepientDomain))
                            {
                                isError = true;
                            }
                            else
                            {
                                isError = false;
                            }
                        }
                    }                
            }
            catch (Exception exception)
            {
                errorLogger.LogException(exception);
            }

            return isError;
        }

        /// <summary>
        /// Black Listed Recipient Error Check
        /// </summary>
        /// <param name="blacklistDomains">List of String, Blacklist Domain</param>
        /// <param name="blacklistCondition">Blacklist Condition</param>
        /// <param name="recipientList">List of String, Recipient</param>
        /// <param name="IsBlacklistError">Is Blacklist Error</param>
        /// <returns></returns>
        public bool BlackListedRecipientErrorCheck(List<string> blacklistDomains, bool blacklistCondition, List<string> recipientList, bool IsBlacklistError)
        {
            // Same per-domain scan as IsRecipientBlackListedDomain, but a domain is flagged only
            // when IsBlacklistError is also true, so a false flag always gives false.
            bool isError = false;

            try
            {
                if (recipientList != null)
                {
                    foreach (string recepientDomain in recipientList.Where(recipient => recipient.Contains("@")).Select(recipient => recipient.Split('@')[1].ToLower()).Distinct().ToList())
                    {
                        if (blacklistCondition)
                        {
                            // The non-short-circuit & evaluates both operands. Neither has side
                            // effects, so the outcome is the same as with &&.
                            if (!blacklistDomains.Contains(recepientDomain) & IsBlacklistError)
                            {
                                isError = true;
                                break;
                            }
                            else
                            {
                                isError = false;
                            }
                        }
                        else
                        {
                            if (blacklistDomains.Contains(recepientDomain) & IsBlacklistError)
                            {
                                isError = true;
                                break;
                            }
                            else
                            {
                                isError = false;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                errorLogger.LogException(exception);
            }

            return isError;
        }

        /// <summary>
        /// Is Recipient Found In Catalog
        /// </summary>
        /// <param name="recipientList">List of String, Recipient</param>
        /// <param name="keyIdentifier">Condition</param>
        /// <param name="catalogFileData">Catalog File Data</param>
        /// <returns></returns>
        public bool IsRecipientFoundInCatalog(List<string> recipientList, string keyIdentifier, XDocument catalogFileData)
        {
            // Returns true when any recipient matches the catalog under the chosen key. Despite
            // the variable's name, true means found; exceptions are logged and give false.
            bool isError = false;

            List<string> lstCatalogValues = new List<string>();

            try
            {
                // First() throws when no recipient contains '@'. An address-free list therefore
                // ends in the catch and returns false before any catalog lookup.
                var firstDomain = recipientList.Where(recipient => recipient.Contains("@")).Select(recipient => recipient.Split('@')[1].ToLower()).Distinct().First().ToString();
                lstCatalogValues = GetCatalogValues(catalogFileData, keyIdentifier);
                if (lstCatalogValues != null)
                {
                    // Unlike RecipientsFoundInCatalog, the catalog values are not made distinct
                    // here. Only Contains is used, so duplicates do not matter.
                    if (keyIdentifier == Email)
                    {
                        foreach (string recipient in recipientList)
                        {
                            if (lstCatalogValues.Contains(recipient))
                            {
                                isError = true;
                            }
                        }
                    }
                    else if (keyIdentifier == Domain)
                    {
                        if (recipientList.Where(recipient => recipient.Contains("@")).Any(recipient => lstCatalogValues.Contains(recipient.Split('@')[1].ToLower())))
                        {
                            isError = true;
                        }

                    }
                    else
                    {
                        foreach (string recipient in recipientList)
                        {
                            // Any key other than Email or Domain takes this branch. An address can
                            // match in full, as given, or through its lowercased domain.
                            // Split('@').Last() returns the whole string when there is no '@', so
                            // it does not throw.
                            if (lstCatalogValues.Contains(recipient) || lstCatalogValues.Contains(recipient.Split('@').Last().ToLower()))
                            {
                                isError = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                errorLogger.LogException(exception);
            }

            return isError;
        }

        /// <summary>
        /// Gets Catalog Look Up Values For Recipient
        /// </summary>
        /// <param name="email">String</param>
        /// <param name="domain">String</param>
        /// <param name="keyIdentifier">Condition</param>
        /// <param name="catalogFileData">Catalog File Data</param>
        /// <returns></returns>
        public List<XElement> GetCatalogLookUpValuesForRecipient(string email, string domain, string keyIdentifier, XDocument catalogFileData)
        {
           List<XElement> catalogElements = new List<XElement>();
           try
           {
               // Delegates to the private overload with the arguments reordered. Any exception is
               // swallowed, and an empty list is returned.
               catalogElements = GetCatalogLookUpValuesForRecipient(catalogFileData, keyIdentifier, email, domain);
           }
           catch (Exception)
           {
           
           }

            return catalogElements;
        }

        /// <summary>
        /// Gets Catalog Values
        /// </summary>
        /// <param name="xmlDoc">XDocument</param>
        /// <param name="keyIdentifier">Condition</param>
        /// <param name="toAddress">String</param>
        /// <param name="domain">String</param>
        /// <returns></returns>
        private List<XElement> GetCatalogLookUpValuesForRecipient(XDocument xmlDoc, string keyIdentifier, string toAddress, string domain)
        {
            // Returns the CatalogData elements that match toAddress or domain. The address and
            // domain comparisons are trimmed and case-insensitive.
            List<XElement> searchCatalog = xmlDoc.Descendants("AdvanceSearchCatalog").ToList();

            List<XElement> lstRecipientFoundInCatalog = new List<XElement>();

            if (searchCatalog != null)
            {
                if (searchCatalog.Count > 0)
                {
                    foreach (XElement element in searchCatalog.Descendants("CatalogData"))
                    {
                        /*For Email*/

                        if ((keyIdentifier == Email) && element.Element(Email) != null && !string.IsNullOrWhiteSpace(element.Element(Email).Value) && element.Element(Email).Value.Contains("@"))
                        {



                            // A multi-address row follows the same rule as GetCatalogValues: it
                            // counts only when every address shares the first one's domain. It is
                            // then added when one of its addresses equals toAddress.
                            if (element.Element(Email).Value.Contains(";"))
                            {

                                var tempRecipients = element.Element(Email).Value.Split(';').Where(e => !string.IsNullOrWhiteSpace(e)).ToArray();
                                var tempDomain = element.Element(Domain).Value.Split(';').Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
                                string firstDomain = tempRecipients[0].Split('@')[1].ToLower().ToString();
                                List<string> recipientListing = tempRecipients.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();
                                List<string> otherDomainRecipients = recipientListing.Where(x => x.Split('@')[1].ToLower().ToString().Trim() != firstDomain.Trim()).ToList();
                                if (otherDomainRecipients == null || otherDomainRecipients.Count == 0)
                                {
                                    foreach (var value in recipientListing)
                                    {
                                        if (value.ToLower().Trim() == toAddress.ToLower().Trim())
                                        {
                                            lstRecipientFoundInCatalog.Add(element);
                                        }
                                    }
                                }

                            }
                            else
                            {
                                // A single-address row matches when its trimmed, lowercased Email
                                // equals toAddress, with no check that it contains '@' beyond the
                                // outer condition.
                                if (element.Element(Email).Value.ToLower().Trim() == toAddress.ToLower().Trim())
                                {
                                    lstRecipientFoundInCatalog.Add(element);
                                }
                            }
                        }
                        else if (keyIdentifier == Domain && element.Element(Domain) != null && !string.IsNullOrWhiteSpace(element.Element(Domain).Value) && element.Element(Domain).Value.ToLower().Trim() == domain.ToLower().Trim() && string.IsNullOrWhiteSpace(element.Element(Email).Value))
                        {
                            // Domain mode returns only domain-only rows whose Domain equals the
                            // domain argument. Rows that also list addresses are left out.
                            lstRecipientFoundInCatalog.Add(element);
                        }
                        else if (keyIdentifier == Both)
                        {
                            // Both mode applies the address rule first and falls back to the
                            // domain-only rule for rows without an address.
                            if (element.Element(Email) != null && !string.IsNullOrWhiteSpace(element.Element(Email).Value) && element.Element(Email).Value.Contains("@"))
                            {



                                if (element.Element(Email).Value.Contains(";"))
                                {

                                    var tempRecipients = element.Element(Email).Value.Split(';').Where(e => !string.IsNullOrWhiteSpace(e)).ToArray();
                                    var tempDomain = element.Element(Domain).Value.Split(';').Where(s => !string.IsNullOrWhiteSpace(s)).ToArray();
                                    string firstDomain = tempRecipients[0].Split('@')[1].ToLower().ToString();
                                    List<string> recipientListing = tempRecipients.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToList();
                                    List<string> otherDomainRecipients = recipientListing.Where(x => x.Split('@')[1].ToLower().ToString().Trim() != firstDomain.Trim()).ToList();
                                    if (otherDomainRecipients == null || otherDomainRecipients.Count == 0)
                                    {
                                        foreach (var value in recipientListing)
                                        {
                                            if (value.ToLower().Trim() == toAddress.ToLower().Trim())
                                            {
                                                lstRecipientFoundInCatalog.Add(element);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (element.Element(Email).Value.ToLower().Trim() == toAddress.ToLower().Trim())
                                    {
                                        lstRecipientFoundInCatalog.Add(element);
                                    }
                                }
                            }

                            else if (element.Element(Domain) != null && !string.IsNullOrWhiteSpace(element.Element(Domain).Value) && element.Element(Domain).Value.ToLower().Trim() == domain.ToLower().Trim() && string.IsNullOrWhiteSpace(element.Element(Email).Value))
                            {
                                lstRecipientFoundInCatalog.Add(element);
                            }
                        }
                    }
                    // When any element matched in Both mode, address matches take priority over
                    // domain matches.
                    if (keyIdentifier == Both && lstRecipientFoundInCatalog != null && lstRecipientFoundInCatalog.Count > 0)
                    {
                        List<XElement> emailCatalogElements = new List<XElement>();
                        List<XElement> domainCatalogElements = new List<XElement>();

                        foreach (XElement element in lstRecipientFoundInCatalog)
                        {
                            // Elements whose semicolon-separated Email contains toAddress are kept
                            // as address matches. They were already filtered by the same-domain
                            // rule above.
                            if (element.Element(Email) != null && !string.IsNullOrWhiteSpace(element.Element(Email).Value) && element.Element(Email).Value.Split(';').Any(value => value.ToLower().Trim() == toAddress.ToLower().Trim()))
                            {
                                emailCatalogElements.Add(element);
                            }
                        }
                        if (emailCatalogElements == null || emailCatalogElements.Count == 0)
                        {
                            foreach (XElement element in lstRecipientFoundInCatalog)
                            {
                                if (element.Element(Domain) != null && !string.IsNullOrWhiteSpace(element.Element(Domain).Value) && string.IsNullOrWhiteSpace(element.Element(Email).Value) && element.Element(Domain).Value.ToLower().Trim() == domain.ToLower().Trim())
                                {
                                    domainCatalogElements.Add(element);
                                }
                            }
                        }
                        // The result is rebuilt from the two filtered lists, so elements that
                        // passed the first loop but fail these checks are dropped.
                        lstRecipientFoundInCatalog = emailCatalogElements;
                        lstRecipientFoundInCatalog.AddRange(domainCatalogElements);
                    }
                }
            }
            return lstRecipientFoundInCatalog;
        }
        /// <summary>
        /// Gets Catalog Look Up Value
        /// </summary>
        /// <param name="CatalogNodes">Catalog Element</param>
        /// <param name="header">XElement, Catalog Header</param>
        /// <returns></returns>
        public Dictionary<string, string> GetCatalogLookUpValue(XElement CatalogNodes, XElement header)
        {
            // Builds a map from element name to text for one catalog row's descriptive fields. ID,
            // ClientID, Domain, Email, ModifiedBy, ModifiedDate, IsActive and blank values are
            // excluded.
            Dictionary<string, string> CatalogDict= new Dictionary<string, string>() ;

            try
            {
                // Descendants walks every nested level. A parent element's Value is the
                // concatenated text of its children, so nested data would appear under both the
                // parent's and the children's names.
                foreach (XElement node in CatalogNodes.Descendants())
                {
                    if (node.Name.LocalName != "ID" 
                        && node.Name.LocalName != "ClientID" 
                        && node.Name.LocalName != Domain 
                        && node.Name.LocalName != Email 
                        && node.Name.LocalName != "ModifiedBy" 
                        && node.Name.LocalName != "ModifiedDate" 
                        && node.Name.LocalName != "IsActive"
                        && !string.IsNullOrWhiteSpace(node.Value))
                    {
                        // Dictionary.Add throws on a repeated element name. The empty catch then
                        // returns only the entries added before the repeat, for example just the
                        // first of two "Region" elements.
                        CatalogDict.Add(node.Name.LocalName, node.Value);
                    }
                }
              
            }
            catch (Exception)
            {

            }
            
            return CatalogDict;
        }
        public Dictionary<string, string> GetCatalogLookUpValue_new(XElement CatalogNodes, XElement header,Dictionary<string,string> catalogLookUp1)
        {
            // Builds the same filtered name-to-text map as GetCatalogLookUpValue, using the same
            // exclusions. A repeated name also stops it early, with the partial map returned.
            Dictionary<string, string> CatalogDict = new Dictionary<string, string>();

            try
            {
                foreach (XElement node in CatalogNodes.Descendants())
                {
                    if (node.Name.LocalName != "ID"
                        && node.Name.LocalName != "ClientID"
                        && node.Name.LocalName != Domain
                        && node.Name.LocalName != Email
                        && node.Name.LocalName != "ModifiedBy"
                        && node.Name.LocalName != "ModifiedDate"
                        && node.Name.LocalName != "IsActive"
                        && !string.IsNullOrWhiteSpace(node.Value))
                    {
                        CatalogDict.Add(node.Name.LocalName, node.Value);
                    }
                }

            }
            catch (Exception)
            {

            }

            return CatalogDict;
        }
        public XElement GetCatalogLookHeader(XDocument catalogFileData)
        {
            return null;
        }
        #endregion
    }
}
