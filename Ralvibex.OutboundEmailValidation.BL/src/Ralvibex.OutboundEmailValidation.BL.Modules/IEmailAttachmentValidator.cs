/*
 * Declares the attachment checks: extracting files by extension type, validating one attachment
 * path against many configuration options into an AttachmentSectionModel, and validating graphics
 * into a GraphicSectionModel.
 */
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    public interface IEmailAttachmentValidator
    {
        /// <summary>
        /// isWebBrowser defaults to false, so callers can leave it out.
        /// </summary>
        void ExtractFiles(string extensionType, System.IO.FileInfo filePath, bool isAdminBuild, bool isWebBrowser = false);

        /// <summary>
        /// The last four parameters are optional. catalogFileData and advancedMatchCatalogData
        /// default to null, and both advance search flags default to false, so callers without
        /// advanced search can leave them out.
        /// </summary>
        AttachmentSectionModel ValidateAttachment(string attachmentPath, List<string> encryptionCheckExtensions, List<string> graphicExtensions, List<string> restrictedExtensions, bool checkRestrictions, bool forceEncryption, bool checkFileFormat, string fileFormat, string fileNamePseudo, char[] fileNameSeparator, string fileNameDateFormat, List<string> allrecepientList, string clientDomain, bool checkRecipientAttachmentDomain, bool forceFileNameFormatError, SearchValidator searchValidator, bool isTextSearchEnabled, List<string> textSearchExtensions, bool checkRestrictionsWith4EyeCheck, bool forceEncryptionWith4EyeCheck, int inputCount, bool AttachmentEncryption, bool checkForAttachmentsOwner, bool ValidateAttachmentsOwnerAsError, bool FourEyeCheckEnabledForAttachmentsOwner, string CompanyName, bool ThresholdSizeCheck, string AttachmentThresholdFileSize, List<PrecheckDetails> precheckDetails, BypassViewDetails bypassViewDetails, bool isAdminBuild, string languageCulture, EVTResourceManager resourceManager, bool isWebBrowser, ExcelHiddeninfo hiddeninfo, bool IsAdvanceSearchError = false, XDocument catalogFileData = null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData = null);

        /// <summary>
        /// inputCount also appears in ValidateAttachment under the same name.
        /// </summary>
        GraphicSectionModel ValidateEmailGraphics(string dataToValidate, List<string> graphicExtensions, int inputCount);
    }
}
