// Stand-in for OpenXmlPowerTools, which is not served here: only the members WmlToHTMLConverter (006)
// uses. The XML names are real; the conversions only compile for now (a later issue makes them work).
using System;
using System.Drawing;
using System.IO;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;

namespace OpenXmlPowerTools
{
    public static class PtOpenXmlExtensions
    {
        public static XDocument GetXDocument(this OpenXmlPart part)
        {
            throw new NotImplementedException();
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
        public static XElement ConvertToHtml(WordprocessingDocument wordDoc, WmlToHtmlConverterSettings htmlConverterSettings)
        {
            throw new NotImplementedException();
        }
    }

    public static class UriFixer
    {
        public static void FixInvalidUri(Stream fs, Func<string, Uri> invalidUriHandler)
        {
            throw new NotImplementedException();
        }
    }
}
