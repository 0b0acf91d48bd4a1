/*
 * Turns a .docx file into one HTML string with each supported image inlined as a base64 data URI.
 * It reads the file into memory, so the conversion itself does not alter the file on disk. When
 * the package fails to open with an invalid hyperlink or malformed URI, it repairs the file on
 * disk and converts once more; other package-open failures return null. Two small helpers write
 * text to a file, and one of them reports success as a bool.
 */
using DocumentFormat.OpenXml.Packaging;
using Ralvibex.OutboundEmailValidation.Logger.Interfaces;
using Ralvibex.OutboundEmailValidation.Logger.Implementations;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using OpenXmlPowerTools;
using System.Web;
using BravaTo.Searcher.Helpers;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Holds no state; each call works only from its arguments.
    /// </summary>
    public class WmlToHTMLConverter
    {
        /// <summary>
        /// isRetry marks the single repair attempt, limiting recursion to one extra call.
        /// </summary>
        public string ConvertToHtml(string input, bool isRetry = false)
        {
            FileInfo wordFile = new FileInfo(input);

            var byteArray = File.ReadAllBytes(wordFile.FullName);
            // File.OpenWrite(wordFile.FullName) doesn't work.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // The MemoryStream can grow, which opening the package for editing needs, and
                // changes made during conversion stay in memory.
                memoryStream.Write(byteArray, 0, byteArray.Length);
                try
                {
                    using (WordprocessingDocument wDoc = WordprocessingDocument.Open(memoryStream, true))
                    {
                        var destFile = new FileInfo(wordFile.FullName.Replace(".docx", ".html"));
                        // For C:\docs\a.docx this gives a.html, and then C:\docs\a_files by
                        // cutting the five characters of .html.
                        var imageDirectoryName = destFile.FullName.Substring(0, destFile.FullName.Length - 5) + "_files";

                        // Counts every image passed to the handler, including ones it rejects.
                        int imageCounter = 0;
                        string pageTitle = string.Empty;
                        var part = wDoc.CoreFilePropertiesPart;
                        // A document without core properties leaves the title empty, and one
                        // without a title element leaves it null.
                        if (part != null)
                            pageTitle = (string)part.GetXDocument()
                                    .Descendants(DC.title)
                                    .FirstOrDefault();

                        WmlToHtmlConverterSettings settings = new WmlToHtmlConverterSettings
                        {
                            AdditionalCss = "body { margin: 10px; max-width: auto; padding: 0; }",
                            FabricateCssClasses = false,
                            CssClassPrefix = "pt-",
                            RestrictToSupportedLanguages = false,
                            RestrictToSupportedNumberingFormats = false,
                            // Callback method to process each image
                            ImageHandler = imageInfo =>
                            {
                                ++imageCounter;
                                // Takes the subtype of the content type: image/png gives png, and
                                // image/x-wmf gives x-wmf.
                                string extension = imageInfo.ContentType.Split('/')[1].ToLower();
                                ImageFormat imageFormat = null;
                                if (extension == "png")
                                    imageFormat = ImageFormat.Png;
                                else if (extension == "gif")
                                    imageFormat = ImageFormat.Gif;
                                else if (extension == "bmp")
                                    imageFormat = ImageFormat.Bmp;
                                else if (extension == "jpeg")
                                    imageFormat = ImageFormat.Jpeg;
                                else if (extension == "tiff")
                                {
                                    // Convert tiff to gif.
                                    extension = "gif";
                                    // TIFF is re-encoded as GIF, so the data URI carries GIF
                                    // bytes.
                                    imageFormat = ImageFormat.Gif;
                                }
                                else if (extension == "x-wmf")
                                {
                                    extension = "wmf";
                                    imageFormat = ImageFormat.Wmf;
                                }

                                // If the image format isn't one that we expect, ignore it,
                                // and don't return markup for the link.
                                if (imageFormat == null)
                                    return null;

                                string base64 = null;
                                try
                                {
                                    using (MemoryStream ms = new MemoryStream())
                                    {
                                        // GDI+ raises ExternalException when it cannot encode the
                                        // bitmap, and that image is dropped as well.
                                        imageInfo.Bitmap.Save(ms, imageFormat);
                                        base64 = Convert.ToBase64String(ms.ToArray());
                                    }
                                }
                                catch (System.Runtime.InteropServices.ExternalException)
                                { return null; }

                                ImageFormat format = imageFormat;
                                // Looks up the built-in decoder for the format to get its MIME
                                // type, for example image/gif for a TIFF source.
                                ImageCodecInfo codec = ImageCodecInfo.GetImageDecoders()
                                    .First(c => c.FormatID == format.Guid);
                                string mimeType = codec.MimeType;

                                string imageSource =
                                    string.Format("data:{0};base64,{1}", mimeType, base64);

                                // The alt attribute is added only when the document supplies alt
                                // text; XElement ignores a null child.
                                XElement img = new XElement(Xhtml.img,
                                        new XAttribute(NoNamespace.src, imageSource),
                                        imageInfo.ImgStyleAttribute,
                                        imageInfo.AltText != null ?
                                            new XAttribute(NoNamespace.alt, imageInfo.AltText) : null);
                                return img;
                            }
                        };

                        XElement htmlElement = WmlToHtmlConverter.ConvertToHtml(wDoc, settings);

                        // Wraps the converted html element in a document with an html doctype.
                        var document = new XDocument(
                    new XDocumentType("html", null, null, null),
                    htmlElement
                );


                        // Unformatted output adds no indentation whitespace between inline
                        // elements.
                        return document.ToString(SaveOptions.DisableFormatting);
                    }

                }
                catch (DocumentFormat.OpenXml.Packaging.OpenXmlPackageException e)
                {
                    try
                    {
                        // Only the first failure whose text mentions an invalid hyperlink or
                        // malformed URI is repaired. On the retry, the same error falls through to
                        // null.
                        if (!isRetry && (e.ToString().Contains("Invalid Hyperlink") || e.ToString().Contains("malformed URI")))
                        {

                            // The repair writes into the original file on disk, not into the
                            // in-memory copy. Each broken URI is replaced with what Utility.FixUri
                            // returns.
                            using (FileStream remoteStream = new FileStream(input, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                            {
                                UriFixer.FixInvalidUri(remoteStream, brokenUri => Utility.FixUri(brokenUri));
                            }
                            return ConvertToHtml(input, true);
                        }
                    }
                    catch (Exception)
                    {
                        // Any error raised during the repair or the retried conversion yields
                        // null.
                        return null;
                    }
                return null;
                }
            }
        }

        /// <summary>
        /// Returns false only if the write fails. An exception from opening the path in the
        /// StreamWriter constructor is not caught and reaches the caller, and an existing file is
        /// overwritten.
        /// </summary>
        public static bool CreateDataFile(string filecontent, string filePath)
        {
            bool isfileCreated = true;
            StreamWriter outputFile = new StreamWriter(filePath);
            try
            {
                outputFile.Write(filecontent);
            }
            catch
            {
                isfileCreated = false;
            }
            finally
            {
                outputFile.Close();
                outputFile.Dispose();
            }
            return isfileCreated;
        }

        public void ConvertHtmlToWord(string docFileName, string htmlCode, string htmlPath)
        {
        }

        public void saveHtmlFile(string HtmlContent, string HtmlFileName)
        {//save html to a file
            // Overwrites any existing file at HtmlFileName.
            System.IO.File.WriteAllText(HtmlFileName, HtmlContent);
        }
    }
}
