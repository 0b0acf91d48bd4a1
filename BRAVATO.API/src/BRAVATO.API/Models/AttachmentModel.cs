/*
 * Holds an attachment's paths, its file name and an open FileStream to it.
 */
using System.IO;

namespace BRAVATO.API.Models
{
    public class AttachmentModel
    {
        public AttachmentModel() { }
        public string filepath { get; set; }
        public string SavedPath { get; set; }
        public string FileName { get; set; }
        public FileStream FileStream { get; set; }
    }
}
