/*
 * Brings each client's supervisor list file into the folder that holds Catalog.evt and reads it
 * back as a bindable list of supervisor code and mail pairs. DownloadSupervisorFile walks the
 * client options, hands SharePoint clients to SharePointManager and network-drive clients to
 * NetworkDriveManager, and records a network-drive download as the task exposed through
 * CatalogThreadStatus, whose changes are announced through Caliburn.Micro property notification.
 * GetSupervisorlistFromFile later opens either the encrypted .evt or the plain .csv file for one
 * client, and SupervisorListBind with ConvertCsvToDataTable turns its comma-separated text into
 * SupervisorDetails. Diagnostic logging throughout is switched by the
 * IsAdvanceSearchLoggingEnabled app setting.
 */
using BravaTo.Encryptor;
using BravaTo.Searcher;
using BravaTo.Searcher.AdvanceSearchValidators;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Interface;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using Ralvibex.OutboundEmailValidation.Logger.Implementations;
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Ralvibex.OutboundEmailValidation.BL
{
    public class SupervisorDownloadManager : Screen, ISupervisorDownloadManager
    {
        /// <summary>
        /// Read once in the constructor; when false, none of the diagnostic WriteLog calls in this
        /// class run.
        /// </summary>
        private bool IsAdvanceSearchLoggingEnabled { get; set; }
        #region Properties
        private ILogger _logger { get; set; }
        private ICatalogFileReader _catalogFileReader { get; set; }

        /// <summary>
        /// This is backing Task property to check the supervisor download task status.
        /// </summary>
        private Task _catalogThreadStatus { get; set; }

        /// <summary>
        /// Task property on PropertyChanged event of Supervisor  Download functionality status will be notified
        /// </summary>
        public Task CatalogThreadStatus
        {
            get { return _catalogThreadStatus; }
            // Raises PropertyChanged on every assignment, so a bound view learns when a new
            // download task replaces the old one.
            set { _catalogThreadStatus = value; NotifyOfPropertyChange(() => CatalogThreadStatus); }
        }
        #endregion
        public SupervisorDownloadManager()
        {
            this._catalogFileReader = new CatalogFileReader();
            this._logger = new Ralvibex.OutboundEmailValidation.Logger.Implementations.Logger();
            // Starting with a completed task means CatalogDownloadStatus never sees null and
            // reports RanToCompletion before any download starts.
            CatalogThreadStatus = Task.CompletedTask;
            // The setting must exist and parse as a Boolean; a missing key or a value other than
            // true or false makes the constructor throw.
            IsAdvanceSearchLoggingEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings["IsAdvanceSearchLoggingEnabled"].ToString());
        }

        /// <summary>
        /// This method Download the supervisor file base on CatalogConnectionType
        /// </summary>
        /// <returns></returns>
        public bool DownloadSupervisorFile(List<SupervisorMaintenanceOptions> allSupervisorMaintenanceOptions, string IsAdminBuild = "N")
        {

            // Stays true unless a network-drive client asked for a download and its path failed
            // the connection check; SharePoint results and caught exceptions do not change it.
            bool isSiteconnectionDone = true;
            try
            {
                this._catalogFileReader.IsAdminAccess = IsAdminBuild;
                // Only the directory of the Catalog.evt path is used, as the target folder for
                // every client's download.
                FileInfo fileInfoCatalogInstallableLocation = new FileInfo(this._catalogFileReader.GetCatalogXMLFilePath(@"OutboundEmailValidation\Files\Catalog.evt".ToString()));
                if (IsAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("DownloadSupervisorFile()  : SupervisorFileInstallableLocation = " + fileInfoCatalogInstallableLocation.Directory.FullName, EVTEnum.LogLevel.All, "");

                }
                if (allSupervisorMaintenanceOptions != null && allSupervisorMaintenanceOptions.Count > 0)
                {
                    foreach (SupervisorMaintenanceOptions client in allSupervisorMaintenanceOptions)
                    {
                        // Per-client try, so an exception for one client, including a null
                        // connection type, is logged and the loop moves on to the next.
                        try
                        {
                            if (IsAdvanceSearchLoggingEnabled)
                            {
                                _logger.WriteLog("DownloadSupervisorFile()-StartClient = " + client.ClientAccountName, EVTEnum.LogLevel.All, "");
                            }
                            // Matching is case-insensitive; any other connection type is ignored.
                            switch (client.CatalogConnectionType.ToLower())
                            {
                                case "sharepoint":
                                    // Both flags must be set for a download to happen.
                                    if (client.DownloadLatestSupervisorFile && client.MapSupervisorDetailFromFile)
                                    {
                                        ISharePointManager _spmanager = new SharePointManager();
                                        _spmanager.DownloadSupervisorList(fileInfoCatalogInstallableLocation.Directory.FullName, client, IsAdminBuild);
                                    }
                                    break;
                                case "networkdrive":
                                    if (client.DownloadLatestSupervisorFile && client.MapSupervisorDetailFromFile)
                                    {
                                        INetworkDrive _networkdrive = new NetworkDriveManager();
                                        if (_networkdrive.CheckNetworkDriveConnected(client.Path))
                                        {

                                            // StartNew with an async lambda yields a task of a
                                            // task; Unwrap gives the inner one, so the status
                                            // follows the download itself. The method does not
                                            // wait for it, and each network-drive client
                                            // overwrites the property, so only the last started
                                            // download is tracked.
                                            CatalogThreadStatus = Task.Factory.StartNew(async () => await _networkdrive.DownloadSupervisorFileFromNetworkDrive(client, fileInfoCatalogInstallableLocation.Directory.FullName, IsAdminBuild)).Unwrap();
                                        }
                                        else
                                        {
                                            isSiteconnectionDone = false;
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (IsAdvanceSearchLoggingEnabled)
                            {
                                _logger.WriteLog("DownloadSupervisorFile():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), EVTEnum.LogLevel.All, "");
                            }
                        }
                        if (IsAdvanceSearchLoggingEnabled)
                        {
                            _logger.WriteLog("DownloadSupervisorFile()-EndClient = " + client.ClientAccountName, EVTEnum.LogLevel.All, "");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                if (IsAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("SupervisorDownloadManager:DownloadSupervisorFile():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), EVTEnum.LogLevel.All, "");
                }
            }
            // Returned even after an outer exception, so false only ever means a failed
            // network-drive connection check.
            return isSiteconnectionDone;
        }

        /// <summary>
        /// This method is to check the supervisor download task is running or not.
        /// </summary>
        /// <returns></returns>
        public TaskStatus CatalogDownloadStatus()
        {
            // Reports the status of whatever task was last assigned, which is the completed
            // initial task if no network-drive download has started.
            return CatalogThreadStatus.Status;
        }

        /// <summary>
        /// This method is to get the list of supervisors from supervisor file.
        /// </summary>
        /// <param name="isAdminBuild"></param>
        /// <param name="clientAccountName"></param>
        /// <param name="supervisorFileEncryption"></param>
        /// <returns></returns>
        public BindableCollection<SupervisorDetails> GetSupervisorlistFromFile(string isAdminBuild, string clientAccountName, bool supervisorFileEncryption)
        {
            // Returned empty when the chosen file does not exist.
            BindableCollection<SupervisorDetails> OSupervisorDetails = new BindableCollection<SupervisorDetails>();
            string password = isAdminBuild;
            // Get Catalog.evt file path for the supervisor list file
            var catalogFilePath = this._catalogFileReader.GetCatalogXMLFilePath(@"OutboundEmailValidation\Files\Catalog.evt".ToString());
            var catalogFileInfo = new FileInfo(catalogFilePath);

            // Both names come from the client name in the Catalog.evt folder; a client named X
            // gives EVTSupervisorDetails_X.csv and EVTSupervisorDetails_X.evt.
            string DecryptedcatalogfilePath = System.IO.Path.Combine(catalogFileInfo.DirectoryName, "EVTSupervisorDetails_" + clientAccountName + ".csv");
            string catalogfilePath = System.IO.Path.Combine(catalogFileInfo.DirectoryName, "EVTSupervisorDetails_" + clientAccountName + ".evt");
            if (IsAdvanceSearchLoggingEnabled)
            {
                _logger.WriteLog("DownloadSupervisorFile()  : SupervisorFileInstallableLocation = " + catalogFileInfo.Directory.FullName, EVTEnum.LogLevel.All, "");

            }

            // The flag alone picks the file: the encrypted .evt when true, the plain .csv when
            // false; the other file is never consulted.
            if (supervisorFileEncryption)
            {
                if (File.Exists(catalogfilePath))
                {
                    if (IsAdvanceSearchLoggingEnabled)
                    {
                        _logger.WriteLog("GetCatalogXMLFilePath  : catatlogfilePath = " + catalogfilePath, EVTEnum.LogLevel.All, "");

                    }
                    EncryptDecrypt objencryptDecrypt = new EncryptDecrypt();
                    // The encrypted file is decrypted through EncryptDecrypt with the password set
                    // above and then read as CSV text.
                    using (StreamReader SupervisorListSteamReader = new StreamReader(objencryptDecrypt.DecryptFile(catalogfilePath, password)))
                    {
                        OSupervisorDetails = SupervisorListBind(SupervisorListSteamReader);
                    }
                }
            }
            else
            {
                if (File.Exists(DecryptedcatalogfilePath))
                {
                    using (StreamReader SupervisorListSteamReader = new StreamReader(DecryptedcatalogfilePath))
                    {
                        OSupervisorDetails = SupervisorListBind(SupervisorListSteamReader);
                    }
                }
            }
            return OSupervisorDetails;
        }

        /// <summary>
        /// Keeps only rows with non-blank id and supervisormail values and maps id to
        /// SupervisorCode and supervisormail to SupervisorName.
        /// </summary>
        private BindableCollection<SupervisorDetails> SupervisorListBind(StreamReader streamReader)
        {
            BindableCollection<SupervisorDetails> SupervisorDT = new BindableCollection<SupervisorDetails>();
            if (streamReader != null)
            {
                DataTable dt = new DataTable();
                var filteredRows = ConvertCsvToDataTable(streamReader).AsEnumerable().Where(row =>
                !string.IsNullOrWhiteSpace(row.Field<string>("id")) &&
                !string.IsNullOrWhiteSpace(row.Field<string>("supervisormail"))
                ).ToList();
                // CopyToDataTable throws on an empty sequence, hence the count check that falls
                // back to an empty table.
                dt = filteredRows.Count > 0 ? filteredRows.CopyToDataTable() : new DataTable();
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        string SupervisorCode = Convert.ToString(row["id"]);
                        string SupervisorName = Convert.ToString(row["supervisormail"]);
                        if (!String.IsNullOrEmpty(SupervisorCode) && !String.IsNullOrEmpty(SupervisorName))
                        {
                            SupervisorDT.Add(new SupervisorDetails { SupervisorCode = SupervisorCode, SupervisorName = SupervisorName });
                        }
                    }
                }
            }
            return SupervisorDT;
        }

        /// <summary>
        /// Parses simple comma-separated text: the first line gives the column names and each later
        /// line one row.
        /// </summary>
        private DataTable ConvertCsvToDataTable(StreamReader streamReader)
        {
            DataTable dtable = new DataTable();
            try
            {
                if (streamReader != null)
                {
                    // Fields are split on every comma, with no handling of quotes. An empty stream
                    // makes ReadLine return null; the resulting exception is caught and an empty
                    // table is returned.
                    string[] headers = streamReader.ReadLine().Split(',');
                    if (headers.Length > 0)
                    {
                        foreach (string header in headers)
                        {
                            dtable.Columns.Add(header);
                        }
                        while (!streamReader.EndOfStream)
                        {
                            string[] rows = streamReader.ReadLine().Split(',');
                            DataRow dr = dtable.NewRow();
                            // Extra fields past the header count are dropped and missing ones stay
                            // DBNull; with header id,supervisormail a line '7' leaves
                            // supervisormail empty, so SupervisorListBind filters that row out.
                            for (int i = 0; i < headers.Length && i < rows.Length; i++)
                            {
                                dr[i] = rows[i];
                            }
                            dtable.Rows.Add(dr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse failure returns the columns and rows read so far.
                if (IsAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("SupervisorDownloadManager-ConvertCsvToDataTable():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), EVTEnum.LogLevel.All, "");
                }
            }
            return dtable;
        }
    }
}
