/*
 * Refreshes per-client catalog (XML) and supervisor (CSV) files from a network share into a local
 * install folder, and can name a file's MIME type from its first bytes. Each download method reads
 * the client's last recorded update from a tracking workbook and uses the configured frequency in
 * days to decide whether a refresh is due. It then checks whether the share is already mapped as a
 * ready network drive; if not, it reconnects with the supplied credentials around the file lookup.
 * The newest matching file is copied locally, validated through the SharePoint helper, optionally
 * encrypted to an .evt file, and the workbook is stamped with the current time. Exceptions inside
 * the main body are logged when logging is enabled and reported as a false result.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BravaTo.EventLogger;
using BravaTo.Encryptor;
using BravaTo.Searcher.AdvanceSearchValidators;
using System.Runtime.InteropServices;
using NetworkDriveShare = BravaTo.Logger.NetworkDriveShare;
using Ralvibex.OutboundEmailValidation.BL.Interface;
using Ralvibex.OutboundEmailValidation.Logger.Implementations;
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;
using BravaTo.Searcher;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Holds the urlmon interop used to sniff content type from raw bytes rather than from the file
    /// extension.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// FindMimeFromData inspects the byte buffer and returns, through ppwzMimeOut, a
        /// COM-allocated Unicode string naming the detected MIME type; the caller must free that
        /// string.
        /// </summary>
        [DllImport(@"urlmon.dll", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = false, BestFitMapping = false)]
        static extern UInt32 FindMimeFromData(UInt32 pBC,
            [MarshalAs(UnmanagedType.LPStr)] string pwzUrl,
            [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeParamIndex = 3)]byte[] pBuffer,
            UInt32 cbSize,
            [MarshalAs(UnmanagedType.LPStr)] string pwzMimeProposed,
            UInt32 dwMimeFlags,
            out IntPtr ppwzMimeOut,
            UInt32 dwReserverd
        );

        /// <summary>
        /// A missing file throws FileNotFoundException before the try block, so callers see that
        /// exception instead of the "unknown/unknown" fallback, which covers only failures in the
        /// native lookup and marshalling.
        /// </summary>
        public static string GetMimeFromFile(string filename)
        {
            ErrorLogger objErrorLogger = new ErrorLogger();
            if (!File.Exists(filename))
                throw new FileNotFoundException(filename + " not found");

            // The buffer is always 256 bytes and 256 is always passed as its size, so a shorter
            // file is sniffed with zero padding: a 100-byte file is seen as its 100 bytes followed
            // by 156 zeros.
            byte[] buffer = new byte[256];
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                // Reads at most the first 256 bytes, capping the read for short files so Read is
                // never asked for more than the stream holds.
                if (fs.Length >= 256)
                    fs.Read(buffer, 0, 256);
                else
                    fs.Read(buffer, 0, (int)fs.Length);
            }
            try
            {
                System.IntPtr mimeTypePtr;
                FindMimeFromData(0, null, buffer, 256, null, 0, out mimeTypePtr, 0);
                // The pointer is copied into a managed string first, because the COM task
                // allocator owns the memory and it is released on the next line.
                string mime = Marshal.PtrToStringUni(mimeTypePtr);
                Marshal.FreeCoTaskMem(mimeTypePtr);
                return mime;
            }
            catch (Exception ex)
            {
                objErrorLogger.LogException(ex);
                return "unknown/unknown";
            }
        }
    }
    /// <summary>
    /// Implements INetworkDrive by pulling catalog and supervisor files for one client per call.
    /// Both download methods share the connect, locate, copy, validate, encrypt and stamp sequence,
    /// differing only in file names, extensions and workbook categories.
    /// </summary>
    public class NetworkDriveManager : INetworkDrive
    {

        private string SharepointServer { get; set; }
        private string NetworkDriveFolderPath { get; set; }
        /// <summary>
        /// Chosen per call by the catalog format: the default format gets the searcher's reader and
        /// any other format gets the client reader.
        /// </summary>
        private ICatalogFileReader _catalogFileReader { get; set; }
        private bool _isAdvanceSearchLoggingEnabled { get; set; }
        private ILogger _logger { get; set; }

        /// <summary>
        /// Shared between calls and overwritten by every CheckNetworkDriveConnected call, so it
        /// reflects only the most recently checked path.
        /// </summary>
        private bool IsNetworkDriveConnected { get; set; }

        private ISharepointHelper _sharepointHelper { get; set; }


        /// <summary>
        /// The IsAdvanceSearchLoggingEnabled app setting must be present and parse as a Boolean
        /// ("true"/"false", any case); otherwise construction throws. The flag gates most log
        /// writes in the download methods.
        /// </summary>
        public NetworkDriveManager()
        {
            _logger = new Ralvibex.OutboundEmailValidation.Logger.Implementations.Logger();
            _isAdvanceSearchLoggingEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings["IsAdvanceSearchLoggingEnabled"].ToString());
            _sharepointHelper = new SharepointHelper();
        }

        /// <summary>
        /// Contains no await, so it runs synchronously on the caller's thread and returns an
        /// already completed task. The result is true when no refresh was due, when a file was
        /// installed, and also when nothing suitable was found or validation rejected the copy. It
        /// is false when connecting failed or an exception escaped the main body.
        /// </summary>
        public async Task<bool> DownloadCatalogFileFromNetworkDrive(CatalogMaintenanceOptions clientCatalogMaintenanceOptions, string catalogInstallableLocation, string IsAdminBuild)
        {
            bool _isSuccess = true;

            try
            {

                // Null options skip the reader choice, but the next dereference of the options
                // throws, and the outer catch turns that into a false result.
                if (clientCatalogMaintenanceOptions != null)
                {
                    if (clientCatalogMaintenanceOptions.CatalogFormat == CatalogMaintenanceOptions.CatalogFormatOptions.Default)
                        _catalogFileReader = new BravaTo.Searcher.AdvanceSearchValidators.CatalogFileReader();
                    else
                        _catalogFileReader = new CatalogFileReaderClient();
                }

                bool _isReplaceCatalogFile = false;
                FileInfo _latestCatalogFile = null;

                // Getting Exiting Files Date
                var _existingCatalogFileDateTime = Convert.ToDateTime(_sharepointHelper.GetClientFileLastUpdatedDateTimeUtc(Path.Combine(catalogInstallableLocation, "EVTCATALOG_" + clientCatalogMaintenanceOptions.ClientAccountName + ".evt")));
                // Blank when this client has no "Catalog" entry in the tracking workbook, which
                // forces a download attempt further down.
                var _lastCatalogUpdatedDate = _sharepointHelper.GetClientFileLastUpdated(Path.Combine(catalogInstallableLocation, "EVTCatalogLastUpdated.xlsx"),
                    clientCatalogMaintenanceOptions.ClientAccountName, "Catalog");

                double _frequencyDays = clientCatalogMaintenanceOptions.CatalogUpateFrequency;

                if (!string.IsNullOrWhiteSpace(_lastCatalogUpdatedDate))
                {
                    var _lastUpdatedDate = Convert.ToDateTime(_lastCatalogUpdatedDate);

                    // A frequency below 1 disables time-based refresh. For example, with frequency
                    // 7 an entry 10 days old is older than now minus 7 days, so replacement is
                    // set. An entry 3 days old is not, and because the recorded date is non-blank
                    // the share is not contacted at all.
                    if (_frequencyDays >= 1)
                    {
                        if (_lastUpdatedDate < DateTime.Now.AddDays(-_frequencyDays))
                            _isReplaceCatalogFile = true;
                    }
                }

                // Only a due refresh or a missing workbook entry leads to the share; otherwise the
                // method logs the end and returns true without touching any files.
                if (_isReplaceCatalogFile || string.IsNullOrWhiteSpace(_lastCatalogUpdatedDate))
                {
                    if (_isAdvanceSearchLoggingEnabled)
                    {
                        _logger.WriteLog("DownloadCatalogFileFromNetworkDrive()-StartClient = " + clientCatalogMaintenanceOptions.ClientAccountName, EVTEnum.LogLevel.All, "");
                        _logger.WriteLog("DownloadCatalogFileFromNetworkDrive()-DownloadLatestCatalog = " + clientCatalogMaintenanceOptions.DownloadLatestCatalog.ToString(), EVTEnum.LogLevel.All, "");
                    }
                    // When the path is already mapped and ready, the existing connection is used
                    // as is and no credentials are sent.
                    IsNetworkDriveConnected = CheckNetworkDriveConnected(clientCatalogMaintenanceOptions.Path);

                    if (IsNetworkDriveConnected)
                    {
                        _latestCatalogFile = GetDriveFirstCatalogFileInfo(clientCatalogMaintenanceOptions.Path);
                    }
                    else
                    {
                        try
                        {
                            // Any existing connection to the path is dropped before connecting
                            // with the configured username and password. ConnectToShare returning
                            // null is treated as success; any other value is treated as a failed
                            // connection.
                            NetworkDriveShare.DisconnectFromShare(clientCatalogMaintenanceOptions.Path, true);

                            string result = NetworkDriveShare.ConnectToShare(clientCatalogMaintenanceOptions.Path,
                                               clientCatalogMaintenanceOptions.Username, clientCatalogMaintenanceOptions.Password);

                            try
                            {
                                if (result == null)
                                {
                                    // The newest file is located while the temporary connection is
                                    // open, and the connection is released straight afterwards.
                                    _latestCatalogFile = GetDriveFirstCatalogFileInfo(clientCatalogMaintenanceOptions.Path);
                                    NetworkDriveShare.DisconnectFromShare(clientCatalogMaintenanceOptions.Path, true);
                                }
                                else
                                {
                                    _isSuccess = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                _isSuccess = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            _isSuccess = false;
                        }
                    }

                    // Null when the connection failed or no matching file exists on the share; in
                    // both cases nothing local changes.
                    if (_latestCatalogFile != null)
                    {
                        string _fileExtension = !string.IsNullOrWhiteSpace(_latestCatalogFile.Name) ? new FileInfo(_latestCatalogFile.Name).Extension.ToLower() : "";

                        // The name filter is repeated here, and only an exact ".xml" extension
                        // passes, compared after lowercasing.
                        if (_latestCatalogFile.Name.ToLower().Contains("evtcatalog") && !string.IsNullOrWhiteSpace(_fileExtension) && _fileExtension.Equals(".xml"))
                        {
                            // The share copy is taken when its last write time is later than the
                            // local encrypted catalog's recorded time, or unconditionally when the
                            // frequency check already required replacement.
                            if (Convert.ToDateTime(_sharepointHelper.GetClientFileLastUpdatedDateTime(_latestCatalogFile.LastWriteTime)) > _existingCatalogFileDateTime || _isReplaceCatalogFile)
                            {
                                string _filePath = Path.Combine(catalogInstallableLocation, "EVTCATALOG_" + clientCatalogMaintenanceOptions.ClientAccountName + ".xml");
                                // Overwrites any earlier plaintext copy. The .evt path below is
                                // the encrypted form, which becomes the installed file when
                                // encryption is on.
                                File.Copy(_latestCatalogFile.FullName, _filePath, true);
                                string _encryptedAdminFilePath = Path.Combine(catalogInstallableLocation, "EVTCATALOG_" + clientCatalogMaintenanceOptions.ClientAccountName + ".evt");

                                // An invalid copy is deleted and the workbook is left unstamped,
                                // so the next run tries again; the method still returns true.
                                if (_sharepointHelper.IsValidateCatalogFile(_filePath))
                                {
                                    // With encryption off, the plaintext .xml copy stays in place
                                    // as the installed catalog.
                                    if (clientCatalogMaintenanceOptions.CatalogFileEncryption)
                                    {
                                        try
                                        {
                                            EncryptDecrypt _fileEncryption = new EncryptDecrypt();
                                            _fileEncryption.EncryptFile(_filePath, _encryptedAdminFilePath, IsAdminBuild);

                                            // The plaintext is removed once the encrypted file is
                                            // written, leaving only the .evt on disk.
                                            File.Delete(_filePath);
                                        }
                                        catch (Exception ex)
                                        {
                                            // On encryption failure the plaintext is deleted and
                                            // the exception is rethrown into the outer catch. The
                                            // method then returns false and the workbook is not
                                            // updated.
                                            if (_isAdvanceSearchLoggingEnabled)
                                            {
                                                _logger.WriteLog("DownloadCatalogFile():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), EVTEnum.LogLevel.All, "");
                                            }
                                            File.Delete(_filePath);
                                            throw;
                                        }
                                    }

                                    // The stamp uses local time in "yyyy-MM-dd HH:mm:ss" and is
                                    // the value read back at the start of the next call. A refresh
                                    // therefore repeats roughly every frequency days. If the
                                    // workbook is absent, no stamp is written.
                                    if (_sharepointHelper.IsMasterFileExists(Path.Combine(catalogInstallableLocation, "EVTCatalogLastUpdated.xlsx")))
                                        _sharepointHelper.UpdateClientFileLastUpdated(Path.Combine(catalogInstallableLocation, "EVTCatalogLastUpdated.xlsx"), clientCatalogMaintenanceOptions.ClientAccountName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "Catalog");
                                }
                                else
                                {
                                    File.Delete(_filePath);
                                }
                            }
                            else
                            {
                                // Reached only when no workbook entry existed and the share file
                                // is not newer than the local one, so nothing is copied.
                                if (_isAdvanceSearchLoggingEnabled)
                                {
                                    _logger.WriteLog("DownloadCatalogFile()  : SharepointServer Url = " + clientCatalogMaintenanceOptions.URL + " No CatalogFound for client " + clientCatalogMaintenanceOptions.ClinetName, EVTEnum.LogLevel.All, "");
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                _isSuccess = false;
                if (_isAdvanceSearchLoggingEnabled)
                {

                    _logger.WriteLog("DownloadCatalogFileFromNetworkDrive():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), EVTEnum.LogLevel.All, "");
                }
            }

            // Uses a null-conditional access so the closing log line also works when the options
            // were null.
            if (_isAdvanceSearchLoggingEnabled)
            {
                _logger.WriteLog("DownloadCatalogFileFromNetworkDrive()-EndClient = " + clientCatalogMaintenanceOptions?.ClientAccountName, EVTEnum.LogLevel.All, "");
            }
            return _isSuccess;
        }

        /// <summary>
        /// Same flow as the catalog method, with .csv sources and the "Supervisor" workbook
        /// category. It also has no await and completes synchronously.
        /// </summary>
        public async Task<bool> DownloadSupervisorFileFromNetworkDrive(SupervisorMaintenanceOptions supervisorMaintenanceOptions, string supervisorrListInstallableLocation, string IsAdminBuild)
        {
            bool _isSuccess = true;

            try
            {

                #region "Download Supervisor File"
                bool _isReplaceSupervisorFile = false;
                FileInfo _latestSupervisorFile = null;

                // Getting Exiting Files Date
                string _extension = supervisorMaintenanceOptions.SupervisorFileEncryption == true ? ".evt" : ".csv";
                var _existingSupervisorFileDateTime = Convert.ToDateTime(_sharepointHelper.GetClientFileLastUpdatedDateTimeUtc(
                    Path.Combine(supervisorrListInstallableLocation,
                    "EVTSupervisorDetails_" + supervisorMaintenanceOptions.ClientAccountName + _extension)));
                var _lastSupervisorUpdatedDate = _sharepointHelper.GetClientFileLastUpdated(Path.Combine(supervisorrListInstallableLocation, "SupervisorListLastUpdated.xlsx"),
                    supervisorMaintenanceOptions.ClientAccountName, "Supervisor");

                double _frequencyDays = supervisorMaintenanceOptions.SupervisorFileUpdateFrequency;

                if (!string.IsNullOrWhiteSpace(_lastSupervisorUpdatedDate))
                {
                    var _lastUpdatedDate = Convert.ToDateTime(_lastSupervisorUpdatedDate);

                    // As with catalogs, a frequency below 1 means only a missing workbook entry
                    // triggers a download.
                    if (_frequencyDays >= 1)
                    {
                        if (_lastUpdatedDate < DateTime.Now.AddDays(-_frequencyDays))
                            _isReplaceSupervisorFile = true;
                    }
                }

                if (_isReplaceSupervisorFile || string.IsNullOrWhiteSpace(_lastSupervisorUpdatedDate))
                {
                    if (_isAdvanceSearchLoggingEnabled)
                    {
                        _logger.WriteLog("DownloadSupervisorFileFromNetworkDrive()-StartClient = " + supervisorMaintenanceOptions.ClientAccountName, EVTEnum.LogLevel.All, "");
                        _logger.WriteLog("DownloadSupervisorFileFromNetworkDrive()-DownloadLatestCatalog = " + supervisorMaintenanceOptions.DownloadLatestSupervisorFile.ToString(), EVTEnum.LogLevel.All, "");
                    }
                    IsNetworkDriveConnected = CheckNetworkDriveConnected(supervisorMaintenanceOptions.Path);

                    if (IsNetworkDriveConnected)
                    {
                        _latestSupervisorFile = GetDriveFirstSupervisorFileInfo(supervisorMaintenanceOptions.Path);
                    }
                    else
                    {
                        try
                        {
                            // Drops any stale connection before reconnecting with the configured
                            // credentials; a null result from ConnectToShare means the connection
                            // succeeded.
                            NetworkDriveShare.DisconnectFromShare(supervisorMaintenanceOptions.Path, true);

                            string result = NetworkDriveShare.ConnectToShare(supervisorMaintenanceOptions.Path,
                                               supervisorMaintenanceOptions.Username, supervisorMaintenanceOptions.Password);

                            try
                            {
                                if (result == null)
                                {
                                    _latestSupervisorFile = GetDriveFirstSupervisorFileInfo(supervisorMaintenanceOptions.Path);
                                    NetworkDriveShare.DisconnectFromShare(supervisorMaintenanceOptions.Path, true);
                                }
                                else
                                {
                                    _isSuccess = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                _isSuccess = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            _isSuccess = false;
                        }
                    }


                    if (_latestSupervisorFile != null)
                    {
                        string _fileExtension = !string.IsNullOrWhiteSpace(_latestSupervisorFile.Name) ?
                            new FileInfo(_latestSupervisorFile.Name).Extension.ToLower() : "";

                        // Only files whose name contains "evtsupervisordetails" and whose
                        // extension is exactly ".csv" are accepted.
                        if (_latestSupervisorFile.Name.ToLower().Contains("evtsupervisordetails") && !string.IsNullOrWhiteSpace(_fileExtension)
                            && _fileExtension.Equals(".csv"))
                        {
                            if (Convert.ToDateTime(_sharepointHelper.GetClientFileLastUpdatedDateTime(_latestSupervisorFile.LastWriteTime)) > _existingSupervisorFileDateTime || _isReplaceSupervisorFile)
                            {
                                string _filePath = Path.Combine(supervisorrListInstallableLocation, "EVTSupervisorDetails_" + supervisorMaintenanceOptions.ClientAccountName + ".csv");
                                string _encryptedAdminFilePath = Path.Combine(supervisorrListInstallableLocation, "EVTSupervisorDetails_" + supervisorMaintenanceOptions.ClientAccountName + ".evt");
                                // Both target paths are built before copying; the plaintext .csv
                                // is overwritten on every accepted download.
                                File.Copy(_latestSupervisorFile.FullName, _filePath, true);

                                if (_sharepointHelper.IsValidateSupervisorFile(_filePath))
                                {
                                    if (supervisorMaintenanceOptions.SupervisorFileEncryption)
                                    {
                                        try
                                        {
                                            EncryptDecrypt _fileEncryption = new EncryptDecrypt();
                                            _fileEncryption.EncryptFile(_filePath, _encryptedAdminFilePath, IsAdminBuild);

                                            // The existence check keeps the delete harmless if
                                            // encryption already removed or never produced the
                                            // plaintext.
                                            if (File.Exists(_filePath))
                                                File.Delete(_filePath);
                                        }
                                        catch (Exception ex)
                                        {

                                            // This failure is logged even when logging is
                                            // disabled; the plaintext is removed and the rethrow
                                            // makes the method return false.
                                            _logger.WriteLog("DownloadSupervisorList():Exception1 " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), EVTEnum.LogLevel.All, "");
                                            File.Delete(_filePath);
                                            throw;
                                        }
                                    }
                                    else
                                    {
                                        // With encryption off, any earlier .evt is removed, so
                                        // only the fresh .csv remains as the supervisor list.
                                        if (File.Exists(_encryptedAdminFilePath))
                                            File.Delete(_encryptedAdminFilePath);
                                    }

                                    // Stamps the "Supervisor" entry only when the tracking
                                    // workbook exists; without it every call that reaches the
                                    // share downloads again.
                                    if (_sharepointHelper.IsMasterFileExists(Path.Combine(supervisorrListInstallableLocation, "SupervisorListLastUpdated.xlsx")))
                                        _sharepointHelper.UpdateClientFileLastUpdated(Path.Combine(supervisorrListInstallableLocation, "SupervisorListLastUpdated.xlsx"),
                                           supervisorMaintenanceOptions.ClientAccountName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), "Supervisor");
                                }
                                else
                                {
                                    // A copy that fails validation is removed and no stamp is
                                    // written, so the next call retries.
                                    if (File.Exists(_filePath))
                                        File.Delete(_filePath);
                                }

                            }
                            else
                            {
                                if (_isAdvanceSearchLoggingEnabled)
                                {
                                    _logger.WriteLog("DownloadSupervisorFileFromNetworkDrive()  : SharepointServer Url = " + supervisorMaintenanceOptions.URL + " No Supervisor File for client " + supervisorMaintenanceOptions.ClinetName, EVTEnum.LogLevel.All, "");
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                _isSuccess = false;
                if (_isAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("DownloadSupervisorFileFromNetworkDrive():Exception " + ex.Message + (ex.InnerException != null ? ex.InnerException.Message : ""), EVTEnum.LogLevel.All, "");
                }
            }

            if (_isAdvanceSearchLoggingEnabled)
            {
                _logger.WriteLog("DownloadSupervisorFileFromNetworkDrive()-EndClient = " + supervisorMaintenanceOptions.ClientAccountName, EVTEnum.LogLevel.All, "");
            }

            return _isSuccess;
        }

        /// <summary>
        /// Searches every subdirectory for .xml files whose name contains "evtcatalog", ignoring
        /// case, and returns the one with the latest last write time, or null if none. A missing or
        /// unreadable path throws, which the callers' outer catch turns into false.
        /// </summary>
        private FileInfo GetDriveFirstCatalogFileInfo(string drivePath)
        {
            DirectoryInfo _networkDrive = new DirectoryInfo(drivePath);
            var _latestCatalogFile = _networkDrive
                .GetFiles("*.xml", SearchOption.AllDirectories)
                .Where(_file => _file.Name.ToLower().Contains("evtcatalog"))
                .OrderByDescending(_file => _file.LastWriteTime)
                .FirstOrDefault();
            return _latestCatalogFile;
        }


        /// <summary>
        /// Works like the catalog lookup but for .csv files named with "evtsupervisordetails". Ties
        /// in last write time keep enumeration order, so the first file found wins.
        /// </summary>
        private FileInfo GetDriveFirstSupervisorFileInfo(string drivePath)
        {
            DirectoryInfo _networkDrive = new DirectoryInfo(drivePath);
            var _latestSupervisorFile = _networkDrive
                .GetFiles("*.csv", SearchOption.AllDirectories)
                .Where(_file => _file.Name.ToLower().Contains("evtsupervisordetails"))
                .OrderByDescending(_file => _file.LastWriteTime)
                .FirstOrDefault();
            return _latestSupervisorFile;
        }

        /// <summary>
        /// Returns true only when a ready network drive's root resolves to exactly the given UNC
        /// path; it also records the answer in the shared property.
        /// </summary>
        public bool CheckNetworkDriveConnected(string drivePath)
        {
            IsNetworkDriveConnected = false;
            foreach (DriveInfo _drive in DriveInfo.GetDrives())
            {
                if (_drive.DriveType == DriveType.Network && _drive.IsReady)
                {
                    // String equality here is ordinal and case-sensitive, so the configured path
                    // must match the resolved UNC form character for character, including any
                    // trailing separator.
                    if (NetworkDriveShare.GetUNCpath(_drive.RootDirectory.FullName) == drivePath)
                    {
                        IsNetworkDriveConnected = true;
                        return IsNetworkDriveConnected;
                    }

                }
            }
            return IsNetworkDriveConnected;
        }
    }


}
