/*
 * Exercises the attachment checks of the email validation library in process, one check per test,
 * by writing real files into a per-test folder and running them through ValidateEmailAttachment.
 * Each test edits the sample client configuration through TestConfig.Load and a callback, mostly
 * with SetFeature or AddWord, so that only the feature under test is switched on. The Write
 * helpers build minimal Office, PDF and archive files with their libraries, and SetEncryptedFlag
 * patches a zip so that it reads as encrypted. Further tests cover graphics, archive extraction,
 * conversion of a .docx to HTML and the handling of uploads posted to the API.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Xml.Linq;
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using OfficeOpenXml;
using BRAVATO.API.CoreFeatures;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using Ralvibex.OutboundEmailValidation.BL.Modules;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using AttachmentModel = BRAVATO.API.Models.AttachmentModel;
using EmailItemsModel = BRAVATO.API.Models.EmailItemsModel;
using ConfigurationObject = BRAVATO.ConfigurationManager.Entities.ConfigurationObject;

namespace OutboundEmailValidation.Tests
{
    /// <summary>Jobs: validate attachments and graphics, extract a .zip or .7z attachment, convert a .docx to HTML.</summary>
    public class AttachmentValidationTests
    {
        /// <summary>
        /// Every message the assertions compare is the en-US text.
        /// </summary>
        private const string Culture = "en-US";
        private readonly EVTResourceManager resources = new EVTResourceManager();
        /// <summary>
        /// xUnit builds a new instance for each test, so every test writes into its own folder.
        /// </summary>
        private readonly string folder = TestSettings.NewFolder();

        public AttachmentValidationTests()
        {
            // Loads the translated constants before any check runs, because the asserted messages
            // come from them.
            Constants.setTranslationForConstants(resources, Culture);
        }

        [Theory]
        [InlineData("docx", true)]
        [InlineData("xlsx", false)]
        [InlineData("pptx", true)]
        [InlineData("pdf", false)]
        [InlineData("txt", true)]
        public void ConfiguredWordIsFoundInEachDocumentType(string extension, bool asError)
        {
            string path = Path.Combine(folder, "plan." + extension);
            // The docx and xlsx writers are wrapped in lambdas because their optional parameters
            // keep them from fitting Action<string, string> as method groups; WritePptx, WritePdf
            // and File.WriteAllText fit as they are.
            Dictionary<string, Action<string, string>> writers = new Dictionary<string, Action<string, string>>
            {
                ["docx"] = (file, text) => WriteDocx(file, text), ["xlsx"] = (file, text) => WriteXlsx(file, text),
                ["pptx"] = WritePptx, ["pdf"] = WritePdf, ["txt"] = File.WriteAllText
            };
            writers[extension](path, "The merger is secret until May");

            AttachmentSectionModel result = Validate(path, client =>
            {
                // Lists the extension among TextSearchTypes and adds the word to the attachment
                // rules, so this file type gets searched.
                client.Element("TextSearchTypes").Add(new XElement("MimeType", extension));
                AddWord(client, "secret", asError);
            });

            // There must be exactly one search result, matching only the word, and its error flag
            // must follow the rule's ValidateAsError.
            SearchResults found = Assert.Single(result.searchResults);
            Assert.Equal(asError, found.isError);
            Assert.Equal(new[] { "secret" }, found.Matches);
            // The log gets one entry: in the error list with the search-error code, or in the
            // warning list with the search-warning code.
            List<KeyValuePair<int, string>> log = asError ? result.LogEntity.ErrorList : result.LogEntity.WarningList;
            Assert.Equal((int)(asError ? ErrorCodeEnum.AttachmentSearchError : ErrorCodeEnum.AttachmentSearchWarning), Assert.Single(log).Key);
        }

        [Theory]
        [InlineData("false", nameof(SectionModel.Errors), "This file type is not allowed.")]
        [InlineData("true", nameof(SectionModel.OverrideErrors), "This file type is not allowed. A four-eye check is required.")]
        public void RestrictedTypeIsAnError(string fourEyeCheck, string list, string message)
        {
            string path = Path.Combine(folder, "tool.exe");
            // Only the name and a two-byte body are written; nothing else of an executable is
            // present.
            File.WriteAllText(path, "MZ");

            // With the four-eye attribute false the finding lands in Errors, with true it lands in
            // OverrideErrors with the longer text; either way TotalErrorCount is 1.
            AttachmentSectionModel result = Validate(path, client => SetFeature(client, "CheckUnRestrictedMimeTypes", "Y", "ErrorWith4EyeCheck", fourEyeCheck));

            Assert.Equal(new[] { message }, Findings(result, list));
            Assert.Equal(1, result.TotalErrorCount);
        }

        [Theory]
        [InlineData("plain.zip", true)]
        [InlineData("locked.zip", false)]
        [InlineData("locked.docx", false)]
        public void UnencryptedFileIsFlaggedUnderForcedEncryption(string name, bool flagged)
        {
            string path = Path.Combine(folder, name);
            // The test expects this header alone to pass as an encrypted document, while both zips
            // are real archives.
            if (name == "locked.docx")
            {
                // A password-protected Office document is an OLE compound file
                File.WriteAllBytes(path, new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1, 0, 0, 0, 0 });
            }
            else
            {
                WriteZip(path, "inside.txt", "numbers");
                if (name == "locked.zip")
                {
                    // locked.zip differs from plain.zip only by the encryption flag bits.
                    SetEncryptedFlag(path);
                }
            }

            AttachmentSectionModel result = Validate(path, client =>
            {
                SetFeature(client, "ForceAttachmentEncryption", "Y");
                // Adds docx to the types checked for encryption, so the locked .docx is examined
                // as well.
                client.Element("EncryptionCheckTypes").Add(new XElement("MimeType", "docx"));
            });

            // Only the plain zip is flagged, and no case gives a warning.
            Assert.Equal(flagged ? new[] { "The attachment must be encrypted." } : new string[0], result.Errors);
            Assert.Empty(result.Warnings);
        }

        /// <summary>
        /// A name in the configured format passes; a date written with dashes gives a warning when
        /// BlockSendOnError is N; a wrong prefix, or nothing after the date, gives an error when it
        /// is Y; a name carrying a domain no recipient has gives a warning, and one with the
        /// recipient's domain passes.
        /// </summary>
        [Theory]
        [InlineData("AXE_20240131_report.txt", "N", null)]
        [InlineData("AXE_2024-01-31_report.txt", "N", nameof(SectionModel.Warnings))]
        [InlineData("ABC_20240131_report.txt", "Y", nameof(SectionModel.Errors))]
        [InlineData("AXE_20240131.txt", "Y", nameof(SectionModel.Errors))]
        [InlineData("AXE_20240131_for_acme.com.txt", "N", nameof(SectionModel.Warnings))]
        [InlineData("AXE_20240131_for_partner.example.txt", "N", null)]
        public void FileNameFormatAndDomainAreChecked(string name, string blockSendOnError, string flaggedIn)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "minutes");

            AttachmentSectionModel result = Validate(path, client =>
            {
                // FileFormatValidation is set by hand because its recipient-domain check is a
                // child element, which SetFeature cannot write.
                XElement format = client.Element("Features").Element("FileFormatValidation");
                format.SetAttributeValue("Enabled", "Y");
                format.SetAttributeValue("BlockSendOnError", blockSendOnError);
                format.SetElementValue("FileNameRecipientDomainCheck", "Y");
            });

            // TotalErrorCount counts the finding whether it lands in Errors or in Warnings; with
            // no finding, the Errors list is checked to be empty.
            Assert.Equal(flaggedIn == null ? 0 : 1, result.TotalErrorCount);
            Assert.Equal(flaggedIn == null ? 0 : 1, Findings(result, flaggedIn ?? nameof(SectionModel.Errors)).Count);
        }

        [Fact]
        public void FileOverSizeThresholdIsFlaggedAndNotScanned()
        {
            string path = Path.Combine(folder, "big.txt");
            // 7 + 20000 gives 20,007 bytes of ASCII, which exceeds the 0.01 threshold set below,
            // and the file contains the searched word.
            File.WriteAllText(path, "secret " + new string('x', 20000));

            AttachmentSectionModel result = Validate(path, client =>
            {
                SetFeature(client, "AttachmentFileSizeCheck", "Y", "FileSize", "0.01");
                AddWord(client, "secret", false);
            });

            // The size warning is the only warning, and a null searchResults shows the text was
            // never searched, although the word is there.
            Assert.Equal(new[] { "The attachment is larger than the size limit and was not scanned." }, result.Warnings);
            Assert.Null(result.searchResults);
        }

        /// <summary>
        /// A hidden sheet with IsError false is a warning, a hidden row an error, and a hidden
        /// column an override error under the four-eye check; with nothing hidden there is no
        /// finding. TotalErrorCount is 1 even in the warning case.
        /// </summary>
        [Theory]
        [InlineData("sheet", "false", "false", nameof(SectionModel.Warnings), "The file has hidden sheets.")]
        [InlineData("row", "true", "false", nameof(SectionModel.Errors), "The file has hidden rows.")]
        [InlineData("column", "true", "true", nameof(SectionModel.OverrideErrors), "The file has hidden columns.")]
        [InlineData("none", "true", "false", nameof(SectionModel.Errors), null)]
        public void HiddenExcelContentIsReported(string hidden, string isError, string fourEyeCheck, string list, string message)
        {
            string path = Path.Combine(folder, "figures.xlsx");
            WriteXlsx(path, "42", hidden);

            AttachmentSectionModel result = Validate(path, client => SetFeature(client, "ExcelHiddeninfo", "Y", "IsError", isError, "ErrorWith4EyeCheck", fourEyeCheck));

            Assert.Equal(message == null ? new string[0] : new[] { message }, Findings(result, list));
            Assert.Equal(message == null ? 0 : 1, result.TotalErrorCount);
        }

        [Theory]
        [InlineData("Example Corp", "plan.docx", null)]
        [InlineData("Other Ltd", "plan.docx", "The attachment owner may not be the sender.")]
        [InlineData("Example Corp", "plan.txt", "This is not a Microsoft Office file. Please review its content manually.")]
        public void OwnerIsCheckedAgainstTheCompany(string creator, string name, string warning)
        {
            string path = Path.Combine(folder, name);
            // The creator in the core properties is compared with the company name that Validate
            // passes; the same docx content saved as .txt draws the non-Office warning instead, so
            // the extension decides which check applies.
            WriteDocx(path, "plan", creator);

            AttachmentSectionModel result = Validate(path, client => SetFeature(client, "CheckForAttachmentsOwner", "Y"));

            Assert.Equal(warning == null ? new string[0] : new[] { warning }, result.Warnings);
        }

        [Fact]
        public void GraphicsAreListedWithTheirSizeAndType()
        {
            string logo = Path.Combine(folder, "logo.png");
            string chart = Path.Combine(folder, "chart.svg");
            // 2048 zero bytes are reported as "2KB" (2048 / 1024), and the .svg gets the
            // unsupported-type warning.
            File.WriteAllBytes(logo, new byte[2048]);
            File.WriteAllText(chart, "<svg/>");
            // Uses the graphic types of the sample configuration unchanged.
            List<string> graphicTypes = TestConfig.Load().GraphicMimeTypes;

            using (EmailValidationManager manager = new EmailValidationManager())
            {
                // The last argument shows up in the log category: 2 gives "Graphic Validation-2".
                GraphicSectionModel[] graphics = { manager.ValidateEmailGraphics(logo, graphicTypes, 1), manager.ValidateEmailGraphics(chart, graphicTypes, 2) };

                Assert.Equal(new[] { "logo.png", "chart.svg" }, graphics.Select(graphic => graphic.Displaytext));
                Assert.Equal("2KB", graphics[0].FileSize);
                Assert.Empty(graphics[0].Warnings);
                Assert.Equal(new[] { "This file type is not supported for validation." }, graphics[1].Warnings);
                Assert.Equal("Graphic Validation-2", graphics[1].LogEntity.ItemCategory);
            }
        }

        [Theory]
        [InlineData("bundle0.zip")]
        [InlineData("bundle0.7z")]
        public void ArchiveAttachmentIsExtractedAndItsFilesChecked(string name)
        {
            string archive = Path.Combine(folder, name);
            // A .7z can't be written with System.IO.Compression, so the test copies a prepared
            // archive from the Data folder, which must contain exactly setup.exe.
            if (name.EndsWith(".zip"))
            {
                WriteZip(archive, "setup.exe", "MZ");
            }
            else
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name), archive);
            }
            // ExtractZipFiles has to be on next to AttachmentScan.
            ConfigurationObject config = TestConfig.Load(client => SetFeature(client, "AttachmentScan", "Y", "ExtractZipFiles", "Y"));

            // The API unpacks the archive and lists the files of the folder named after it
            AttachmentModel zipped = new AttachmentModel { FileName = name, SavedPath = archive };
            // Called with no manager and an empty list, the archive must yield one file; its saved
            // path then runs through the restricted-type check like any other attachment.
            AttachmentModel extracted = Assert.Single(new AttachmentValidation(null).ExtractZipFIles(config, zipped, new List<AttachmentModel>()));
            Assert.Equal("setup.exe", extracted.FileName);
            AttachmentSectionModel result = Validate(extracted.SavedPath, client => SetFeature(client, "CheckUnRestrictedMimeTypes", "Y"));
            Assert.Equal(new[] { "This file type is not allowed." }, result.Errors);
        }

        [Fact]
        public void DocxIsConvertedToHtml()
        {
            string path = Path.Combine(folder, "letter.docx");
            // Writes the text, "Regards", and a picture appended to the second paragraph.
            WriteDocx(path, "Dear partner", null, true);

            string html = new WmlToHTMLConverter().ConvertToHtml(path);

            // The body must hold exactly the two paragraphs in order, and the picture must be
            // inlined as a base64 PNG data URI whose alt comes from the drawing's description.
            XElement body = XDocument.Parse(html).Root.Elements().Single(element => element.Name.LocalName == "body");
            Assert.Equal(new[] { "Dear partner", "Regards" }, body.Elements().Select(paragraph => paragraph.Value));
            XElement image = body.Descendants().Single(element => element.Name.LocalName == "img");
            Assert.StartsWith("data:image/png;base64,", (string)image.Attribute("src"));
            Assert.Equal("logo", (string)image.Attribute("alt"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AMalformedHyperlinkIsRepairedOnceElseTheDocxGivesNoHtml(bool external)
        {
            string path = Path.Combine(folder, "links.docx");
            WriteDocx(path, "See the site");
            // The relationship is added through the SDK and the document is closed before the zip
            // is reopened, because both open the same file.
            using (WordprocessingDocument document = WordprocessingDocument.Open(path, true))
            {
                document.MainDocumentPart.AddHyperlinkRelationship(new Uri("http://example.com/"), true);
            }
            using (ZipArchive archive = ZipFile.Open(path, ZipArchiveMode.Update))
            {
                // The repair mends only external targets
                ZipArchiveEntry entry = archive.GetEntry("word/_rels/document.xml.rels");
                XDocument rels;
                using (Stream stream = entry.Open())
                {
                    rels = XDocument.Load(stream);
                }
                // WriteDocx added no image here, so the hyperlink is the main part's only
                // relationship and Single finds it.
                XElement link = rels.Root.Elements().Single();
                // The space makes the target an invalid URI, and without TargetMode the
                // relationship counts as internal.
                link.SetAttributeValue("Target", "http://exa mple.com/");
                link.SetAttributeValue("TargetMode", external ? "External" : null);
                using (Stream stream = entry.Open())
                {
                    // Truncates the entry before writing, so no bytes of the old XML remain when
                    // the new XML is shorter.
                    stream.SetLength(0);
                    rels.Save(stream);
                }
            }

            string html = new WmlToHTMLConverter().ConvertToHtml(path);

            // An external link is repaired and the text converted; an internal one is not
            // repaired, so the HTML is null or lacks the text.
            Assert.Equal(external, html != null && html.Contains("See the site"));
        }

        [Fact]
        public void UploadThatCannotBeSavedFailsTheAttachmentCheck()
        {
            ConfigurationObject config = TestConfig.Load();
            // The second name is 255 characters long (251 + 4).
            EmailItemsModel email = Upload("notes.txt", new string('r', 251) + ".txt");

            using (EmailValidationManager manager = new EmailValidationManager())
            {
                // The save error must surface as an IOException, and afterwards no subfolder may
                // remain; the uploaded BodyPart files themselves sit directly in the folder.
                Assert.ThrowsAny<IOException>(() => new AttachmentValidation(manager).AttachmentValidationResult(config, email).GetAwaiter().GetResult());
            }
            Assert.Empty(Directory.GetDirectories(folder));
        }

        [Fact]
        public void UploadsAreRemovedWhenAttachmentScanIsOff()
        {
            ConfigurationObject config = TestConfig.Load(client => SetFeature(client, "AttachmentScan", "N"));
            EmailItemsModel email = Upload("notes.txt");

            // With scanning off the result is null, and again no subfolder is left behind.
            Assert.Null(new AttachmentValidation(null).AttachmentValidationResult(config, email).Result);
            Assert.Empty(Directory.GetDirectories(folder));
        }

        /// <summary>An email from alice to bob whose files were posted to the API (APIFilePath is the test's folder).</summary>
        private EmailItemsModel Upload(params string[] names)
        {
            TestSettings.Set("APIFilePath", folder);
            EmailItemsModel email = new EmailItemsModel { ClientId = 1, LoggedInUser = "agent", provider = new MultipartFormDataStreamProvider(folder) };
            email.Recipient.From = "alice@example.com";
            email.Recipient.To.Add("bob@partner.example");
            foreach (string name in names)
            {
                HttpContentHeaders headers = new StringContent("").Headers;
                // Quoted name and file name, as a real multipart upload header carries them.
                headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"file\"", FileName = "\"" + name + "\"" };
                // Body files follow the provider's own BodyPart_<guid> naming, and each holds
                // "meeting notes".
                string upload = Path.Combine(folder, "BodyPart_" + Guid.NewGuid());
                File.WriteAllText(upload, "meeting notes");
                email.provider.FileData.Add(new MultipartFileData(headers, upload));
            }
            return email;
        }

        private AttachmentSectionModel Validate(string path, Action<XElement> changeClient)
        {
            ConfigurationObject config = TestConfig.Load(changeClient);
            List<string> recipients = new List<string> { "bob@partner.example" };
            // Search rules of the Attachment section for this sender and recipient; the regex
            // objects are built afterwards from the recipient data.
            SearchValidator search = TestConfig.SearchRules(config, "Attachment", "alice@example.com", recipients);
            search.RegexValues = new EmailWordSearchManager().GetRegExObjects(search, search.RecipientData);
            // The manager is disposed once the single call returns.
            using (EmailValidationManager manager = new EmailValidationManager())
            {
                return manager.ValidateEmailAttachment(path, config.EncryptionCheckMimeTypes, config.GraphicMimeTypes, config.UnRestrictedMimeTypes, config.CheckUnRestrictedMimeTypes,
                    config.CheckForceAttachmentEncryption, config.CheckForFileFormatValidation, config.FileFormat, config.FileNameClientPseudo, config.SeparatorFileName, config.DateFileName,
                    recipients, "example.com", config.CheckRecipientAttachmentDomain, config.ForceFileNameFormatError, search, config.TextSearchEnabled, config.TextSearchMimeTypes,
                    config.FourEyeCheckFeatures.UnRestrictedMimeTypesSection, config.FourEyeCheckFeatures.ForceAttachmentEncryptionSection, 1, config.AttachmentEncryptionCheck,
                    config.CheckForAttachmentsOwner, config.ValidateAttachmentsOwnerAsError, config.CheckForAttachmentsOwnerFourEyeCheckEnabled, config.AttachmentFileSizeCheck,
                    config.AttachmentThresholdFileSize, config.PrecheckDetailsAttachment, "Example Corp", config.AttachmentBypassViewDetails, config.IsAdminBuild, Culture, resources, config.ExcelHiddeninfo);
            }
        }

        private static List<string> Findings(SectionModel result, string list)
        {
            // Reads Errors, Warnings or OverrideErrors by name, so theories can pass the list with
            // nameof; an unknown name makes GetProperty return null and GetValue throw.
            return (List<string>)typeof(SectionModel).GetProperty(list).GetValue(result);
        }

        /// <summary>A word to search attachments for, made from the sample's subject word.</summary>
        private static void AddWord(XElement client, string word, bool asError)
        {
            // Copies the sample's first Subject word with its attributes and replaces the text;
            // ValidateAsError is written as "true" or "false" in lower case.
            XElement rule = new XElement(client.Element("TextSearch").Element("Subject").Element("Word")) { Value = word };
            rule.SetAttributeValue("ValidateAsError", asError.ToString().ToLower());
            client.Element("TextSearch").Element("Attachment").Add(rule);
        }

        /// <summary>Sets a feature's value and attributes (name, value pairs).</summary>
        private static void SetFeature(XElement client, string feature, string value, params string[] attributes)
        {
            XElement element = client.Element("Features").Element(feature);
            element.Value = value;
            // Attributes come as name and value pairs, so an odd count would index past the end.
            for (int i = 0; i < attributes.Length; i += 2)
            {
                element.SetAttributeValue(attributes[i], attributes[i + 1]);
            }
        }

        private static void WriteDocx(string path, string text, string creator = null, bool withImage = false)
        {
            using (WordprocessingDocument document = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                MainDocumentPart main = document.AddMainDocumentPart();
                // Two paragraphs, the text and "Regards"; when there is an image, its drawing goes
                // into the second one.
                Body body = new Body(new Paragraph(new Run(new Text(text))), new Paragraph(new Run(new Text("Regards"))));
                main.Document = new Document(body);
                if (creator != null)
                {
                    // Creator is stored in the package's core properties, which is what the owner
                    // test varies.
                    document.PackageProperties.Creator = creator;
                }
                if (withImage)
                {
                    ImagePart image = main.AddImagePart(ImagePartType.Png);
                    using (Bitmap bitmap = new Bitmap(2, 2))
                    using (Stream stream = image.GetStream())
                    {
                        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    }
                    // 12700 EMU is one point in each direction, and Description becomes the alt
                    // text in the HTML.
                    body.LastChild.Append(new Run(new Drawing(new DW.Inline(new DW.Extent { Cx = 12700, Cy = 12700 }, new DW.DocProperties { Id = 1U, Name = "Picture", Description = "logo" },
                        new A.Graphic(new A.GraphicData(new A.Blip { Embed = main.GetIdOfPart(image) }))))));
                }
            }
        }

        private static void WriteXlsx(string path, string text, string hidden = "none")
        {
            using (ExcelPackage package = new ExcelPackage(new FileInfo(path)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets.Add("Data");
                sheet.Cells["A1"].Value = text;
                // C3 stretches the used range over row 2 and column B, the ones the hidden cases
                // hide.
                sheet.Cells["C3"].Value = "x";
                package.Workbook.Worksheets.Add("Notes").Hidden = hidden == "sheet" ? eWorkSheetHidden.Hidden : eWorkSheetHidden.Visible;
                // Only what hidden names gets hidden; "none" leaves every sheet, row and column
                // visible.
                sheet.Row(2).Hidden = hidden == "row";
                sheet.Column(2).Hidden = hidden == "column";
                package.Save();
            }
        }

        private static void WritePptx(string path, string text)
        {
            using (PresentationDocument document = PresentationDocument.Create(path, PresentationDocumentType.Presentation))
            {
                PresentationPart presentation = document.AddPresentationPart();
                SlidePart slide = presentation.AddNewPart<SlidePart>();
                slide.Slide = new P.Slide(new P.CommonSlideData(new P.ShapeTree(new P.Shape(new P.TextBody(new A.Paragraph(new A.Run(new A.Text(text))))))));
                // 256 is the lowest slide id that PresentationML allows.
                presentation.Presentation = new P.Presentation(new P.SlideIdList(new P.SlideId { Id = 256U, RelationshipId = presentation.GetIdOfPart(slide) }));
            }
        }

        private static void WritePdf(string path, string text)
        {
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            // 12-point Helvetica, one of the standard 14 fonts, so no font is embedded; the text
            // sits 25 points from the left and 700 up on an A4 page.
            builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4).AddText(text, 12, new UglyToad.PdfPig.Core.PdfPoint(25, 700), font);
            File.WriteAllBytes(path, builder.Build());
        }

        private static void WriteZip(string path, string entryName, string text)
        {
            using (ZipArchive archive = ZipFile.Open(path, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(archive.CreateEntry(entryName).Open()))
            {
                // One entry, written out when the writer and then the archive are disposed.
                writer.Write(text);
            }
        }

        /// <summary>Marks the entries of a .zip as encrypted: general-purpose flag bit 0 in its local and central headers.</summary>
        private static void SetEncryptedFlag(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);
            // Stops 10 bytes short of the end, so i + 8 stays in range for either header.
            for (int i = 0; i + 10 < bytes.Length; i++)
            {
                // A ZIP local file header starts with the bytes P K 3 4, and a central directory
                // header with P K 1 2.
                bool local = bytes[i] == 0x50 && bytes[i + 1] == 0x4B && bytes[i + 2] == 3 && bytes[i + 3] == 4;
                bool central = bytes[i] == 0x50 && bytes[i + 1] == 0x4B && bytes[i + 2] == 1 && bytes[i + 3] == 2;
                if (local || central)
                {
                    // The flags sit 6 bytes into a local header and 8 into a central one; OR with
                    // 1 sets bit 0 and keeps the other flags.
                    bytes[i + (local ? 6 : 8)] |= 1;
                }
            }
            File.WriteAllBytes(path, bytes);
        }
    }
}
