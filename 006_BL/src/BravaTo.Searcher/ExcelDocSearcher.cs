using System;

namespace BravaTo.Searcher
{
    /// <summary>
    /// Searches Excel documents (.xlsx)
    /// </summary>
    public class ExcelDocSearcher : DocumentSearcher
    {
        protected internal override string ExtractText(string filePath)
        {
            throw new NotImplementedException();
        }
    }
}
