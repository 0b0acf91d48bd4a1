using System;

namespace BravaTo.Searcher
{
    /// <summary>
    /// Searches PowerPoint documents (.pptx)
    /// </summary>
    public class PPTDocSearcher : DocumentSearcher
    {
        protected internal override string ExtractText(string filePath)
        {
            throw new NotImplementedException();
        }
    }
}
