/*
 * Carries the attachment part of a validation response: an overall validity flag, one
 * AttachmentsectionResult per checked file with its search results, warnings and errors, and a
 * list of graphic files with name, size and path. Constructors create every list empty, so callers
 * can add to them without null checks; GraphicsectionResult's strings stay null.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web;

namespace BRAVATO.API.Models
{
    public class AttachmentSectionValidationResultModel
    {
        public bool isAttachmentValid { get; set; }
        public List<AttachmentsectionResult> AttachmentResult { get; set; }
        public AttachmentSectionValidationResultModel()
        {
            AttachmentResult = new List<AttachmentsectionResult>();
            GraphicSectionResult = new List<GraphicsectionResult>();
        }
        public List<GraphicsectionResult> GraphicSectionResult { get; set; }
    }

    public partial class AttachmentsectionResult
    {
        /// <summary>
        /// Lists start empty, so a file with no findings serializes as empty arrays rather than
        /// null.
        /// </summary>
        public AttachmentsectionResult()
        {
            Warnings = new List<string>();
            Errors = new List<string>();
            searchResults = new List<SearchResults>(); 
        }
        public string FileName { get; set; }

        public string FileSize { get; set; }

        public List<SearchResults> searchResults { get; set; }
        public List<string> Warnings { get; set; }
        public List<string> Errors { get; set; }
    }

    public partial class GraphicsectionResult
    {
        public GraphicsectionResult() { }
        public string FileName { get; set; }

        public string FileSize { get; set; }
        public string FilePath { get; set; }
    }


}
