namespace BravaTo.Searcher
{
    /// <summary>
    /// How and where a client's catalog is downloaded
    /// </summary>
    public class CatalogMaintenanceOptions
    {
        /// <summary>
        /// Values of CatalogFormat
        /// </summary>
        public static class CatalogFormatOptions
        {
            /// <summary>
            /// The global:: qualifier is needed because, inside this class, the bare name
            /// CatalogFormat would bind to the CatalogFormat property instead of the static class.
            /// </summary>
            public const int Default = global::BravaTo.Searcher.CatalogFormat.XML;
        }

        public string ClientAccountName { get; set; }

        public string ClinetName { get; set; }

        /// <summary>
        /// "sharepoint" or "networkdrive"
        /// </summary>
        public string CatalogConnectionType { get; set; }

        public string URL { get; set; }

        public string Path { get; set; }

        public string Server { get; set; }

        /// <summary>
        /// Port defaults to 0 when not set.
        /// </summary>
        public int Port { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// In days
        /// </summary>
        public double CatalogUpateFrequency { get; set; }

        /// <summary>
        /// 0 (CatalogFormat.XML): the default XML catalog; otherwise the per-client catalog
        /// </summary>
        public int CatalogFormat { get; set; }

        public bool CatalogFileEncryption { get; set; }

        public bool DownloadLatestCatalog { get; set; }

        public bool IsASEnabled { get; set; }
    }
}
