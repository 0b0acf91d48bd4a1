/*
 * Holds a client's settings for fetching the supervisor list: where to connect, the credentials,
 * how often to refresh and whether the file is encrypted.
 */
namespace BravaTo.Searcher
{
    /// <summary>
    /// How and where a client's supervisor list is downloaded
    /// </summary>
    public class SupervisorMaintenanceOptions
    {
        public string ClientAccountName { get; set; }

        public string ClinetName { get; set; }

        public string CatalogConnectionType { get; set; }

        public string URL { get; set; }

        public string Path { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// In days
        /// </summary>
        public double SupervisorFileUpdateFrequency { get; set; }

        public bool SupervisorFileEncryption { get; set; }

        public bool DownloadLatestSupervisorFile { get; set; }

        /// <summary>
        /// This is a separate property from
        /// FourEyeCheckSupervisorDetails.MapSupervisorDetailFromFile, and nothing here keeps the
        /// two equal.
        /// </summary>
        public bool MapSupervisorDetailFromFile { get; set; }

        public bool EnableASLogs { get; set; }
    }
}
