/*
 * Receives uploaded email attachments, stores them in a per-request folder under the configured
 * APIFilePath, and checks each one through IEmailValidationManager. AttachmentValidationResult
 * drives the flow: GetAttachments moves the multipart uploads into the folder, ExtractZipFIles can
 * unpack .zip, .7z and .rar archives there, and a parallel loop sends graphic files to the
 * graphics check and other files with an extension to ValidateEmailAttachment. Per-file results
 * are merged under resultLock into one AttachmentSectionValidationResultModel. Its
 * isAttachmentValid becomes false when any non-graphic result has a warning or error. The
 * tempFilePath field ties the steps together, because PerformClear deletes whatever folder it
 * names once validation finishes or GetAttachments fails.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using BRAVATO.API.Models;
using BRAVATO.ConfigurationManager;
using BRAVATO.ConfigurationManager.Entities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using SearchResults = BRAVATO.API.Models.SearchResults;

namespace BRAVATO.API.CoreFeatures
{
    public class AttachmentValidation : IAttachmentValidation
    {
        /// <summary>
        /// Counter shared by every instance and used by MakeUnique to build numbered names. It only
        /// grows, so numbers continue across calls and instances.
        /// </summary>
        static int uniqueFileNumber;
        public int attCount;
        public int graCount;
        private IEmailValidationManager _emailValidationManager;
        /// <summary>
        /// Serializes the merges into the shared result model from the Parallel.ForEach body, so
        /// only one thread at a time adds to its result lists.
        /// </summary>
        private readonly object resultLock = new object();
        /// <summary>
        /// Names the folder that PerformClear deletes. It starts as APIFilePath plus \Attachment,
        /// and GetAttachments and AttachmentValidationResult then point it at the current request
        /// folder. Because it is instance state, overlapping requests on one instance would share
        /// it.
        /// </summary>
        private string tempFilePath { get; set; }
        private string LoggedInUser { get; set; }
        /// <summary>
        /// Archive extractor used by ExtractZipFIles. That method reads the unpacked files from a
        /// folder beside the archive that is named after it.
        /// </summary>
        private Ralvibex.OutboundEmailValidation.BL.Modules.EmailAttachmentValidator attachmentVal = new Ralvibex.OutboundEmailValidation.BL.Modules.EmailAttachmentValidator();

        public AttachmentValidation(IEmailValidationManager emailValidationManager)
        {
            _emailValidationManager = emailValidationManager;
            tempFilePath = System.Configuration.ConfigurationManager.AppSettings["APIFilePath"] + @"\Attachment";
        }

        /// <summary>
        /// Runs the configured checks on one file. It builds the Attachment search rules for this
        /// sender and these recipients, then passes the file path, the configuration flags and the
        /// sender's domain to the validation manager and returns that model as it is. attachCount
        /// is the 1-based number from the parallel loop.
        /// </summary>
        public AttachmentSectionModel ValidateEmailAttachment(ConfigurationObject appConfiguration, EmailItemsModel emailItems, string filePath, int count, int attachCount)
        {

            AttachmentValidationModel attachmentRules = new AttachmentValidationModel();
            SearchValidator ssearchValidator = new SearchValidator();
            EVTResourceManager evtResourceManager = new EVTResourceManager();
            ExcelHiddeninfo hiddenText = new ExcelHiddeninfo();
            string tenantId = "";

            // Recipients are joined as To, then BCC, then CC, and duplicates are kept.
            List<string> allrecipients = emailItems.Recipient.To.ToList().Concat(emailItems.Recipient.BCC.ToList()).Concat(emailItems.Recipient.CC).ToList();
            Ralvibex.OutboundEmailValidation.BL.Modules.AppConfiguration appConfig = new Ralvibex.OutboundEmailValidation.BL.Modules.AppConfiguration(false, true, new XMLParser(emailItems.ClientId));
            // The search rules depend on the section name, the sender and each recipient list.
            // They are rebuilt on every call, so once for each file.
            ssearchValidator = appConfig.BuildSearchFeatures(appConfiguration.clienNode, "Attachment", (emailItems.Recipient.From), emailItems.Recipient.To, emailItems.Recipient.CC, emailItems.Recipient.BCC);
            Ralvibex.OutboundEmailValidation.BL.Modules.EmailWordSearchManager search = new Ralvibex.OutboundEmailValidation.BL.Modules.EmailWordSearchManager();
            // The regex objects are derived from the rules and recipient data just built, so this
            // step must follow BuildSearchFeatures.
            ssearchValidator.RegexValues = search.GetRegExObjects(ssearchValidator, ssearchValidator.RecipientData);

            // Arguments are passed by position and most are booleans, so moving one shifts its
            // value to another parameter. The sender domain comes from MailAddress, which throws
            // when From is not a valid address.
            return _emailValidationManager.ValidateEmailAttachment(filePath, //filePath
               appConfiguration.EncryptionCheckMimeTypes, //fileTypes
               appConfiguration.GraphicMimeTypes,//graphic file types
               appConfiguration.UnRestrictedMimeTypes,
               appConfiguration.CheckUnRestrictedMimeTypes,
               appConfiguration.CheckForceAttachmentEncryption,
               appConfiguration.CheckForFileFormatValidation,
               appConfiguration.FileFormat,
               appConfiguration.FileNameClientPseudo,
               appConfiguration.SeparatorFileName,
               appConfiguration.DateFileName,
               allrecipients, //emailRecipient
               new MailAddress(emailItems.Recipient.From).Host,
               appConfiguration.CheckRecipientAttachmentDomain,
               appConfiguration.ForceFileNameFormatError,
               ssearchValidator,
               appConfiguration.TextSearchEnabled,
               appConfiguration.TextSearchMimeTypes,
               false, //attachmentRegex,
               false, //reverseAttachment,
               attachCount,
               appConfiguration.AttachmentEncryptionCheck,
               appConfiguration.CheckForAttachmentsOwner,
               appConfiguration.ValidateAttachmentsOwnerAsError,
               appConfiguration.CheckForAttachmentsOwnerFourEyeCheckEnabled,
               appConfiguration.AttachmentFileSizeCheck,
               appConfiguration.AttachmentThresholdFileSize,
               appConfiguration.PrecheckDetailsAttachment,
               tenantId,
               appConfiguration.AttachmentBypassViewDetails,
                appConfiguration.IsAdminBuild,
               languageCulture: "en-US",
               resourceManager: evtResourceManager,
               hiddeninfo: hiddenText,
               catalogFileData: null);
        }

        /// <summary>
        /// Asynchronous method which returns the attached attachments in the email
        /// </summary>
        /// <param name="loggedinuser">loggedinuser represents the user who is logged in</param>
        /// <param name="provider">provider represents the multipart of the requested attachments</param>
        /// <returns></returns>
        public async Task<List<AttachmentModel>> GetAttachments(string loggedinuser, MultipartFormDataStreamProvider provider)
        {
            var attachmentsList = new List<AttachmentModel>();

            try
            {
                // The folder is APIFilePath\Attachment followed directly by the user name and a
                // yyyyMMddHHmmssffff stamp, such as Attachmentu1 plus the stamp. Two uploads by
                // one user within the same ten-thousandth of a second therefore share a folder.
                var basePath = System.Configuration.ConfigurationManager.AppSettings["APIFilePath"];
                var rootPath = basePath;
                basePath = basePath + @"\" + "Attachment" + loggedinuser + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                // The user name becomes part of the path, so a name holding ..\ could resolve
                // elsewhere. The request is refused with ArgumentException unless the full path
                // lies strictly inside APIFilePath.
                if (!IsUnderFolder(basePath, rootPath))
                {
                    throw new ArgumentException("The attachment folder lies outside the configured file path.", nameof(loggedinuser));
                }
                // An existing folder with the same name is wiped and recreated, so files from an
                // earlier upload do not mix into this one.
                if (!Directory.Exists(basePath))
                {
                    Directory.CreateDirectory(basePath);
                }
                else
                {
                    System.IO.DirectoryInfo di = new DirectoryInfo(basePath);
                    di.Delete(true);
                    Directory.CreateDirectory(basePath);
                }
                // Recorded here so that PerformClear can delete this folder later.
                tempFilePath = basePath;
                int fileIndex = 0;
                foreach (var fd in provider.FileData)
                {
                    var fileName = fd.Headers.ContentDisposition.FileName;
                    // A quoted name such as "a.pdf" becomes a.pdf. A quote at only one end is
                    // kept.
                    if (fileName.StartsWith("\"") && fileName.EndsWith("\""))
                    {
                        fileName = fileName.Trim('"');
                    }
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // A name with path separators is cut to its last segment, so C:\docs\a.pdf
                        // becomes a.pdf and the stored name stays inside the folder.
                        if (fileName.Contains(@"/") || fileName.Contains(@"\"))
                        {
                            fileName = Path.GetFileName(fileName);
                        }

                        if (File.Exists(Path.Combine(basePath, fileName)))
                        {
                            File.Delete(Path.Combine(basePath, fileName));
                        }

                        // The loop index goes before the extension so that repeated names stay
                        // distinct. For example, a.pdf as the third entry (index 2) is saved as
                        // a2.pdf. The index also advances for entries skipped because their name
                        // is empty.
                        var fileNamecomp = Path.GetFileNameWithoutExtension(fileName) + fileIndex.ToString() + Path.GetExtension(fileName);

                        // The provider's temporary upload file is moved rather than copied, so
                        // nothing is left at LocalFileName afterwards.
                        File.Move(fd.LocalFileName, Path.Combine(basePath, fileNamecomp));

                        var filePath = Path.Combine(basePath, fileNamecomp);

                        // filepath and SavedPath both start as the stored path, while FileName
                        // keeps the cleaned upload name. Extracted archive entries later differ
                        // from this pattern because they keep the archive's filepath.
                        attachmentsList.Add(new AttachmentModel()
                        {
                            filepath = filePath,
                            SavedPath = filePath,
                            FileName = fileName
                        });
                    }
                    fileIndex += 1;

                }
                return attachmentsList;
            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown, and the caller deletes the folder.
                Logger.WriteToErrLog(ex, "AddAttachment");
                throw;
            }
        }


        /// <summary>
        /// Asynchronous method which returns after validating the attached attachments
        /// </summary>
        /// <param name="appConfiguration">appConfiguration either represent the Customer or group level configuration</param>
        /// <param name="emailItems">emailItems object represents essential components: To, CC field, BCC field etc.</param>
        /// <returns></returns>

        public async Task<AttachmentSectionValidationResultModel> AttachmentValidationResult(ConfigurationObject appConfiguration, EmailItemsModel emailItems)
        {
            try
            {
                // Uploads are moved into the request folder first. On any failure that folder is
                // deleted before the exception propagates.
                emailItems.Attachments = await GetAttachments(emailItems.LoggedInUser, emailItems.provider);
            }
            catch (Exception ex)
            {
                PerformClear();
                throw;
            }
            // When scanning is off or no parts were uploaded, the folder is cleared and null is
            // returned instead of a result model.
            if (appConfiguration.CheckAttachmentsScan == false || emailItems.provider.FileData.Count == 0)
            {
                PerformClear();
                return null;
            }

            // Reached when every uploaded part had an empty file name; null is returned.
            if (emailItems.Attachments == null || emailItems.Attachments.Count == 0)
            {
                return null;
            }
            // Points tempFilePath at the folder holding the first attachment by removing its file
            // name from the path. For example, ...\Attachmentu1 plus stamp\a0.pdf becomes the
            // folder path ending in a backslash, which is the folder GetAttachments created.
            tempFilePath = emailItems.Attachments[0].SavedPath.Replace(Path.GetFileName(emailItems.Attachments[0].SavedPath), "");
            AttachmentSectionValidationResultModel attachmentres = new AttachmentSectionValidationResultModel();

            if (emailItems.Attachments != null && emailItems.Attachments.Count > 0)
            {
                // CheckAttachmentsScan is already true here because of the earlier return, so this
                // block always runs.
                if (appConfiguration.CheckAttachmentsScan || appConfiguration.CheckGraphicsAttachments)
                {
                    List<AttachmentModel> fileCollection = new List<AttachmentModel>();
                    var zipAttachments = new List<AttachmentModel>();

                    for (var fil = 0; fil < emailItems.Attachments.Count; fil++)
                    {
                        // Archives are recognized by extension, ignoring case: .zip, .7z and .rar.
                        if ((new FileInfo(emailItems.Attachments[fil].SavedPath)).Extension.ToLower() == ".zip" ||
                                (new FileInfo(emailItems.Attachments[fil].SavedPath)).Extension.ToLower() == ".7z" ||
                                (new FileInfo(emailItems.Attachments[fil].SavedPath)).Extension.ToLower() == ".rar")
                        {
                            // Extracted files are collected in zipAttachments rather than added to
                            // Attachments directly, so the list is not changed while it is being
                            // indexed.
                            ExtractZipFIles(appConfiguration, emailItems.Attachments[fil], zipAttachments);
                            fileCollection.Add(emailItems.Attachments[fil]);
                        }
                    }
                    // Archives leave the list only when extraction is on. Otherwise they are
                    // validated as ordinary files, and zipAttachments stays empty.
                    if (appConfiguration.ExtractZipFiles)
                        emailItems.Attachments = emailItems.Attachments.Except(fileCollection).ToList();
                    emailItems.Attachments.AddRange(zipAttachments);
                    var attachCount = 0;
                    // Files are checked in parallel. number is the 1-based order in which threads
                    // pick up files, not the list position, so a file can get a different number
                    // on each run.
                    Parallel.ForEach(emailItems.Attachments, attachment =>
                    {
                        int number = Interlocked.Increment(ref attachCount);
                        FileInfo file = new FileInfo(attachment.SavedPath);
                        // Files are sorted by extension without the dot, lowercased, so photo.PNG
                        // is looked up as png in GraphicMimeTypes. A file with no extension gets
                        // neither check and no result.
                        if (!string.IsNullOrEmpty(file.Extension) && !appConfiguration.GraphicMimeTypes.Contains(file.Extension.Substring(1).ToLower()) && appConfiguration.CheckAttachmentsScan)
                        {
                            // Validation runs outside the lock, so only the merge into the shared
                            // model is serialized.
                            var attachmentSection = ValidateEmailAttachment(appConfiguration, emailItems, attachment.SavedPath, attCount,number);
                            lock (resultLock)
                            {
                                GetAttachmentobj(attachmentSection, attachment, ref attachmentres);
                            }
                        }
                        // Graphics are checked only when CheckGraphicsAttachments is set. Their
                        // results go to GraphicSectionResult and do not affect isAttachmentValid.
                        if (!string.IsNullOrEmpty(file.Extension) && appConfiguration.GraphicMimeTypes.Contains(file.Extension.Substring(1).ToLower()) && appConfiguration.CheckGraphicsAttachments)
                        {
                            var graphicSection = LoadGraphicsSection(attachment.SavedPath, appConfiguration.GraphicMimeTypes, number);
                            lock (resultLock)
                            {
                                GetGraphicobj(graphicSection, attachment, ref attachmentres);
                            }
                        }
                    });
                }
            }

            // The folder is deleted before the result is returned, including any extracted archive
            // contents. The paths in the result then name files that no longer exist.
            PerformClear();
            if (attachmentres != null)
            {
                attachmentres.isAttachmentValid = true;
                if (attachmentres.AttachmentResult != null)
                {
                    // The result is valid only when no attachment result has a warning or error.
                    // With no results, or with only graphic results, it stays true.
                    attachmentres.isAttachmentValid = attachmentres.AttachmentResult.Where(x => x.Warnings.Count > 0 || x.Errors.Count > 0).Any() ? false : true;
                }
                return await Task.FromResult(attachmentres);
            }
            return await Task.FromResult(attachmentres);
        }

        /// <summary>
        /// A method returns collection of extracted attachments
        /// </summary>
        /// <param name="appConfiguration">appConfiguration either represent the Customer or group level configuration</param>
        /// <param name="attachment">attachment is a single element of email attachment</param>
        /// <returns></returns>
        public List<AttachmentModel> ExtractZipFIles(ConfigurationObject appConfiguration, AttachmentModel attachment, List<AttachmentModel> extractedattachments)
        {
            
            // Does nothing when extraction is off and returns the list unchanged.
            if (appConfiguration.ExtractZipFiles)
            {
                var dinfo = new FileInfo(attachment.SavedPath);
                attachmentVal.ExtractFiles(dinfo.Extension.ToLower(), dinfo, appConfiguration.IsAdminBuild);

                // Looks for the unpacked files in a folder named after the archive without its
                // extension, so ...\a0.zip becomes ...\a0\. All subfolders are searched.
                DirectoryInfo d = new DirectoryInfo(attachment.SavedPath.Replace(dinfo.Extension, @"\"));
                FileInfo[] Files = d.GetFiles("*", SearchOption.AllDirectories);
                for (var fil = 0; fil < Files.Count(); fil++)
                {
                    FileInfo file = Files[fil];
                    // Each entry keeps the archive's filepath but has its own FileName and
                    // SavedPath, so results for the entry point back to the archive.
                    var attach = new AttachmentModel()
                    {
                        filepath = attachment.filepath,
                        FileName = file.Name,
                        SavedPath = file.FullName
                    };
                    extractedattachments.Add(attach);
                }
            }
            // Returns the same list it was given, now with the entries appended.
            return extractedattachments;
        }

        /// <summary>
        ///  A method which deletes all the intermediate files stored/saved in the path
        /// </summary>
        private void PerformClear()
        {
            // Does nothing if the folder is missing. Attributes are reset to Normal first because
            // a recursive delete fails on read-only files. Any failure is logged and swallowed, so
            // a cleanup error does not fail the request.
            if (Directory.Exists(tempFilePath))
            {
                try
                {
                    DirectoryInfo di = new DirectoryInfo(tempFilePath);
                    di.Attributes = FileAttributes.Normal;
                    foreach (FileInfo info in di.GetFiles("*", SearchOption.AllDirectories))
                    {
                        info.Attributes = FileAttributes.Normal;
                    }
                    di.Delete(true);
                }
                catch (Exception e)
                {
                    Logger.WriteToErrLog(e, "PerformClear");

                }
            }
        }

        /// <summary>
        /// Returns true only when path resolves strictly below folder, ignoring case. For example,
        /// with folder C:\data the root becomes C:\data\. C:\data\Attachmentu1 passes, C:\data2\x
        /// fails because the separator is part of the prefix, and C:\data itself fails because it
        /// is not longer than the root.
        /// </summary>
        private static bool IsUnderFolder(string path, string folder)
        {
            // Adding a separator before GetFullPath makes the root end in one even when the
            // setting does not. The check below handles a result that still lacks it.
            var root = Path.GetFullPath(folder + @"\");
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            var full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) && full.Length > root.Length;
        }

        /// <summary>
        /// Delegates the graphics check. count is the parallel loop's number for this file.
        /// </summary>
        private GraphicSectionModel LoadGraphicsSection(string graphicPaths, List<string> graphicExtensions, int count)
        {
            return _emailValidationManager.ValidateEmailGraphics(graphicPaths, graphicExtensions, count);

        }

        /// <summary>
        /// Returns path unchanged if no file exists there. Otherwise it tries dir\name(N).ext with
        /// the shared counter until it finds a free name. For example, if a.pdf is taken and the
        /// counter is 3, the result is a(3).pdf and the counter moves to 4.
        /// </summary>
        private FileInfo MakeUnique(string path)
        {
            string dir = Path.GetDirectoryName(path);
            string fileName = Path.GetFileNameWithoutExtension(path);
            string fileExt = Path.GetExtension(path);
            for (; ; )
            {
                if (!File.Exists(path))
                    return new FileInfo(path);
                path = Path.Combine(dir, fileName + "(" + uniqueFileNumber + ")" + fileExt);
                uniqueFileNumber++;
            }
        }

        /// <summary>
        /// Fills a graphic result from the model through CopyProperties, then sets FilePath and
        /// FileName from the attachment and appends the result to GraphicSectionResult. The caller
        /// holds resultLock for this Add.
        /// </summary>
        private Task<GraphicsectionResult> GetGraphicobj(GraphicSectionModel attachment, AttachmentModel Attchment, ref AttachmentSectionValidationResultModel AttachmentResult)
        {
            var AttachmentResults = new GraphicsectionResult();
            (attachment).CopyProperties(AttachmentResults, null);

            List<SearchResults> searchRes = new List<SearchResults>();
            AttachmentResults.FilePath = Attchment.filepath;
            AttachmentResults.FileName = Attchment.FileName;
            AttachmentResult.GraphicSectionResult.Add(AttachmentResults);
            return Task.FromResult(AttachmentResults);
        }

        /// <summary>
        /// Builds the per-file result. searchResults is left out of the property copy and rebuilt
        /// here, so that each search result also feeds the Errors or Warnings list.
        /// </summary>
        private Task<AttachmentsectionResult> GetAttachmentobj(AttachmentSectionModel attachment, AttachmentModel Attchment, ref AttachmentSectionValidationResultModel AttachmentResult)
        {
            var AttachmentResults = new AttachmentsectionResult();
            var except = new List<string>() { "searchResults" };
            (attachment).CopyProperties(AttachmentResults, except);

            List<SearchResults> searchRes = new List<SearchResults>();
            if (attachment.searchResults != null)
            {
                foreach (var attSerRes in attachment.searchResults)
                {
                    // Only results with matches or an error text are kept. Each one adds its
                    // ErrorString to Errors when isError is set, otherwise to Warnings.
                    if (attSerRes.Matches != null || attSerRes.ErrorString != null)
                    {
                        var searchRss = new SearchResults();
                        attSerRes.CopyProperties(searchRss, null);
                        if (searchRss.isError)
                        {
                            AttachmentResults.Errors.Add(searchRss.ErrorString);
                        }
                        else
                        {
                            AttachmentResults.Warnings.Add(searchRss.ErrorString);
                        }
                        // A non-empty file warning adds a second Warnings entry for the same
                        // search result.
                        if (attSerRes.FileInfo != null && attSerRes.FileInfo.WarningMessage != null && attSerRes.FileInfo.WarningMessage != string.Empty)
                        {
                            AttachmentResults.Warnings.Add(attSerRes.FileInfo.WarningMessage);
                        }

                        searchRes.Add(searchRss);
                    }
                }
            }
            AttachmentResults.FileName = Attchment.FileName;
            AttachmentResults.searchResults = searchRes;
            // Appended while the caller holds resultLock, because the list is shared across
            // threads.
            AttachmentResult.AttachmentResult.Add(AttachmentResults);
            return Task.FromResult(AttachmentResults);
        }
    }
}
