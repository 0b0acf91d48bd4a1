using System;

namespace BravaTo.Searcher
{
    /// <summary>
    /// Searches PDF documents (.pdf)
    /// </summary>
    public class PDFDocSearcher : DocumentSearcher
    {
        protected internal override string ExtractText(string filePath)
        {
            throw new NotImplementedException();
        }
    }
}
