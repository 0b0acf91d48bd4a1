using System;

namespace BravaTo.Searcher
{
    /// <summary>
    /// Searches PowerPoint documents (.pptx)
    /// </summary>
    public class PPTDocSearcher : DocumentSearcher
    {
        protected override string ExtractText(string filePath)
        {
            throw new NotImplementedException();
        }
    }
}
