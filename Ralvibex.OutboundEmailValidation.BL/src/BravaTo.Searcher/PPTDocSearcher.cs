/*
 * Gets the text of a .pptx, opened read-only, as newline-joined slide paragraphs for the base
 * class's search. A file with no presentation part or no slide list gives an empty string.
 */
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;

namespace BravaTo.Searcher
{
    /// <summary>
    /// Searches PowerPoint documents (.pptx)
    /// </summary>
    public class PPTDocSearcher : DocumentSearcher
    {
        /// <summary>
        /// The paragraphs of the slides, in slide order, one a line
        /// </summary>
        protected internal override string ExtractText(string filePath)
        {
            using (PresentationDocument document = PresentationDocument.Open(filePath, false))
            {
                PresentationPart presentation = document.PresentationPart;
                if (presentation?.Presentation?.SlideIdList == null)
                {
                    return string.Empty;
                }
                // SlideIdList holds the slides in presentation order, so the text follows that
                // order. Paragraphs come from every shape and table on a slide, but speaker notes
                // live in a separate part and are not read.
                return string.Join("\n", presentation.Presentation.SlideIdList.Elements<SlideId>()
                    .Select(slideId => (SlidePart)presentation.GetPartById(slideId.RelationshipId))
                    .SelectMany(slide => slide.Slide.Descendants<DocumentFormat.OpenXml.Drawing.Paragraph>())
                    .Select(paragraph => paragraph.InnerText));
            }
        }
    }
}
