using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using BravaTo.LanguagePack;
using BravaTo.Searcher;
using Ralvibex.OutboundEmailValidation.BL.Entities;
using Ralvibex.OutboundEmailValidation.BL.Models;

namespace Ralvibex.OutboundEmailValidation.BL.Modules
{
    /// <summary>
    /// Validates the attachments and graphics of an email
    /// </summary>
    public class EmailAttachmentValidator : IEmailAttachmentValidator
    {
        public void ExtractFiles(string extensionType, FileInfo filePath, bool isAdminBuild, bool isWebBrowser = false)
        {
            throw new NotImplementedException();
        }

        public AttachmentSectionModel ValidateAttachment(string imagePaths, List<string> encryptionCheckExtensions, List<string> graphicExtensions, List<string> restrictedExtensions, bool checkRestrictions, bool forceEncryption, bool checkFileFormat, string fileFormat, string fileNamePseudo, char[] fileNameSeparator, string fileNameDateFormat, List<string> allrecepientList, string clientDomain, bool checkRecipientAttachmentDomain, bool forceFileNameFormatError, SearchValidator searchValidator, bool isTextSearchEnabled, List<string> textSearchExtensions, bool checkRestrictionsWith4EyeCheck, bool forceEncryptionWith4EyeCheck, int inputCount, bool AttachmentEncryption, bool checkForAttachmentsOwner, bool ValidateAttachmentsOwnerAsError, bool FourEyeCheckEnabledForAttachmentsOwner, string CompanyName, bool ThresholdSizeCheck, string AttachmentThresholdFileSize, List<PrecheckDetails> precheckDetails, BypassViewDetails bypassViewDetails, bool isAdminBuild, string languageCulture, EVTResourceManager resourceManager, bool isWebBrowser, ExcelHiddeninfo hiddeninfo, bool IsAdvanceSearchError = false, XDocument catalogFileData = null, bool isAdvanceSearchOverallError = false, AdvancedMatchCatalogData advancedMatchCatalogData = null)
        {
            throw new NotImplementedException();
        }

        public GraphicSectionModel ValidateEmailGraphics(string dataToValidate, List<string> graphicExtensions, int inputCount)
        {
            throw new NotImplementedException();
        }
    }
}
