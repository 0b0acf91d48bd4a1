/*
 * Downloads a catalog file for each configured client into the directory of the local catalog
 * path, choosing SharePoint or network-drive transfer from the client's connection type.
 * SharePoint downloads run inline. A network-drive download starts as a background task whose
 * handle is published through CatalogThreadStatus, so a bound view is notified and
 * CatalogDownloadStatus can report on it. Failures are logged and swallowed per client, so one bad
 * client does not stop the rest.
 */
using BravaTo.Searcher;
using BravaTo.Searcher.AdvanceSearchValidators;
using Ralvibex.OutboundEmailValidation.BL.Interface;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using Ralvibex.OutboundEmailValidation.Logger.Implementations;
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace Ralvibex.OutboundEmailValidation.BL
{
    /// <summary>
    /// Deriving from Caliburn.Micro's Screen supplies NotifyOfPropertyChange, which the
    /// CatalogThreadStatus setter uses.
    /// </summary>
    public class CatalogDownloadManager : Screen, ICatalogDownloadManager
    {
        bool IsAdvanceSearchLoggingEnabled { get; set; }
        ILogger _logger { get; set; }
        ICatalogFileReader _catalogFileReader { get; set; }
        private Task _catalogThreadStatus { get; set; }
        /// <summary>
        /// Holds the latest network-drive download task; each such client replaces it, so with two
        /// network-drive clients only the second one's task is tracked.
        /// </summary>
        public Task CatalogThreadStatus
        {
            get { return _catalogThreadStatus; }
            set
            {
                _catalogThreadStatus = value;
                NotifyOfPropertyChange(() => CatalogThreadStatus);
            }
        }
        public CatalogDownloadManager()
        {
            _catalogFileReader = new CatalogFileReader();
            _logger = new Logger.Implementations.Logger();
            // Starting with a completed task means CatalogDownloadStatus returns RanToCompletion
            // before any download, rather than failing on null.
            CatalogThreadStatus = Task.CompletedTask;
            // The setting must exist and read "true" or "false" in any case; a missing key makes
            // ToString throw on null and other text makes Convert.ToBoolean throw, so construction
            // fails.
            IsAdvanceSearchLoggingEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings["IsAdvanceSearchLoggingEnabled"].ToString());
        }
        public Boolean DownloadCatalogFile(List<CatalogMaintenanceOptions> allClientsCatalogMaintenanceOptions, string IsAdminBuild = "N")
        {
            FileInfo fileInfoCatalogInstallableLocation;
            // Turns false only when a network-drive check fails; caught exceptions leave it true.
            Boolean retryShareForCatalog = true;
            try
            {
                // Set first so the same admin flag is on the reader before the path lookup and is
                // passed to both download paths.
                _catalogFileReader.IsAdminAccess = IsAdminBuild;
                // Only the directory of this path is used, as the download target.
                fileInfoCatalogInstallableLocation = new FileInfo(_catalogFileReader.GetCatalogXMLFilePath("OutboundEmailValidation\\Files\\Catalog.evt".ToString()));
                if (IsAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("DownloadCatalogFile()  : CatalogInstallableLocation = " + fileInfoCatalogInstallableLocation.Directory.FullName, EVTEnum.LogLevel.All, "");
                }
                if (allClientsCatalogMaintenanceOptions != null && allClientsCatalogMaintenanceOptions.Count > 0)
                    foreach (CatalogMaintenanceOptions client in allClientsCatalogMaintenanceOptions)
                    {
                        try
                        {
                            if (IsAdvanceSearchLoggingEnabled)
                            {
                                _logger.WriteLog("DownloadCatalogFile()-StartClient = " + client.ClientAccountName, EVTEnum.LogLevel.All, "");
                            }
                            // A null connection type throws here and the inner catch logs it;
                            // types other than the two cases, compared in lower case, are skipped.
                            switch (client.CatalogConnectionType.ToLower())
                            {
                                case "sharepoint":
                                    // Both flags must be set, otherwise the client is skipped
                                    // without logging.
                                    if ((client.DownloadLatestCatalog && client.IsASEnabled))
                                    {

                                        ISharePointManager _sharepoint = new SharePointManager();
                                        _sharepoint.DownloadCatalogFileFromSharePoint(client, fileInfoCatalogInstallableLocation.Directory.FullName, _catalogFileReader.IsAdminAccess);
                                    }
                                    break;
                                case "networkdrive":
                                    if ((client.DownloadLatestCatalog && client.IsASEnabled))
                                    {
                                        INetworkDrive _networkdrive = new NetworkDriveManager();
                                        if (_networkdrive.CheckNetworkDriveConnected(client.Path))
                                        {
                                            // StartNew with an async lambda yields Task<Task>;
                                            // Unwrap returns a task that ends only when the
                                            // awaited download ends, so the reported status
                                            // follows the download itself. Its exceptions surface
                                            // after this method returns and are not caught here.
                                            CatalogThreadStatus = Task.Factory.StartNew<Task>(async () =>
                                            {
                                                await _networkdrive.DownloadCatalogFileFromNetworkDrive(client, fileInfoCatalogInstallableLocation.Directory.FullName, _catalogFileReader.IsAdminAccess);
                                            }).Unwrap();
                                        }
                                        else
                                        {
                                            // The loop still goes on to the remaining clients.
                                            retryShareForCatalog = false;
                                        }
                                    }
                                    break;
                                default: break;
                            }
                        }
                        catch (Exception e1)
                        {
                            if (IsAdvanceSearchLoggingEnabled)
                            {
                                _logger.WriteLog("DownloadCatalogFile():Exception " + e1.Message + (e1.InnerException != null ? e1.InnerException.Message : ""), EVTEnum.LogLevel.All, "");
                            }
                        }
                        // Runs after a caught exception too, so each client gets an end marker
                        // when logging is on.
                        if (IsAdvanceSearchLoggingEnabled)
                        {
                            _logger.WriteLog("DownloadCatalogFile()-EndClient = " + client.ClientAccountName, EVTEnum.LogLevel.All, "");
                        }
                    }
            }
            catch (Exception e)
            {
                // Reached when the path lookup fails, for example; then no client is processed and
                // true is returned.
                if (IsAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("CatalogManager:DownloadCatalogFile():Exception " + e.Message + (e.InnerException != null ? e.InnerException.Message : ""), EVTEnum.LogLevel.All, "");
                }
            }
            return retryShareForCatalog;
        }
        public System.Threading.Tasks.TaskStatus CatalogDownloadStatus()
        {
            // E.g. Running while the last network-drive download is in progress.
            return CatalogThreadStatus.Status;
        }
    }
}
