using System.Linq;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace BravaTo.Searcher
{
    /// <summary>
    /// Searches PDF documents (.pdf)
    /// </summary>
    public class PDFDocSearcher : DocumentSearcher
    {
        /// <summary>
        /// The text of the pages, in reading order
        /// </summary>
        protected internal override string ExtractText(string filePath)
        {
            using (PdfDocument document = PdfDocument.Open(filePath))
            {
                // Pages are joined by "\n", so a pattern that expects a space misses words split
                // across a page break.
                return string.Join("\n", document.GetPages().Select(page => ContentOrderTextExtractor.GetText(page)));
            }
        }
    }
}
