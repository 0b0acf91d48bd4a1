using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.IO.Packaging;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using BravaTo.EventLogger;
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using OfficeOpenXml;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Validates the attachments and graphics of an email
    /// </summary>
    public class EmailAttachmentValidator : IEmailAttachmentValidator
    {
        /// <summary>
        /// The threshold setting is in units of 1,048,576 bytes: "5.5" means 5,767,168 bytes, and a
        /// file must be larger than that to be skipped.
        /// </summary>
        private const double BytesPerMegabyte = 1024 * 1024;
        /// <summary>
        /// IsEncrypted, the owner check and the hidden-content check apply only to these.
        /// Extensions are compared lowercase and without the dot.
        /// </summary>
        private static readonly string[] OfficeExtensions = { "docx", "docm", "xlsx", "xlsm", "pptx", "pptm" };
        private static readonly string[] ArchiveExtensions = { "zip", "7z", "rar" };

        /// <summary>
        /// The first bytes of an OLE compound file: what a password-protected Office Open XML file is saved as
        /// </summary>
        private static readonly byte[] CompoundFileSignature = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
        /// <summary>
        /// Any dotted run ending in two or more letters counts as a domain. Underscores and spaces
        /// end a match, so "offer_beta.org" yields "beta.org".
        /// </summary>
        private static readonly Regex DomainName = new Regex(@"[a-z0-9-]+(\.[a-z0-9-]+)*\.[a-z]{2,}", RegexOptions.IgnoreCase);

        private readonly ErrorLogger errorLogger = new ErrorLogger();
        private readonly EmailWordSearchManager searchManager = new EmailWordSearchManager();
        private readonly IEmailAdvanceSearchManager _emailAdvanceSearchManager = new EmailAdvanceSearchManager();

        private enum Level
        {
            Warning,
            Error,
            Override
        }

        /// <summary>
        /// Unpacks a .zip, .7z or .rar attachment into a folder beside it named after it (report.zip into report)
        /// </summary>
        public void ExtractFiles(string extensionType, FileInfo filePath, bool isAdminBuild, bool isWebBrowser = false)
        {
            // extensionType must include the dot (".zip"), unlike the bare extensions used
            // elsewhere in this class. Any failure, including one that leaves a partly written
            // folder, is only logged.
            string folder = Path.Combine(filePath.DirectoryName, Path.GetFileNameWithoutExtension(filePath.Name));
            string extension = extensionType.ToLower();
            try
            {
                Directory.CreateDirectory(folder);
                if (extension == ".zip")
                {
                    // ZipFile.ExtractToDirectory throws when a target file already exists, so
                    // extracting twice into the same folder fails and is logged. The .7z/.rar path
                    // overwrites instead.
                    ZipFile.ExtractToDirectory(filePath.FullName, folder);
                }
                else if (extension == ".7z" || extension == ".rar")
                {
                    using (IArchive archive = ArchiveFactory.Open(filePath.FullName))
                    {
                        foreach (IArchiveEntry entry in archive.Entries.Where(entry => !entry.IsDirectory))
                        {
                            // ExtractFullPath keeps each entry's subfolders below folder.
                            entry.WriteToDirectory(folder, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Checks one attachment (attachmentPath is its path) against the client's attachment rules
        /// </summary>
        public AttachmentSectionModel ValidateAttachment(string attachmentPath, List<string> encryptionCheckExtensions, List<string> graphicExtensions, List<string> restrictedExtensions, bool checkRestrictions, bool forceEncryption, bool checkFileFormat, string fileFormat, string fileNamePseudo, char[] fileNameSeparator, string fileNameDateFormat, List<string> allrecepientList, string clientDomain, bool checkRecipientAttachmentDomain, bool forceFileNameFormatError, SearchValidator searchValidator, bool isTextSearchEnabled, List<string> textSearchExtensions, bool checkRestrictionsWith4EyeCheck, bool forceEncryptionWith4EyeCheck, int inputCount, bool AttachmentEncryption, bool checkForAttachmentsOwner, bool ValidateAttachmentsOwnerAsError, bool FourEyeCheckEnabledForAttachmentsOwner, string CompanyName, bool ThresholdSizeCheck, string AttachmentThresholdFileSize, List<PrecheckDetails> precheckDetails, BypassViewDetails bypassViewDetails, bool isAdminBuild, string languageCulture, EVTResourceManager resourceManager, bool isWebBrowser, ExcelHiddeninfo hiddeninfo, bool IsAdvanceSearchError = false, XDocument catalogFileData = null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData = null)
        {
            // Findings accumulate in the order below. An exception from any step adds the
            // invalid-file warning and keeps what was found before it.
            AttachmentSectionModel section = new AttachmentSectionModel();
            FileInfo file = new FileInfo(attachmentPath);
            string extension = file.Extension.TrimStart('.').ToLower();
            section.LogEntity.ItemCategory = "Attachment Validation-" + inputCount;
            section.Displaytext = file.Name;
            section.isCheckboxEnabled = true;
            section.isCheckboxChecked = false;
            section.IsAdvanceSearchError = IsAdvanceSearchError;
            try
            {
                section.FileSize = AttachmentUtilities.BytesToString(file.Length);
                // Computed once up front because the encryption, owner, hidden-content and search
                // steps all depend on it. An archive that cannot be opened throws here and ends in
                // the invalid-file warning.
                bool isEncrypted = IsEncrypted(file, extension);

                // An extension missing from restrictedExtensions is reported, always as an error
                // (a four-eye-check error when checkRestrictionsWith4EyeCheck is set).
                if (checkRestrictions && !IsListed(restrictedExtensions, extension))
                {
                    Report(section, true, checkRestrictionsWith4EyeCheck, ErrorCodeEnum.RestrictedFileTypeWarningCode, ErrorCodeEnum.RestrictedFileTypeErrorCode, ErrorCodeEnum.FourEyeCheckAttachmentExtension);
                }
                // AttachmentEncryption alone gives only a warning; forceEncryption makes it an
                // error.
                if ((forceEncryption || AttachmentEncryption) && IsListed(encryptionCheckExtensions, extension) && !isEncrypted)
                {
                    Report(section, forceEncryption, forceEncryptionWith4EyeCheck, ErrorCodeEnum.FileEncryptionWarningCode, ErrorCodeEnum.FileCncryptionErrorCode, ErrorCodeEnum.FourEyeCheckAttachmentEncryption);
                }
                if (checkFileFormat && !MatchesFileNameFormat(file, fileFormat, fileNamePseudo, fileNameSeparator, fileNameDateFormat))
                {
                    // The error uses the code's own message; the warning uses the translated text.
                    Add(section, forceFileNameFormatError ? Level.Error : Level.Warning, ErrorCodeEnum.AttachmentNameFormatErrorCode,
                        forceFileNameFormatError ? null : resourceManager.GetTranslatedText("Warning_AttachmentNameFormat", languageCulture));
                }
                if (checkRecipientAttachmentDomain && NamesOtherDomain(file, allrecepientList, clientDomain))
                {
                    // Logged under the name-format code, with its own translated text.
                    Add(section, Level.Warning, ErrorCodeEnum.AttachmentNameFormatErrorCode, resourceManager.GetTranslatedText("Warning_AttachmentRecipientDomainWarning", languageCulture));
                }

                // A file over the size threshold is not scanned
                if (ThresholdSizeCheck && double.TryParse(AttachmentThresholdFileSize, NumberStyles.Float, CultureInfo.InvariantCulture, out double thresholdMegabytes)
                    && file.Length > thresholdMegabytes * BytesPerMegabyte)
                {
                    Add(section, Level.Warning, ErrorCodeEnum.ThresholdSizeCheckWarning);
                    // Returning here also skips the owner, hidden-content and search checks;
                    // findings added above stay.
                    return section;
                }

                bool isOfficeFile = OfficeExtensions.Contains(extension);
                // With owner checking on, a non-Office file gets a warning in place of the owner
                // check. Encrypted files are skipped because their package cannot be opened.
                if (checkForAttachmentsOwner && !isOfficeFile)
                {
                    Add(section, Level.Warning, ErrorCodeEnum.NonMicrosoftFileType);
                }
                else if (checkForAttachmentsOwner && !isEncrypted && !string.IsNullOrWhiteSpace(CompanyName) && !IsOwnedBy(file, CompanyName))
                {
                    Report(section, ValidateAttachmentsOwnerAsError, FourEyeCheckEnabledForAttachmentsOwner, ErrorCodeEnum.AttachmentOwnerWarningCode, ErrorCodeEnum.AttachmentOwnerErrorCode, ErrorCodeEnum.AttachmentOwnerErrorCode);
                }

                // Only xlsx and xlsm qualify (the Office extensions starting with "xls"), and only
                // when not encrypted.
                string hiddenContentKey = hiddeninfo != null && hiddeninfo.ExcelHidden && !isEncrypted && extension.StartsWith("xls") && isOfficeFile ? GetHiddenContentKey(file) : null;
                if (hiddenContentKey != null)
                {
                    Report(section, hiddeninfo.ExcelHiddeninfoAsErrorWarning, hiddeninfo.CheckForHiddenFourEyeCheckEnabled, ErrorCodeEnum.HiddenExcelWarningCode, ErrorCodeEnum.HiddenExcelErrorCode, ErrorCodeEnum.HiddenExcelErrorCode,
                        resourceManager.GetTranslatedText(hiddenContentKey, languageCulture));
                }

                // The search runs on any of three triggers: text search enabled, precheck details
                // present, or the company name found in the bypass view.
                if ((isTextSearchEnabled && searchValidator != null && searchValidator.Enabled) || (precheckDetails != null && precheckDetails.Count > 0) || bypassViewDetails.CompanyNameFound)
                {
                    section.searchResults = SearchAttachment(file, isEncrypted, searchValidator, textSearchExtensions, precheckDetails, CompanyName, allrecepientList, bypassViewDetails,
                        languageCulture, resourceManager, catalogFileData, isAdvanceSearchOverallError, advancedMatchCatalogData);
                    LogSearchResults(section);
                }
            }
            catch (Exception ex)
            {
                errorLogger.LogException(ex);
                Add(section, Level.Warning, ErrorCodeEnum.translatedInvalidFile);
            }
            return section;
        }

        /// <summary>
        /// A graphic attachment to review: its name and size; a file that is not of a graphic type is flagged
        /// </summary>
        public GraphicSectionModel ValidateEmailGraphics(string dataToValidate, List<string> graphicExtensions, int inputCount)
        {
            GraphicSectionModel section = new GraphicSectionModel();
            FileInfo file = new FileInfo(dataToValidate);
            section.LogEntity.ItemCategory = "Graphic Validation-" + inputCount;
            section.Displaytext = file.Name;
            section.isCheckboxEnabled = true;
            section.isCheckboxChecked = false;
            try
            {
                section.FileSize = AttachmentUtilities.BytesToString(file.Length);
                // Entries in graphicExtensions may carry a leading dot and any case. A missing
                // file throws at Length and gets the invalid-file warning.
                if (!IsListed(graphicExtensions, file.Extension.TrimStart('.')))
                {
                    Add(section, Level.Warning, ErrorCodeEnum.FileExtensionNotSupportedWarningCode);
                }
            }
            catch (Exception ex)
            {
                errorLogger.LogException(ex);
                Add(section, Level.Warning, ErrorCodeEnum.translatedInvalidFile);
            }
            return section;
        }

        /// <summary>
        /// The text search of the attachment: the advance (catalog) search when the configuration asks for it, else the basic search
        /// </summary>
        private List<SearchResults> SearchAttachment(FileInfo file, bool isEncrypted, SearchValidator searchValidator, List<string> textSearchExtensions, List<PrecheckDetails> precheckDetails, string companyName,
            List<string> allRecipients, BypassViewDetails bypassViewDetails, string languageCulture, EVTResourceManager resourceManager, XDocument catalogFileData, bool isAdvanceSearchOverallError, AdvancedMatchCatalogData advancedMatchCatalogData)
        {
            // "Y" is compared case-sensitively. If advance matching is on but cannot run for
            // attachments and basic search is off, null is returned and nothing is logged.
            AdvanceSearchValidator advanceSearch = searchValidator?.AdvanceSearchValidator;
            if (advanceSearch?.AdvancedMatchingEnabled == "Y" && advanceSearch.AttachmentEnabled && !isAdvanceSearchOverallError)
            {
                return _emailAdvanceSearchManager.AdvanceSearchAttachmentValidations(searchValidator, file, isEncrypted, textSearchExtensions, out _, precheckDetails, companyName, allRecipients,
                    bypassViewDetails.CompanyNameFound, out _, out _, out _, languageCulture, resourceManager, catalogFileData, isAdvanceSearchOverallError, advancedMatchCatalogData);
            }
            if (advanceSearch == null || advanceSearch.AdvancedMatchingEnabled != "Y" || advanceSearch.IsBasicSearchEnabled)
            {
                return searchManager.AttachmentSearchManager(searchValidator, file.FullName, textSearchExtensions, out _, precheckDetails, companyName, allRecipients, bypassViewDetails.CompanyNameFound,
                    out _, out _, out _, languageCulture, resourceManager, searchValidator, isEncrypted);
            }
            return null;
        }

        /// <summary>
        /// Logs each search finding with its message, as a four-eye-check error, an error or a warning
        /// </summary>
        private static void LogSearchResults(AttachmentSectionModel section)
        {
            // A missing setting reads as null. Entries with a null ErrorString are already
            // dropped, so that filter then excludes nothing.
            string errorString = ConfigurationManager.AppSettings["errorString"];
            string errorStringInspect = ConfigurationManager.AppSettings["errorStringInspect"];
            foreach (SearchResults item in (section.searchResults ?? new List<SearchResults>()).Where(item => item?.ErrorString != null && item.ErrorString != errorString))
            {
                // These findings go only to the log lists; the section's visible lists and
                // counters are not touched.
                Level level = item.isFourEyeCheck ? Level.Override : item.isError ? Level.Error : Level.Warning;
                // An entry equal to errorStringInspect is logged only when it is a warning.
                if (level != Level.Warning && item.ErrorString == errorStringInspect)
                {
                    continue;
                }
                ErrorCodeEnum code = level == Level.Override ? ErrorCodeEnum.FourEyeCheckAttachmentSearch : level == Level.Error ? ErrorCodeEnum.AttachmentSearchError : ErrorCodeEnum.AttachmentSearchWarning;
                LogList(section.LogEntity, level).Add(new KeyValuePair<int, string>((int)code, MessageManager.Instance.GetErrorWarningKeyValue(code) + ":- " + item.ErrorString));
            }
        }

        /// <summary>
        /// Adds a finding that is a warning, or, when asError, an error (an error with four-eye check when fourEyeCheck)
        /// </summary>
        private static void Report(SectionModel section, bool asError, bool fourEyeCheck, ErrorCodeEnum warningCode, ErrorCodeEnum errorCode, ErrorCodeEnum fourEyeCheckCode, string text = null)
        {
            // fourEyeCheck matters only when asError is set: asError false gives a warning, true
            // with fourEyeCheck gives an override, true without it gives an error.
            Level level = !asError ? Level.Warning : fourEyeCheck ? Level.Override : Level.Error;
            Add(section, level, level == Level.Warning ? warningCode : level == Level.Error ? errorCode : fourEyeCheckCode, text);
        }

        /// <summary>
        /// Shows and logs a finding; its text is the code's message unless one is given
        /// </summary>
        private static void Add(SectionModel section, Level level, ErrorCodeEnum code, string text = null)
        {
            text = text ?? MessageManager.Instance.GetErrorWarningKeyValue(code);
            // Warnings count toward TotalErrorCount too.
            section.TotalErrorCount = section.TotalErrorCount + 1;
            if (level == Level.Warning)
            {
                section.Warnings.Add(text);
                section.IsWarningVisible = true;
                section.WarningCount = section.WarningCount + 1;
            }
            else if (level == Level.Error)
            {
                section.Errors.Add(text);
                section.IsErrorVisible = true;
                section.ErrorCount = section.ErrorCount + 1;
            }
            else
            {
                section.OverrideErrors.Add(text);
                section.IsOverridesVisible = true;
                section.OverridesCount = section.OverridesCount + 1;
            }
            LogList(section.LogEntity, level).Add(new KeyValuePair<int, string>((int)code, text));
        }

        private static List<KeyValuePair<int, string>> LogList(LogEntity logEntity, Level level)
        {
            return level == Level.Warning ? logEntity.WarningList : level == Level.Error ? logEntity.ErrorList : logEntity.ErrorWithFourEyeCheckList;
        }

        private static bool IsListed(List<string> extensions, string extension)
        {
            // A null list matches nothing. Entries are trimmed and lose leading dots, so " .PDF"
            // matches "pdf".
            return extensions != null && extensions.Any(item => string.Equals(item?.Trim().TrimStart('.'), extension, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Whether the file is password protected (an Office Open XML file saved as an OLE compound file)
        /// or is an archive with an encrypted entry (for a .zip, general-purpose flag bit 0)
        /// </summary>
        private static bool IsEncrypted(FileInfo file, string extension)
        {
            if (OfficeExtensions.Contains(extension))
            {
                byte[] header = new byte[CompoundFileSignature.Length];
                using (FileStream stream = file.OpenRead())
                {
                    // A file shorter than the 8-byte signature counts as not encrypted.
                    return stream.Read(header, 0, header.Length) == header.Length && header.SequenceEqual(CompoundFileSignature);
                }
            }
            if (ArchiveExtensions.Contains(extension))
            {
                try
                {
                    // Opening failures other than CryptographicException propagate to the caller's
                    // catch.
                    using (IArchive archive = ArchiveFactory.Open(file.FullName))
                    {
                        return archive.Entries.Any(entry => entry.IsEncrypted);
                    }
                }
                catch (CryptographicException)
                {
                    // A .7z or .rar whose entry list is encrypted cannot be opened without its password
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whether the file name follows the format, e.g. PSEUDO_DATE_NAME: its parts, split at the separator,
        /// are the client's pseudo name, a date in the date format, and a name (which may hold separators)
        /// </summary>
        private static bool MatchesFileNameFormat(FileInfo file, string fileFormat, string fileNamePseudo, char[] fileNameSeparator, string fileNameDateFormat)
        {
            // "PSEUDO_DATE_NAME" gives the tokens PSEUDO, DATE and NAME. A null or letterless
            // format gives none, and every name then matches, because Split with a count of 0
            // returns no parts.
            string[] tokens = Regex.Split(fileFormat ?? string.Empty, "[^A-Za-z]+").Where(token => token.Length > 0).Select(token => token.ToUpper()).ToArray();
            // Splitting into at most as many parts as there are tokens keeps extra separators in
            // the last part: with '_', "ABC_<date>_Q1_plan" gives "ABC", "<date>" and "Q1_plan".
            // Fewer parts than tokens fails the match.
            string[] parts = Path.GetFileNameWithoutExtension(file.Name).Split(fileNameSeparator, tokens.Length);
            return parts.Length == tokens.Length && tokens.Zip(parts, (token, part) =>
                token == "PSEUDO" ? string.Equals(part, fileNamePseudo, StringComparison.OrdinalIgnoreCase)
                : token == "DATE" ? DateTime.TryParseExact(part, fileNameDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out _)
                : part.Trim().Length > 0).All(matches => matches);
        }

        /// <summary>
        /// Whether the file name names a domain that is neither a recipient's nor the sender's (clientDomain)
        /// </summary>
        private static bool NamesOtherDomain(FileInfo file, List<string> allRecipients, string clientDomain)
        {
            List<string> knownDomains = (allRecipients ?? new List<string>()).Where(recipient => recipient.Contains("@"))
                .Select(recipient => recipient.Split('@')[1].Trim().ToLower()).Concat(new[] { (clientDomain ?? string.Empty).ToLower() }).ToList();
            // The extension is stripped first, so "report.pdf" is not read as a domain. A null
            // clientDomain adds an empty entry that never equals a match.
            return DomainName.Matches(Path.GetFileNameWithoutExtension(file.Name)).Cast<Match>().Any(domain => !knownDomains.Contains(domain.Value.ToLower()));
        }

        /// <summary>
        /// Whether the owner (creator) in the document's core properties names the company
        /// </summary>
        private static bool IsOwnedBy(FileInfo file, string companyName)
        {
            using (Package package = Package.Open(file.FullName, FileMode.Open, FileAccess.Read))
            {
                string owner = package.PackageProperties.Creator ?? string.Empty;
                // This is a case-insensitive substring match: company "Abc" matches creator "ABC
                // Ltd". A missing creator never matches a non-blank name. Files that are not
                // packages throw to the caller.
                return owner.IndexOf(companyName.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
            }
        }

        /// <summary>
        /// The language-pack key that describes the workbook's hidden sheets, rows and columns (e.g. AS_HiddenSheetRow), or null when nothing is hidden
        /// </summary>
        private static string GetHiddenContentKey(FileInfo file)
        {
            using (ExcelPackage package = new ExcelPackage(file))
            {
                List<ExcelWorksheet> sheets = package.Workbook.Worksheets.ToList();
                // Both Hidden and VeryHidden sheets count.
                bool hiddenSheet = sheets.Any(sheet => sheet.Hidden != eWorkSheetHidden.Visible);
                // Rows and columns are scanned only up to the used range; an empty sheet has a
                // null Dimension and is skipped.
                bool hiddenRow = sheets.Any(sheet => sheet.Dimension != null && Enumerable.Range(1, sheet.Dimension.End.Row).Any(row => sheet.Row(row).Hidden));
                bool hiddenColumn = sheets.Any(sheet => sheet.Dimension != null && Enumerable.Range(1, sheet.Dimension.End.Column).Any(column => sheet.Column(column).Hidden));
                if (!hiddenSheet && !hiddenRow && !hiddenColumn)
                {
                    return null;
                }
                // The parts keep this order, so hidden rows and columns give "AS_HiddenRowColumn".
                // Each combination needs its own language-pack key.
                return "AS_Hidden" + (hiddenSheet ? "Sheet" : string.Empty) + (hiddenRow ? "Row" : string.Empty) + (hiddenColumn ? "Column" : string.Empty);
            }
        }
    }
}
