/*
 * Contract that downloads supervisor files for a list of maintenance options, with IsAdminBuild
 * defaulting to "N". It then reads the supervisors into a Caliburn.Micro BindableCollection.
 */
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Caliburn.Micro;
using System.Collections.Generic;

namespace Ralvibex.OutboundEmailValidation.BL
{
    public interface ISupervisorDownloadManager
    {
        bool DownloadSupervisorFile(List<SupervisorMaintenanceOptions> allSupervisorMaintenanceOptions, string IsAdminBuild = "N");

        BindableCollection<SupervisorDetails> GetSupervisorlistFromFile(string isAdminBuild, string clientAccountName, bool supervisorFileEncryption);
    }
}
