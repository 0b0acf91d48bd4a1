using System.IO;

using System.Security.Principal;

namespace BravaTo.Logger
{
    public interface IAuditLogSharedPathHelper
    {
        /// <summary>
        /// Get Shared executing the logic provided for the sharedpath for evt and oevt
        ///(Types of Path  Creates
        ///   1:Local App Data-Create in Admin PC if not exits
        ///   2:Shared Drive-if Exists in share drive PC
        ///   3:Romaing Profile Appdata-if Exists
        /// </summary>
        /// <returns></returns>
        AuditLogSharedPathConfig GetAuditLogSharedPathConfig();

         /// <summary>
         /// The numbered path types listed in the summary above appear to be the values for
         /// typeOfPath.
         /// </summary>
         string GetSharedNetworkPath(string profilePath, string strShareNetworkPath, int typeOfPath, bool isRomaingProfile, bool isEnvironmentVariablePathSahred);
    }
}
