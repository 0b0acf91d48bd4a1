using Microsoft.Win32;
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;
using System;
using System.Configuration;
using System.IO;
using System.Linq;

using System.Text;
using System.Runtime.InteropServices;
using System.Security.Principal;


namespace BravaTo.Logger
{
    /// <summary>
    /// Resolves where per-user log files go from appSettings, and creates the folder where the path
    /// type calls for it. TypeOfPath: 1 local, 2 shared drive, 3 roaming profile, 4 environment
    /// variable, 5 volatile registry value.
    /// </summary>
    public class AuditLogSharedPathHelper : IAuditLogSharedPathHelper
    {
        private bool _isAdvanceSearchLoggingEnabled { get; set; }

        private ILogger _logger { get; set; }
        public AuditLogSharedPathHelper()
        {
            _logger = new Ralvibex.OutboundEmailValidation.Logger.Implementations.Logger();
            // A missing key gives false. Any value other than "True" or "False" (in any case)
            // throws here, outside any catch.
            _isAdvanceSearchLoggingEnabled = Convert.ToBoolean(ConfigurationManager.AppSettings["IsAdvanceSearchLoggingEnabled"]);

        }

        /*Logic Implemented based on Types of Path  Creates
        1:Local App Data-Create in Admin PC if not exits
        2:Shared Drive-if Exists in share drive PC
        3:Romaing Profile Appdata-if Exists   
        */

