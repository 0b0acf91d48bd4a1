using System.Collections.Generic;

namespace BravaTo.Searcher
{
    /// <summary>
    /// The supervisors who may approve a four-eye check, and how long their codes are valid
    /// </summary>
    public class FourEyeCheckSupervisorDetails
    {
        /// <summary>
        /// How long a supervisor code stays valid, in seconds.
        /// </summary>
        public int tokenValidityInSeconds { get; set; }

        /// <summary>
        /// Starts as an empty list, so it is not null unless set to null.
        /// </summary>
        public List<SupervisorDetails> SupervisorDetails { get; set; } = new List<SupervisorDetails>();

        public bool MapSupervisorDetailFromFile { get; set; }

        public string languageCulture { get; set; }

        public SupervisorMaintenanceOptions SupervisorMaintenanceOptions { get; set; }

        /// <summary>
        /// "Y" or "N"
        /// </summary>
        public string IsAdminBuild { get; set; }
    }

    public class SupervisorDetails
    {
        public string SupervisorCode { get; set; }

        public string SupervisorName { get; set; }
    }
}
