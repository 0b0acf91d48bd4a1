/*
 * Fetches a client's catalog XML and supervisor CSV from a SharePoint folder into a local install
 * directory, but only when a refresh is due. Each download method first reads two timestamps and
 * compares them with a day-based update frequency: the local file's saved time, taken through the
 * helper, and the client's last-update entry in a tracking workbook. When a refresh is due, it
 * signs in through a web login, loads the site and folder in batched client queries, and picks the
 * newest matching file. It then validates the file, optionally encrypts it to .evt, and records
 * the new time in the workbook. Both methods overwrite the same connection properties, and both
 * catch failures from their main body instead of throwing them to the caller.
 */
using BravaTo.Encryptor;
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using BravaTo.Searcher.AdvanceSearchValidators;
using Microsoft.SharePoint.Client;
using OfficeDevPnP.Core;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Holds one helper and one logger for its lifetime. The connection properties below are
    /// replaced on every download call that reaches sign-in, so their values reflect only the most
    /// recent such call.
    /// </summary>
    public class SharePointManager : ISharePointManager
    {
        /// <summary>
        /// Public, so callers can read the context left by the last download. It stays null until a
        /// download actually signs in, which happens only when a refresh is due.
        /// </summary>
        public ClientContext _clientContext { get; set; }
        private string SharepointServer { set; get; }
        private string SharepointFolderPath { get; set; }

        private AuthenticationManager _authManager { get; set; }
        private Web _webClient { get; set; }
        /// <summary>
        /// Set by each download call. The catalog method picks the reader class from CatalogFormat;
        /// the supervisor method always uses CatalogFileReader.
        /// </summary>
        private ICatalogFileReader _catalogFileReader { get; set; }
        private ISharepointHelper _sharepointHelper { get; set; }

        /// <summary>
        /// Read once in the constructor, and gates the catalog method's logging. The supervisor
        /// method checks its own EnableASLogs option for its start message and logs its exceptions
        /// unconditionally.
        /// </summary>
        private bool _isAdvanceSearchLoggingEnabled { get; set; }
        private Ralvibex.OutboundEmailValidation.Logger.Interfaces.ILogger _logger { get; set; }

        public SharePointManager()
        {
            this._logger = new Ralvibex.OutboundEmailValidation.Logger.Implementations.Logger();

            // The IsAdvanceSearchLoggingEnabled setting must exist and hold a boolean string such
            // as true. A missing key makes ToString throw and an unparsable value makes ToBoolean
            // throw, both from the constructor.
            _isAdvanceSearchLoggingEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings["IsAdvanceSearchLoggingEnabled"].ToString());
            _sharepointHelper = new SharepointHelper();
        }

        /// <summary>
        /// Download catalog xml file from share point and save in local machine (with .evt extension when encrypted)
        /// </summary>
        /// <param name="clientCatalogMaintenanceOptions"></param>
        /// <param name="catalogInstallableLocation"></param>
        /// <param name="isAdminAccess"></param>
        public void DownloadCatalogFileFromSharePoint(CatalogMaintenanceOptions clientCatalogMaintenanceOptions, string catalogInstallableLocation,string isAdminAccess)
        {
            // Everything below sits inside one try. Any failure, including a null options object
            // reaching the account-name lookups, is logged only when logging is enabled and never
            // reaches the caller.
            try
            {
                // With null options no reader is chosen. CatalogFormat 0 selects CatalogFileReader
                // and any other value selects CatalogFileReaderClient.
                if (clientCatalogMaintenanceOptions != null)
                {
                    if (clientCatalogMaintenanceOptions.CatalogFormat == 0)
                    {
                        _catalogFileReader = new CatalogFileReader();
                    }
                    else
                    {
                        _catalogFileReader = new CatalogFileReaderClient();
                    }
                }

                bool isCatalogUpdateFrequencyExceedFlag = false;

                // The local timestamp is always read from the .evt file name, whatever
                // CatalogFileEncryption says. It becomes the baseline that the server file's time
                // must beat.
                DateTime lastCatalogFileSaveDateTime = Convert.ToDateTime(_sharepointHelper.GetClientFileLastUpdatedDateTimeUtc(Path.Combine(catalogInstallableLocation, "EVTCATALOG_" + clientCatalogMaintenanceOptions.ClientAccountName + ".evt")));
                // An empty or whitespace result forces the refresh branch below, as if the catalog
                // had never been updated.
                string lastCatalogUpdatedDate = _sharepointHelper.GetClientFileLastUpdated(Path.Combine(catalogInstallableLocation, "EVTCatalogLastUpdated.xlsx"), clientCatalogMaintenanceOptions.ClientAccountName, "Catalog");

                double catalogUpdateFrequency = clientCatalogMaintenanceOptions.CatalogUpateFrequency;
                //If catalog updated once 
                if (!String.IsNullOrWhiteSpace(lastCatalogUpdatedDate))
                {
                    //catalog update every x days
                    DateTime lastCatalogFileUpdatedDateFromexcelSheet = Convert.ToDateTime(lastCatalogUpdatedDate);
                    // Frequencies below 1 never set the flag. For example, frequency 7 and a
                    // recorded date 10 days ago gives date < now minus 7 days, so the flag is set;
                    // a date 3 days ago leaves it false and the whole refresh is skipped.
                    if (catalogUpdateFrequency >= 1)
                    {
                        // If last updated date exceeds today catalog update frequency              
                        if (lastCatalogFileUpdatedDateFromexcelSheet < DateTime.Now.AddDays(-catalogUpdateFrequency))
                        {
                            isCatalogUpdateFrequencyExceedFlag = true;
                        }
                    }
                }
                // Refresh runs only when the interval has passed or no date was recorded.
                // Otherwise the method goes straight to the end log without contacting SharePoint.
                if (isCatalogUpdateFrequencyExceedFlag || String.IsNullOrWhiteSpace(lastCatalogUpdatedDate))
                {
                    if (_isAdvanceSearchLoggingEnabled)
                    {
                        this._logger.WriteLog("DownloadCatalogFileFromSharePoint()-StartClient = " + clientCatalogMaintenanceOptions.ClientAccountName, EVTEnum.LogLevel.All, "");
                        this._logger.WriteLog("DownloadCatalogFile()-DownloadLatestCatalog = " + clientCatalogMaintenanceOptions.DownloadLatestCatalog.ToString(), EVTEnum.LogLevel.All, "");
                    }

                    SharepointServer = clientCatalogMaintenanceOptions.URL;
                    _authManager = new AuthenticationManager();

                    string EvtIcon = _sharepointHelper.GetEVTIconPath();
                    if (!String.IsNullOrWhiteSpace(EvtIcon))
                    {
                        // The icon file is scaled to a 64x64 thumbnail, given a transparent
                        // background and passed to the login call. With no icon path, the login
                        // call gets only the site URL.
                        System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(EvtIcon).GetThumbnailImage(64, 64, null, IntPtr.Zero);
                        bitmap.MakeTransparent();
                        System.Drawing.Icon icon = System.Drawing.Icon.FromHandle(bitmap.GetHicon());
                        _clientContext = _authManager.GetWebLoginClientContext(SharepointServer, icon);
                    }
                    else
                    {
                        _clientContext = _authManager.GetWebLoginClientContext(SharepointServer);
                    }
                    _webClient = _clientContext.Web;


                    // The client object model queues Load requests and sends them only on
                    // ExecuteQuery, so each Load here is followed by ExecuteQuery before its
                    // properties are read.
                    _clientContext.Load(_webClient);
                    _clientContext.ExecuteQuery();

                    if (_isAdvanceSearchLoggingEnabled)
                    {
                        this._logger.WriteLog("DownloadCatalogFile()  : SharepointServer Url = " + clientCatalogMaintenanceOptions.URL, EVTEnum.LogLevel.All, "");
                        this._logger.WriteLog("DownloadCatalogFile()  : SharepointServer  Path= " + clientCatalogMaintenanceOptions.Path, EVTEnum.LogLevel.All, "");
                    }
                    SharepointFolderPath = clientCatalogMaintenanceOptions.Path;

                    // ServerRelativeUrl must be loaded explicitly before it is read on the next
                    // line.
                    _clientContext.Load(_webClient, w => w.ServerRelativeUrl);
                    _clientContext.ExecuteQuery();
                    // The configured Path is appended to the site's relative URL with no separator
                    // added, so it has to begin with its own slash.
                    FileCollection files = _webClient.GetFolderByServerRelativeUrl(_webClient.ServerRelativeUrl + SharepointFolderPath).Files;
                    _clientContext.Load(files);
                    _clientContext.ExecuteQuery();
                    // Flushes anything still queued on the context before the file list is used.
                    if (_clientContext.HasPendingRequest)
                    {
                        _clientContext.ExecuteQuery();
                    }

                    string catalogFileName = "EVTCATALOG";
                    // Matches EVTCATALOG in any letter case and orders by modification time,
                    // newest first. The result is null when the folder has no such file.
                    Microsoft.SharePoint.Client.File LatestFile = files.Where(_file => _file.Name.ToLower().Contains(catalogFileName.ToLower()))
                                        .OrderByDescending(_file => _file.TimeLastModified)
                                        .FirstOrDefault();


                    if (LatestFile != null)
                    {
                        string fileExtension = "";
                        if (!string.IsNullOrWhiteSpace(LatestFile.Name))
                        {
                            fileExtension = (new FileInfo(LatestFile.Name).Extension).ToLower();
                        }

                        // Only the newest match is considered. If it is, say, EVTCATALOG.evt,
                        // nothing is downloaded even when an older .xml exists in the same folder.
                        if (LatestFile.Name.ToLower().Contains(catalogFileName.ToLower()) && !string.IsNullOrEmpty(fileExtension) && fileExtension.Equals(".xml"))
                        {
                            // Downloads when the server time, converted through the helper, is
                            // later than the local baseline, or when the interval has passed even
                            // though the file is unchanged.
                            DateTime dateLastModified = Convert.ToDateTime(_sharepointHelper.GetClientFileLastUpdatedDateTime(LatestFile.TimeLastModified));
                            if (dateLastModified > lastCatalogFileSaveDateTime || isCatalogUpdateFrequencyExceedFlag)
                            {

                                // OpenBinaryDirect streams the file content directly.
                                // FileMode.Create below overwrites any earlier .xml at the same
                                // path.
                                FileInformation fileinfo = Microsoft.SharePoint.Client.File.OpenBinaryDirect(_clientContext, LatestFile.ServerRelativeUrl);
                                _clientContext.ExecuteQuery();
                                var catalogXMLPath = Path.Combine(catalogInstallableLocation, "EVTCATALOG_" + clientCatalogMaintenanceOptions.ClientAccountName + ".xml");
                                var catalogEVTPath = Path.Combine(catalogInstallableLocation, "EVTCATALOG_" + clientCatalogMaintenanceOptions.ClientAccountName + ".evt");
                                using (FileStream fileStream = new FileStream(catalogXMLPath, FileMode.Create))
                                {
                                    fileinfo.Stream.CopyTo(fileStream);
                                    fileinfo.Dispose();
                                }
                                //Validate Catalog File for Data Correctness
                                bool isValidateCatalog = _sharepointHelper.IsValidateCatalogFile(catalogXMLPath);
                                // A file that fails validation is deleted and the workbook keeps
                                // its old date, so the next run attempts the same download again.
                                if (isValidateCatalog)
                                {
                                    //Catalog File Encryption
                                    if (clientCatalogMaintenanceOptions.CatalogFileEncryption)
                                    {
                                        try
                                        {
                                            EncryptDecrypt encryptObj = new EncryptDecrypt();
                                            encryptObj.EncryptFile(catalogXMLPath, catalogEVTPath, isAdminAccess);
                                            System.IO.File.Delete(catalogXMLPath);
                                        }
                                        catch (Exception catalogEncryptException)
                                        {
                                            if (_isAdvanceSearchLoggingEnabled)
                                            {
                                                this._logger.WriteLog("DownloadCatalogFile():Exception " + catalogEncryptException.Message + (catalogEncryptException.InnerException != null ? catalogEncryptException.InnerException.Message : ""), EVTEnum.LogLevel.All, "");

                                            }
                                            // On encryption failure the plain XML is removed so no
                                            // unencrypted catalog remains. The rethrow sends the
                                            // error to the outer catch, which skips the workbook
                                            // update.
                                            System.IO.File.Delete(catalogXMLPath);
                                            throw;
                                        }
                                    }

                                    // The workbook entry is written only if the workbook already
                                    // exists. It is written in yyyy-MM-dd HH:mm:ss local time, the
                                    // string that Convert.ToDateTime reads back on the next run.
                                    if (_sharepointHelper.IsMasterFileExists(Path.Combine(catalogInstallableLocation, "EVTCatalogLastUpdated.xlsx")))
                                    {
                                        //Update client last update date time in main record with current time and catalog already updated with today date and time
                                        _sharepointHelper.UpdateClientFileLastUpdated(Path.Combine(catalogInstallableLocation, "EVTCatalogLastUpdated.xlsx"), clientCatalogMaintenanceOptions.ClientAccountName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "Catalog");
                                    }
                                }//catalog isvalid
                                else
                                {
                                    System.IO.File.Delete(catalogXMLPath);
                                }
                            }//modified catalog
                            else
                            {
                                // Reached when the newest server file is not later than the local
                                // baseline and the interval has not passed.
                                if (_isAdvanceSearchLoggingEnabled)
                                {
                                    this._logger.WriteLog("DownloadCatalogFile()  : SharepointServer Url = " + clientCatalogMaintenanceOptions.URL + " No CatalogFound for client " + clientCatalogMaintenanceOptions.ClinetName, EVTEnum.LogLevel.All, "");
                                }
                            }
                        }
                    }//latest file not null
                }
            }
            catch (Exception ex)
            {
                if (_isAdvanceSearchLoggingEnabled)
                {
                    this._logger.WriteLog("DownloadCatalogFile():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), EVTEnum.LogLevel.All, "");

                }
            }
            if (_isAdvanceSearchLoggingEnabled)
            {
                // The null-conditional keeps this end log from throwing when options was null.
                this._logger.WriteLog("DownloadCatalogFileFromSharePoint()-EndClient = " + clientCatalogMaintenanceOptions?.ClientAccountName, EVTEnum.LogLevel.All, "");
            }
        }

        /// <summary>
        /// Download supervisorList csv file from share point and save in local machine with.csv extension
        /// </summary>
        /// <param name="supervisorrListInstallableLocation"></param>
        /// <param name="supervisorMaintenanceOptions"></param>
        /// <param name="isAdminAccess"></param>
        public void DownloadSupervisorList(string supervisorrListInstallableLocation,SupervisorMaintenanceOptions supervisorMaintenanceOptions, string isAdminAccess)
        {
            try
            {
                // This start message follows the options' own EnableASLogs flag, not the app
                // setting. A null options object throws here and the exception is logged by the
                // catch.
                if (supervisorMaintenanceOptions.EnableASLogs)
                {
                    this._logger.WriteLog("DownloadSupervisorList() -SharePointManager :   Start ", EVTEnum.LogLevel.All, "");                    
                }
                
                // Unlike the catalog method, the reader here does not depend on any format option.
                _catalogFileReader = new CatalogFileReader();

                bool isSupervisorUpdateFrequencyExceedFlag = false;

                // The local baseline name follows the encryption setting: EVTSupervisorDetails_
                // plus the account name, ending in .evt when encrypted and .csv otherwise.
                string supervisorExtension = supervisorMaintenanceOptions.SupervisorFileEncryption ? ".evt" : ".csv";
                DateTime lastSupervisorFileSaveDateTime = Convert.ToDateTime(_sharepointHelper.GetClientFileLastUpdatedDateTimeUtc(Path.Combine(supervisorrListInstallableLocation, "EVTSupervisorDetails_" + supervisorMaintenanceOptions.ClientAccountName + supervisorExtension)));
                string lastSupervisorUpdatedDate = _sharepointHelper.GetClientFileLastUpdated(Path.Combine(supervisorrListInstallableLocation, "SupervisorListLastUpdated.xlsx"), supervisorMaintenanceOptions.ClientAccountName, "Supervisor");

                double supervisorUpdateFrequency = supervisorMaintenanceOptions.SupervisorFileUpdateFrequency;
                DateTime lastSupervisorFileUpdatedDateFromexcelSheet;
                //If supervisor file  updated once 
                if (!String.IsNullOrWhiteSpace(lastSupervisorUpdatedDate))
                {
                    //supervisor file update every x days
                    lastSupervisorFileUpdatedDateFromexcelSheet = Convert.ToDateTime(lastSupervisorUpdatedDate);
                    // Same rule as the catalog: frequency 2 with a recorded date 5 days ago sets
                    // the flag, and values under 1 never do.
                    if (supervisorUpdateFrequency >= 1)
                    {
                        // If last updated date exceeds today supervisor file update frequency              
                        if (lastSupervisorFileUpdatedDateFromexcelSheet < DateTime.Now.AddDays(-supervisorUpdateFrequency))
                        {
                            isSupervisorUpdateFrequencyExceedFlag = true;
                        }
                    }
                }
                // A baseline equal to default(DateTime), which Convert.ToDateTime gives for a null
                // helper result, forces a refresh even when the workbook date is recent.
                if(lastSupervisorFileSaveDateTime==default(DateTime))
                {
                    isSupervisorUpdateFrequencyExceedFlag = true;
                }
                // Unlike the catalog method, there is no end log, so skipping this branch returns
                // silently.
                if (isSupervisorUpdateFrequencyExceedFlag || String.IsNullOrWhiteSpace(lastSupervisorUpdatedDate))
                {

                    SharepointServer = supervisorMaintenanceOptions.URL;
                    _authManager = new AuthenticationManager();

                    string EvtIcon = _sharepointHelper.GetEVTIconPath();
                    if (!String.IsNullOrWhiteSpace(EvtIcon))
                    {
                        System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(EvtIcon).GetThumbnailImage(64, 64, null, IntPtr.Zero);
                        bitmap.MakeTransparent();
                        System.Drawing.Icon icon = System.Drawing.Icon.FromHandle(bitmap.GetHicon());
                        _clientContext = _authManager.GetWebLoginClientContext(SharepointServer, icon);
                    }
                    else
                    {
                        _clientContext = _authManager.GetWebLoginClientContext(SharepointServer);
                    }
                    _webClient = _clientContext.Web;
                    _clientContext.Load(_webClient);
                    _clientContext.ExecuteQuery();
                    SharepointFolderPath = supervisorMaintenanceOptions.Path;

                    _clientContext.Load(_webClient, w => w.ServerRelativeUrl);
                    _clientContext.ExecuteQuery();
                    // Sign-in, site load and folder listing mirror the catalog download, with Path
                    // appended directly to the site's relative URL.
                    FileCollection files = _webClient.GetFolderByServerRelativeUrl(_webClient.ServerRelativeUrl + SharepointFolderPath).Files;

                    _clientContext.Load(files);
                    _clientContext.ExecuteQuery();
                    if (_clientContext.HasPendingRequest)
                    {
                        _clientContext.ExecuteQuery();
                    }
                    // Matches EVTSupervisorDetails in any letter case and keeps only the most
                    // recently modified file.
                    Microsoft.SharePoint.Client.File LatestFile = files.Where(_file => _file.Name.ToLower().Contains("EVTSupervisorDetails".ToLower()))
                                          .OrderByDescending(_file => _file.TimeLastModified)
                                          .FirstOrDefault();



                    if (LatestFile != null)
                    {
                        string fileExtension = "";
                        if (!string.IsNullOrWhiteSpace(LatestFile.Name))
                        {
                            fileExtension = (new FileInfo(LatestFile.Name).Extension).ToLower();
                        }

                        // Only a newest match ending in .csv proceeds. Any other extension ends
                        // the call with no download.
                        if (LatestFile.Name.ToLower().Contains("EVTSupervisorDetails".ToLower()) && !string.IsNullOrEmpty(fileExtension) && fileExtension.Equals(".csv"))
                        {
                            DateTime dateLastModified = Convert.ToDateTime(_sharepointHelper.GetClientFileLastUpdatedDateTime(LatestFile.TimeLastModified));
                            // Downloads when the server copy is later than the local baseline or
                            // when the interval has passed.
                            if (dateLastModified > lastSupervisorFileSaveDateTime || isSupervisorUpdateFrequencyExceedFlag)
                            {
                                FileInformation fileinfo = Microsoft.SharePoint.Client.File.OpenBinaryDirect(_clientContext, LatestFile.ServerRelativeUrl);
                                _clientContext.ExecuteQuery();

                                var supervisorCSVPath = Path.Combine(supervisorrListInstallableLocation, "EVTSupervisorDetails_" + supervisorMaintenanceOptions.ClientAccountName + ".csv");
                                var supervisorEVTPath = Path.Combine(supervisorrListInstallableLocation, "EVTSupervisorDetails_" + supervisorMaintenanceOptions.ClientAccountName + ".evt");

                                // FileMode.Create replaces any CSV left from an earlier run.
                                using (FileStream fileStream = new FileStream(supervisorCSVPath, FileMode.Create))
                                {
                                    fileinfo.Stream.CopyTo(fileStream);
                                    fileinfo.Dispose();
                                }

                                //Validate Supervisor File for Data Correctness
                                bool isValidateSupervisor = _sharepointHelper.IsValidateSupervisorFile(supervisorCSVPath);
                                // Validation failure deletes the CSV and leaves the workbook
                                // unchanged, so the next run downloads again.
                                if (isValidateSupervisor)
                                {// it is a valid file.
                                    //Supervisor File Encryption
                                    if (supervisorMaintenanceOptions.SupervisorFileEncryption)
                                    {
                                        try
                                        {
                                            EncryptDecrypt encryptObj = new EncryptDecrypt();
                                            encryptObj.EncryptFile(supervisorCSVPath, supervisorEVTPath, isAdminAccess);
                                            if (System.IO.File.Exists(supervisorCSVPath))
                                            {
                                                System.IO.File.Delete(supervisorCSVPath);
                                            }
                                        }
                                        catch (Exception supervisorEncryptException)
                                        {
                                            // This failure is logged regardless of any flag. The
                                            // CSV is removed so no plain copy remains, and the
                                            // rethrow reaches the outer catch, which skips the
                                            // workbook update and logs a second time.
                                            this._logger.WriteLog("DownloadSupervisorList():Exception1 " + supervisorEncryptException.Message + (supervisorEncryptException.InnerException != null ? supervisorEncryptException.InnerException.Message : ""), EVTEnum.LogLevel.All, "");
                                            System.IO.File.Delete(supervisorCSVPath);
                                            throw;
                                        }
                                    }
                                    else
                                    {
                                        // With encryption off, any existing .evt for this account
                                        // is removed so only the fresh CSV remains.
                                        if (System.IO.File.Exists(supervisorEVTPath))
                                        {
                                            System.IO.File.Delete(supervisorEVTPath);
                                        }
                                    }


                                    // The workbook is updated only when it exists, using the same
                                    // local time format that the next run parses.
                                    if (_sharepointHelper.IsMasterFileExists(Path.Combine(supervisorrListInstallableLocation, "SupervisorListLastUpdated.xlsx")))
                                    {
                                        //Update client last update date time in main record with current time and supervisor list is already updated with today date and time
                                        _sharepointHelper.UpdateClientFileLastUpdated(Path.Combine(supervisorrListInstallableLocation, "SupervisorListLastUpdated.xlsx"), supervisorMaintenanceOptions.ClientAccountName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "Supervisor");
                                    }
                                }
                                else
                                {
                                    if (System.IO.File.Exists(supervisorCSVPath))
                                    {
                                        System.IO.File.Delete(supervisorCSVPath);
                                    }                                    
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Logged unconditionally and then swallowed, so callers never see download
                // failures.
                this._logger.WriteLog("DownloadSupervisorList():Exception 2" + exception.Message + (exception.InnerException != null ? exception.InnerException.Message : ""), EVTEnum.LogLevel.All, "");
                
            }
        }

    }
}