         public AuditLogSharedPathConfig GetAuditLogSharedPathConfig()
        {
            //Instance the sharedPathconfig
            var sharedPathconfig = new AuditLogSharedPathConfig();

            // Any exception below is swallowed, and the caller gets the config filled only up to
            // the failing line. For example, a missing UserProfilePreFix makes Trim throw and
            // leaves UserProfilePath null.
            try
            {
                //Read From Config and Assign
                sharedPathconfig.IsSharedFilelocation = Convert.ToBoolean(ConfigurationManager.AppSettings["IsSharedFilelocation"]);
                sharedPathconfig.ShareNetworkPath = ConfigurationManager.AppSettings["ShareNetworkPath"];
                sharedPathconfig.ClientNTBaseFolder = ConfigurationManager.AppSettings["ClientNTBaseFolder"];
                // A missing TypeOfPath reads as 0. It takes the final else branch, as 1 and 2 do,
                // and builds the path under ShareNetworkPath.
                sharedPathconfig.TypeOfPath = Convert.ToInt32(ConfigurationManager.AppSettings["TypeOfPath"]);
                sharedPathconfig.UserProfilePreFix = ConfigurationManager.AppSettings["UserProfilePreFix"];
                sharedPathconfig.UserProfilePostFix = ConfigurationManager.AppSettings["UserProfilePostFix"];
                sharedPathconfig.IsEnvironmentVariablePathSahred = Convert.ToBoolean(ConfigurationManager.AppSettings["IsEnvironmentVariablePathSahred"]);
                sharedPathconfig.SharedDrivEnvironmentVariable = ConfigurationManager.AppSettings["SharedDrivEnvironmentVariable"];
                sharedPathconfig.CreateUserProfileforTypeOfPath = Convert.ToBoolean(ConfigurationManager.AppSettings["CreateUserProfileforTypeOfPath"]);

                //Get The Current User Loged In
                sharedPathconfig.CurrentUser = WindowsIdentity.GetCurrent().Name?.Split('\\').LastOrDefault();

                //Get Path based on Type of Shared Path
                if (sharedPathconfig.TypeOfPath == 3) //Roaming profile
                {
                    // Path.Combine of one element returns it unchanged, so this is the roaming
                    // AppData folder itself; no user folder is appended.
                    sharedPathconfig.UserProfilePath = Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) });
                }
                else if (sharedPathconfig.TypeOfPath == 4) //Environment variable
                {
                    //Get Path for the SharedDrive from EnvironmentVariable

                    sharedPathconfig.SharedDrivEnvironmentVariablePath = Environment.GetEnvironmentVariable(sharedPathconfig.SharedDrivEnvironmentVariable, EnvironmentVariableTarget.User);
                    // The user-level variable wins. The machine-level one is read only when that
                    // is empty or whitespace. If both are empty, UserProfilePath stays null.
                    if (string.IsNullOrWhiteSpace(sharedPathconfig.SharedDrivEnvironmentVariablePath))
                    {
                        sharedPathconfig.SharedDrivEnvironmentVariablePath = Environment.GetEnvironmentVariable(sharedPathconfig.SharedDrivEnvironmentVariable, EnvironmentVariableTarget.Machine);
                    }

                    // Example: variable "\\srv\share", prefix "", user "jdoe" (domain dropped from
                    // "CORP\jdoe"), postfix ".ad" and base "Client" give
                    // "\\srv\share\jdoe.ad\Client". The user folder comes before the base folder
                    // here, the reverse of the final else branch.
                    if (!string.IsNullOrWhiteSpace(sharedPathconfig.SharedDrivEnvironmentVariablePath) && sharedPathconfig.CreateUserProfileforTypeOfPath)
                    {
                        //1.AutoProfileCreation Current User in Path for Shared Environment Variable
                        sharedPathconfig.UserProfilePath = Path.Combine(
                            sharedPathconfig.SharedDrivEnvironmentVariablePath.Trim(),
                            sharedPathconfig.UserProfilePreFix.Trim() + sharedPathconfig.CurrentUser.Trim() + sharedPathconfig.UserProfilePostFix.Trim(),
                            sharedPathconfig.ClientNTBaseFolder.Trim());
                    }
                    else if (!string.IsNullOrWhiteSpace(sharedPathconfig.SharedDrivEnvironmentVariablePath))
                    {
                        //Environment variable path is already the user folder
                        sharedPathconfig.UserProfilePath = Path.Combine(
                            sharedPathconfig.SharedDrivEnvironmentVariablePath.Trim(),
                            sharedPathconfig.ClientNTBaseFolder.Trim());
                    }

                }
                else if (sharedPathconfig.TypeOfPath == 5) //Environment variable read from registry
                {
                    //Get Path for the SharedDrive from the Registry

                    sharedPathconfig.SharedDrivEnvironmentVariablePath = GetPathFromRegistory(sharedPathconfig.SharedDrivEnvironmentVariable);
                    // GetPathFromRegistory returns empty when the value is missing, so
                    // UserProfilePath then stays null.
                    if (!string.IsNullOrWhiteSpace(sharedPathconfig.SharedDrivEnvironmentVariablePath) && sharedPathconfig.CreateUserProfileforTypeOfPath)
                    {
                        //1.AutoProfileCreation Current User in Path for Shared Environment Variable
                        sharedPathconfig.UserProfilePath = Path.Combine(
                            sharedPathconfig.SharedDrivEnvironmentVariablePath.Trim(),
                            sharedPathconfig.UserProfilePreFix.Trim() + sharedPathconfig.CurrentUser.Trim() + sharedPathconfig.UserProfilePostFix.Trim(),
                            sharedPathconfig.ClientNTBaseFolder.Trim());
                    }
                    else if (!string.IsNullOrWhiteSpace(sharedPathconfig.SharedDrivEnvironmentVariablePath))
                    {
                        //Registry path is already the user folder
                        sharedPathconfig.UserProfilePath = Path.Combine(
                            sharedPathconfig.SharedDrivEnvironmentVariablePath.Trim(),
                            sharedPathconfig.ClientNTBaseFolder.Trim());
                    }
                }
                else
                {
                    //1.AutoProfileCreation Current User in Path for Shared Drive
                    sharedPathconfig.UserProfilePath = Path.Combine(
                        sharedPathconfig.ShareNetworkPath.Trim(),
                        sharedPathconfig.ClientNTBaseFolder.Trim(),
                        sharedPathconfig.UserProfilePreFix.Trim() + sharedPathconfig.CurrentUser.Trim() + sharedPathconfig.UserProfilePostFix.Trim());
                }


