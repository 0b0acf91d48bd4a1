// Stand-in for SautinSoft.Document, which is not served here: DocumentCore.Load and Save, as
// BodyValidation.Createdoc (003) calls them to turn an e-mail body (.html) into a .docx. Load reads the
// HTML's text: each block element (p, div, li, tr, h1-h6, br, ...) starts a paragraph, table cells are
// separated by tabs, script/style/head are dropped and entities decoded. Save writes a real .docx
// (DocumentFormat.OpenXml) holding those paragraphs, which the Word searcher reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace SautinSoft.Document
{
    public class DocumentCore
    {
        private static readonly HashSet<string> Blocks = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "p", "div", "br", "li", "tr", "h1", "h2", "h3", "h4", "h5", "h6", "table", "ul", "ol", "dl", "dt", "dd",
            "blockquote", "pre", "hr", "section", "article", "header", "footer", "address", "caption", "body",
        };

        private static readonly Regex Token = new Regex(
            @"<!--.*?-->|<(script|style|head)\b[^>]*>.*?</\1\s*>|<(/?)([a-zA-Z][a-zA-Z0-9]*)\b[^>]*>|<![^>]*>|[^<]+|<",
            RegexOptions.Singleline | RegexOptions.IgnoreCase);

        public DocumentCore() { }

        /// <summary>The document's paragraphs of plain text.</summary>
        public List<string> Paragraphs { get; } = new List<string>();

        /// <summary>Loads an HTML file (.html, .htm).</summary>
        public static DocumentCore Load(string path)
        {
            string extension = Path.GetExtension(path).ToLowerInvariant();
            // Load accepts only .html and .htm here and throws NotSupportedException for anything
            // else, whereas SautinSoft.Document also loads formats such as DOCX, RTF, PDF and
            // plain text.
            if (extension != ".html" && extension != ".htm")
                throw new NotSupportedException("Only .html and .htm files can be loaded: " + path);
            var document = new DocumentCore();
            document.ReadHtml(File.ReadAllText(path));
            return document;
        }

        /// <summary>
        /// Only the text of the HTML survives: styling, images and links are dropped and table
        /// cells become tab-separated text, unlike the library's HTML import, which keeps
        /// formatting and tables.
        /// </summary>
        private void ReadHtml(string html)
        {
            var paragraph = new StringBuilder();
            bool inPre = false, newCell = false;
            foreach (Match token in Token.Matches(html))
            {
                if (token.Value.StartsWith("<!") || token.Groups[1].Success) continue;
                if (token.Groups[3].Success)
                {
                    string tag = token.Groups[3].Value.ToLowerInvariant();
                    bool closing = token.Groups[2].Value == "/";
                    if (tag == "pre") inPre = !closing;
                    if (Blocks.Contains(tag)) { EndParagraph(paragraph); newCell = false; }
                    else if ((tag == "td" || tag == "th") && !closing) newCell = paragraph.Length > 0;
                    continue;
                }
                string text = WebUtility.HtmlDecode(token.Value);
                if (!inPre) text = Regex.Replace(text, @"\s+", " ");
                if (newCell && text.Trim().Length > 0) { paragraph.Append('\t'); newCell = false; }
                if (inPre)
                {
                    string[] lines = text.Replace("\r\n", "\n").Split('\n');
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (i > 0) EndParagraph(paragraph, keepEmpty: true);
                        paragraph.Append(lines[i]);
                    }
                }
                else paragraph.Append(text);
            }
            EndParagraph(paragraph);
        }

        private void EndParagraph(StringBuilder paragraph, bool keepEmpty = false)
        {
            string text = keepEmpty ? paragraph.ToString() : Regex.Replace(paragraph.ToString(), @"^ +| +$", "");
            if (keepEmpty || text.Length > 0) Paragraphs.Add(text);
            paragraph.Clear();
        }

        /// <summary>Saves as .docx: a paragraph for each of the document's paragraphs.</summary>
        public void Save(string path)
        {
            // Only .docx can be written here; the library can also save to PDF, RTF, HTML and
            // other formats.
            if (Path.GetExtension(path).ToLowerInvariant() != ".docx")
                throw new NotSupportedException("Only .docx files can be saved: " + path);
            using (WordprocessingDocument document = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = document.AddMainDocumentPart();
                main.Document = new W.Document(new W.Body(Paragraphs.Select(ToParagraph)));
                main.Document.Save();
            }
        }

        private static W.Paragraph ToParagraph(string text)
        {
            var run = new W.Run();
            string[] cells = text.Split('\t');
            for (int i = 0; i < cells.Length; i++)
            {
                if (i > 0) run.AppendChild(new W.TabChar());
                run.AppendChild(new W.Text(cells[i]) { Space = SpaceProcessingModeValues.Preserve });
            }
            return new W.Paragraph(run);
        }
    }
}
