/*
 * Declares downloads from SharePoint of the catalog file and of the supervisor list into
 * installable locations, each taking maintenance options and an admin access string.
 */
using BravaTo.Searcher;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public interface ISharePointManager
    {
        void DownloadCatalogFileFromSharePoint(CatalogMaintenanceOptions clientCatalogMaintenanceOptions, string catalogInstallableLocation, string isAdminAccess);

        void DownloadSupervisorList(string supervisorrListInstallableLocation, SupervisorMaintenanceOptions supervisorMaintenanceOptions, string isAdminAccess);
    }
}