                //Check Shared Path avialble
                sharedPathconfig.IsValidSharedPath = CheckNetworkDriveConnected(sharedPathconfig.ShareNetworkPath, sharedPathconfig.TypeOfPath);

                //Final Check for Roamingprofile in machine
                sharedPathconfig.IsUsersRomingProfile = Convert.ToBoolean(ConfigurationManager.AppSettings["IsUsersRomingProfile"]);

                if (_isAdvanceSearchLoggingEnabled)
                {
                    // Type 5 routes to WriteLogForCatalogService, which does not call back into
                    // this class. Logging here as type 1 would re-enter
                    // GetAuditLogSharedPathConfig through Logger.WriteLog and recurse without end.
                    _logger.WriteLog("AuditLogSharedPathHelper:GetAuditLogSharedPathConfig()-UserProfilePath = " + sharedPathconfig.UserProfilePath, 5, "");
                    _logger.WriteLog("AuditLogSharedPathHelper:GetAuditLogSharedPathConfig()-UserProfilePath = " + sharedPathconfig.CurrentUser, 5, "");
                    _logger.WriteLog("AuditLogSharedPathHelper:GetAuditLogSharedPathConfig()-UserProfilePath = " + sharedPathconfig.IsValidSharedPath, 5, "");
                }
            }
            catch (Exception exception)
            {
                if (_isAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("AuditLogSharedPathHelper:GetAuditLogSharedPathConfig():Exception " + exception.Message + (exception.InnerException != null ? exception.InnerException.Message : ""), 5, "");

                }
            }

            // Never null; fields not reached before an exception keep their defaults.
            return sharedPathconfig;
        }


        //Function for Get shared Drive path from Registry PATH
        private string GetPathFromRegistory(string sharedDrivEnvironmentVariable)
        {
            string Path = string.Empty;

            try
            {
                try
                {
                    // Picks the registry view matching the OS bitness, so a 32-bit process on
                    // 64-bit Windows still reads the 64-bit hive.
                    using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32))
                    {
                        using (RegistryKey myKey = key.OpenSubKey(@"Volatile Environment"))
                        if (myKey != null)
                        {
                            // GetValue gives null for a missing name, so ToString throws. The
                            // catch repeats the same read, which throws again and lands in the
                            // outer catch, giving an empty string.
                            Path = myKey.GetValue(sharedDrivEnvironmentVariable).ToString();
                        }

                    }
                }
                catch (Exception)
                {
                    using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32))
                    {
                        using (RegistryKey myKey = key.OpenSubKey(@"Volatile Environment"))
                        if (myKey != null)
                        {
                            Path = myKey.GetValue(sharedDrivEnvironmentVariable).ToString();
                        }

                    }

                }
            }
            catch (Exception exception)
            {
                Path = string.Empty;
                if (_isAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("AuditLogSharedPathHelper:GetPathFromRegistory():Exception " + exception.Message + (exception.InnerException != null ? exception.InnerException.Message : ""), 5, "");

                }
            }

            return Path;
        }

        //Shared Drive Path Check Service is Running
        private bool CheckNetworkDriveConnected(string driveBasePath, int TypeOfPath)
        {
            bool isNetWorkConnected = false;

            try
            {
                // Only types 2 and 4 can report true; every other type returns false without
                // looking at drives. Type 4 matches ShareNetworkPath, not the environment variable
                // path.
                if (TypeOfPath == 2 || TypeOfPath == 4) //Shared drive, or shared environment variable path
                {
                    foreach (var drive in DriveInfo.GetDrives())
                    {
                        // Compares the mapped drive's UNC root with the configured path minus
                        // trailing backslashes, by case-sensitive ordinal equality. "\\srv\share\"
                        // matches a drive mapped to "\\srv\share", but "\\SRV\share" or a
                        // subfolder of the share does not. A null driveBasePath throws and is
                        // caught as false.
                        if (drive.DriveType == DriveType.Network && drive.IsReady && NetworkDriveShare.GetUNCpath(drive.RootDirectory.FullName) == driveBasePath.TrimEnd('\\'))
                        {
                            isNetWorkConnected = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if (_isAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("AuditLogSharedPathHelper:CheckNetworkDriveConnected():Exception " + exception.Message + (exception.InnerException != null ? exception.InnerException.Message : ""), 5, "");

                }
                isNetWorkConnected = false;
            }

            return isNetWorkConnected;
        }

        
        //Get the Shared NT Path
        public string GetSharedNetworkPath(string profilePath, string strShareNetworkBasePath, int typeOfPath, bool isRomaingProfile, bool isEnvironmentVariablePathSahred)
        {
            // Returns profilePath, or the roaming AppData folder for type 3. Creates the folder
            // for types 1 and 2, and for 4 when isEnvironmentVariablePathSahred. Type 3 without
            // isRomaingProfile, unknown types and any exception (such as a null profilePath
            // reaching CreateDirectory) give an empty string.
            string userMappedNTPath = string.Empty;

            try
            {
                userMappedNTPath = profilePath;


                //Probable Exceptions Handled
                //Environment variables have not been set or don't exist.
                //The requested security identifier does not correspond to a named user logged on
                //A Windows service might lack the required privileges.
                // Nor identity of current user   
                // Network Shared PC Not running     
                // A Windows service might lack the required privileges. 


                if (typeOfPath == 1) //Local data
                {
                    // Create Path if not Found and return the Path
                    if (!Directory.Exists(userMappedNTPath))
                        Directory.CreateDirectory(userMappedNTPath);
                }
                else if (typeOfPath == 2) //Shared drive
                {
                    //Check if Path Exists in Shared Drive Path  Autp Creates Directory if not exits
                    if (CheckNetworkDriveConnected(strShareNetworkBasePath, typeOfPath))
                    {
                        // Created only when the share is mapped to a drive letter; otherwise the
                        // path is returned without being created.
                        if (!Directory.Exists(userMappedNTPath))
                            Directory.CreateDirectory(userMappedNTPath);
                    }
                }
                else if (typeOfPath == 3 && isRomaingProfile) //Roaming profile
                {
                    //Get Romaing Profile and Assign User
                    userMappedNTPath = Path.Combine(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) });
                }
                else if (typeOfPath == 4) //Environment variable
                {
                    // When the variable does not point at a shared path, profilePath is returned
                    // without creating it.
                    if (isEnvironmentVariablePathSahred)
                    {
                        //Check if Path Exists in Shared Drive Path  Autp Creates Directory if not exits
                        if (CheckNetworkDriveConnected(strShareNetworkBasePath, typeOfPath))
                        {
                            if (!Directory.Exists(userMappedNTPath))
                                Directory.CreateDirectory(userMappedNTPath);
                        }
                    }
                    else
                    {
                        //Local Path
                        userMappedNTPath = profilePath;
                    }
                }
                else if (typeOfPath == 5) //Environment variable read from registry
                {
                    //Must Have already Created in the Registory 
                    userMappedNTPath = profilePath;
                }
                else
                {
                    //invalid Condition return EMpty
                    //  No Shared Drive Entry and not User local path
                    //   No Roaming Profile
                    userMappedNTPath = string.Empty;
                }
            }
            catch (Exception exception)
            {
                if (_isAdvanceSearchLoggingEnabled)
                {
                    _logger.WriteLog("AuditLogSharedPathHelper:GetSharedNetworkPath():Exception " + exception.Message + (exception.InnerException != null ? exception.InnerException.Message : ""), 5, "");

                }
                userMappedNTPath = string.Empty;
            }

            return userMappedNTPath;
        }


    }

    #region sharedpath configuration_Model
    //Model Paht Config Settings Nt Path
    public class AuditLogSharedPathConfig
    {
        public bool IsSharedFilelocation { get; set; }

        public string ShareNetworkPath { get; set; }


        public int TypeOfPath { get; set; }

        public string UserProfilePreFix { get; set; }

        /// <summary>
        /// UserProfile postfix with special characters(". ")
        /// </summary>
        public string UserProfilePostFix { get; set; }

        public string ClientNTBaseFolder { get; set; }

        public string CurrentUser { get; set; }

        public string UserProfilePath { get; set; }
        public bool IsValidSharedPath { get; set; }
        public bool IsUsersRomingProfile { get; set; }

        /// <summary>
        /// True means shared path is Enviroment variable only for path shared
        /// False means shared path is Direct network path string.
        /// </summary>
        public bool IsEnvironmentVariablePathSahred { get; set; }
        /// <summary>
        /// Sharde Drive Variable Name
        /// </summary>
        public string SharedDrivEnvironmentVariable { get; set; }
        /// <summary>
        /// Path for SharedDrive Defined  in the Envionment Variable
        /// </summary>
        public string SharedDrivEnvironmentVariablePath { get; set; }
        //True Creates the user profile for typeOfPath EnvironmentVariable
        //False means Environment variablepath are ech user folders ndirect path.
        public bool CreateUserProfileforTypeOfPath { get; set; }
    }


    #endregion

    //Static Class for Path Slution 
    public static class NetworkDriveShare
    {
        /// <summary>
        /// The return value is the Win32 error code, 0 on success; SetLastError lets callers also
        /// read Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int WNetGetConnection([MarshalAs(UnmanagedType.LPTStr)] string localName, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName, ref int length);

        public static string GetUNCpath(string originalpath)
        {
            // Buffer size is in characters. A longer remote name makes WNetGetConnection fail, and
            // the input is then returned unchanged.
            StringBuilder sb = new StringBuilder(512);

            int size = sb.Capacity;
            // Only drive-letter paths of three or more characters are translated. "Z:" alone, UNC
            // paths and drives that are not network connections (non-zero error) come back
            // unchanged.
            if (originalpath.Length > 2 && originalpath[1] == ':')
            {
                char c = originalpath[0];
                if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z')
                {
                    int error = WNetGetConnection(originalpath.Substring(0, 2), sb, ref size);
                    if (error == 0)
                    {
                        // Example: "Z:\logs\a" with Z: mapped to "\\srv\share" gives
                        // "\\srv\share\logs\a"; the root "Z:\" gives "\\srv\share".
                        string path = Path.GetFullPath(originalpath)
                            .Substring(Path.GetPathRoot(originalpath).Length);
                        return Path.Combine(sb.ToString().TrimEnd(), path);
                    }
                }
            }

            return originalpath;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NetResource netResource, string password, string username, int flags);

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetCancelConnection2(string name, int flags, bool force);

        /// <summary>
        /// Connects to the share; returns null on success, else the error
        /// </summary>
        public static string ConnectToShare(string uri, string username, string password)
        {
            // Flags 0 makes a connection that is not remembered across logons. A null username or
            // password uses the current user's credentials.
            int error = WNetAddConnection2(new NetResource { Type = 1, RemoteName = uri }, password, username, 0);
            return error == 0 ? null : "Error " + error + " connecting to " + uri;
        }

        public static void DisconnectFromShare(string uri, bool force)
        {
            WNetCancelConnection2(uri, 0, force);
        }

        /// <summary>
        /// NETRESOURCE of WNetAddConnection2; Type 1 is a disk share
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NetResource
        {
            /// <summary>
            /// Field order and types must match NETRESOURCE exactly, since sequential layout
            /// marshals them in this order.
            /// </summary>
            public int Scope;
            public int Type;
            public int DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }
    }

}
