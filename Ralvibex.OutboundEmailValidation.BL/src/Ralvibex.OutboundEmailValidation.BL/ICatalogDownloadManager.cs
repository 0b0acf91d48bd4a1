using System.Collections.Generic;
using System.Threading.Tasks;
namespace Ralvibex.OutboundEmailValidation.BL
{

    /// <summary>
    /// Interface to implement for clients for downloading catalog file.
    /// </summary>
    public interface ICatalogDownloadManager
    {
        bool DownloadCatalogFile(List<BravaTo.Searcher.CatalogMaintenanceOptions> allClientsCatalogMaintenanceOptions, string IsAdminBuild = "N");

        TaskStatus CatalogDownloadStatus();
    }
}
