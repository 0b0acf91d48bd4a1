namespace BravaTo.Searcher
{
    /// <summary>
    /// Notes on the searched file (SearchResults.FileInfo; not System.IO.FileInfo)
    /// </summary>
    public class SearchFileInfo
    {
        public string WarningMessage { get; set; }
    }
}
