/*
 * Contract for fetching catalog and supervisor files from a network location asynchronously, each
 * download reporting success as a bool. It also offers a synchronous connectivity check on a path.
 */
using BravaTo.Searcher;
using System.Threading.Tasks;

namespace Ralvibex.OutboundEmailValidation.BL.Interface
{
    public interface INetworkDrive
    {
        Task<bool> DownloadCatalogFileFromNetworkDrive(CatalogMaintenanceOptions clientCatalogMaintenanceOptions, string catalogInstallableLocation, string IsAdminBuild);

        bool CheckNetworkDriveConnected(string catalogInstallableLocation);

        Task<bool> DownloadSupervisorFileFromNetworkDrive(SupervisorMaintenanceOptions supervisorMaintenanceOptions, string supervisorrListInstallableLocation, string IsAdminBuild);
    }
}
