// Stand-in for OpenXmlPowerTools, which is not served here: only the members WmlToHTMLConverter (006)
// uses. ConvertToHtml writes a Word document's paragraphs as plain HTML paragraphs (text, line breaks,
// tabs, and images through the settings' ImageHandler); FixInvalidUri repairs the external relationship
// targets of a package that are not valid URIs.
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Blip = DocumentFormat.OpenXml.Drawing.Blip;
using DocProperties = DocumentFormat.OpenXml.Drawing.Wordprocessing.DocProperties;
using Extent = DocumentFormat.OpenXml.Drawing.Wordprocessing.Extent;

namespace OpenXmlPowerTools
{
    public static class PtOpenXmlExtensions
    {
        /// <summary>
        /// Loads a new XDocument on each call, unlike Open-Xml-PowerTools, which caches the
        /// document as an annotation on the part and returns that same instance.
        /// </summary>
        public static XDocument GetXDocument(this OpenXmlPart part)
        {
            using (Stream stream = part.GetStream(FileMode.Open, FileAccess.Read))
            {
                return XDocument.Load(stream);
            }
        }
    }

    public static class DC
    {
        public static readonly XNamespace dc = "http://purl.org/dc/elements/1.1/";
        public static readonly XName title = dc + "title";
    }

    public static class Xhtml
    {
        public static readonly XNamespace xhtml = "http://www.w3.org/1999/xhtml";
        public static readonly XName img = xhtml + "img";
    }

    public static class NoNamespace
    {
        public static readonly XName src = "src";
        public static readonly XName alt = "alt";
    }

    public class ImageInfo
    {
        public Bitmap Bitmap { get; set; }
        public XAttribute ImgStyleAttribute { get; set; }
        public string ContentType { get; set; }
        public string AltText { get; set; }
    }

    public class WmlToHtmlConverterSettings
    {
        public string AdditionalCss { get; set; }
        public bool FabricateCssClasses { get; set; }
        public string CssClassPrefix { get; set; }
        public bool RestrictToSupportedLanguages { get; set; }
        public bool RestrictToSupportedNumberingFormats { get; set; }
        public Func<ImageInfo, XElement> ImageHandler { get; set; }
    }

    public static class WmlToHtmlConverter
    {
        private const double EmusPerPoint = 12700;

        /// <summary>
        /// An html element whose body holds a p for each paragraph of the document (tables' included)
        /// </summary>
        public static XElement ConvertToHtml(WordprocessingDocument wordDoc, WmlToHtmlConverterSettings htmlConverterSettings)
        {
            // Only AdditionalCss and ImageHandler are read. The other settings are ignored, and no
            // styles, numbering or table layout reach the HTML, unlike Open-Xml-PowerTools, which
            // turns formatting into CSS and tables into HTML tables.
            XNamespace x = Xhtml.xhtml;
            MainDocumentPart main = wordDoc.MainDocumentPart;
            Body body = main?.Document?.Body;
            return new XElement(x + "html",
                new XElement(x + "head",
                    new XElement(x + "meta", new XAttribute("charset", "UTF-8")),
                    new XElement(x + "style", htmlConverterSettings.AdditionalCss ?? string.Empty)),
                new XElement(x + "body", body?.Descendants<Paragraph>().Select(paragraph =>
                    new XElement(x + "p", paragraph.Elements()
                        .SelectMany(child => child is Run run ? new[] { run } : child.Elements<Run>())
                        .SelectMany(run => run.ChildElements).Select(element => ConvertRunElement(element, main, htmlConverterSettings))))));
        }

        private static object ConvertRunElement(OpenXmlElement element, MainDocumentPart main, WmlToHtmlConverterSettings settings)
        {
            switch (element)
            {
                case Text text:
                    return text.Text;
                case TabChar _:
                    return "\t";
                case Break _:
                    return new XElement(Xhtml.xhtml + "br");
                case Drawing drawing:
                    return ConvertImage(drawing, main, settings.ImageHandler);
                default:
                    return null;
            }
        }

        private static XElement ConvertImage(Drawing drawing, MainDocumentPart main, Func<ImageInfo, XElement> imageHandler)
        {
            string relationshipId = drawing.Descendants<Blip>().FirstOrDefault()?.Embed?.Value;
            if (imageHandler == null || relationshipId == null || !(main.GetPartById(relationshipId) is ImagePart image))
            {
                return null;
            }
            MemoryStream content = new MemoryStream();
            using (Stream stream = image.GetStream(FileMode.Open, FileAccess.Read))
            {
                stream.CopyTo(content);
            }
            Extent extent = drawing.Descendants<Extent>().FirstOrDefault();
            return imageHandler(new ImageInfo
            {
                Bitmap = new Bitmap(content),
                ContentType = image.ContentType,
                AltText = drawing.Descendants<DocProperties>().FirstOrDefault()?.Description?.Value,
                ImgStyleAttribute = extent == null ? null : new XAttribute("style",
                    string.Format("width: {0}pt; height: {1}pt", extent.Cx.Value / EmusPerPoint, extent.Cy.Value / EmusPerPoint))
            });
        }
    }

    public static class UriFixer
    {
        /// <summary>
        /// Replaces, in the package in fs, each external relationship target that is not a URI with the handler's URI
        /// </summary>
        public static void FixInvalidUri(Stream fs, Func<string, Uri> invalidUriHandler)
        {
            using (ZipArchive archive = new ZipArchive(fs, ZipArchiveMode.Update))
            {
                foreach (ZipArchiveEntry entry in archive.Entries.Where(entry => entry.FullName.EndsWith(".rels", StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    XDocument relationships;
                    using (Stream stream = entry.Open())
                    {
                        relationships = XDocument.Load(stream);
                    }
                    var broken = relationships.Root.Elements()
                        .Where(relationship => (string)relationship.Attribute("TargetMode") == "External"
                            && !Uri.TryCreate((string)relationship.Attribute("Target"), UriKind.RelativeOrAbsolute, out _))
                        .ToList();
                    broken.ForEach(relationship => relationship.SetAttributeValue("Target", invalidUriHandler((string)relationship.Attribute("Target")).ToString()));
                    if (broken.Count > 0)
                    {
                        using (Stream stream = entry.Open())
                        {
                            stream.SetLength(0);
                            relationships.Save(stream);
                        }
                    }
                }
            }
        }
    }
}
