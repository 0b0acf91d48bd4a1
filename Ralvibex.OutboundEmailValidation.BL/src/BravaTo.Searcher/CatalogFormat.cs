namespace BravaTo.Searcher
{
    /// <summary>
    /// Catalog formats, compared with CatalogMaintenanceOptions.CatalogFormat
    /// </summary>
    public static class CatalogFormat
    {
        /// <summary>
        /// XML is 0, so an int CatalogFormat that is never set already means XML.
        /// </summary>
        public const int XML = 0;
    }
}
