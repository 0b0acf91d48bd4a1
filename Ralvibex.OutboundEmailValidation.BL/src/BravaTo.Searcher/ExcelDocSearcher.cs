using System.IO;
using System.Linq;
using OfficeOpenXml;

namespace BravaTo.Searcher
{
    /// <summary>
    /// Searches Excel documents (.xlsx)
    /// </summary>
    public class ExcelDocSearcher : DocumentSearcher
    {
        /// <summary>
        /// The shown text of every filled cell of every sheet (hidden ones too), one a line
        /// </summary>
        protected internal override string ExtractText(string filePath)
        {
            using (ExcelPackage package = new ExcelPackage(new FileInfo(filePath)))
            {
                // Text is the cell's display text, so rules see numbers and dates as they are
                // formatted, not as raw values.
                return string.Join("\n", package.Workbook.Worksheets
                    .SelectMany(sheet => sheet.Cells)
                    .Select(cell => cell.Text));
            }
        }
    }
}
