/*
 * Maps each ErrorCodeEnum value to its display text through one shared instance. The first read of
 * Instance builds the object, and its private constructor fills the table once from Constants and
 * TranslateResource. Later reads return that same object, and GetErrorWarningKeyValue is a direct
 * lookup in the table. The texts are read into the dictionary only at that moment, so the table
 * holds whatever those sources returned then.
 */
using System.Collections.Generic;
using BravaTo.LanguagePack.TranslationResource;

namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// Singleton Class for Messages
    /// </summary>
    public class MessageManager
    {
        /// <summary>
        /// Filled only by the constructor and never changed afterward, so every code a caller may
        /// look up has to appear in the initializer below.
        /// </summary>
        private readonly Dictionary<ErrorCodeEnum, string> messages;

        /// <summary>
        /// Stays null until Instance is first read.
        /// </summary>
        private static MessageManager _instance;

        public static MessageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MessageManager();
                }

                return _instance;
            }

        }


        /// <summary>
        /// Uses the dictionary indexer, so a code missing from the table throws
        /// KeyNotFoundException instead of returning null or empty text; WarningDistributionList
        /// and FourEyeCheckDistributionList both return TranslateResource.Warning_DistributionList.
        /// </summary>
        public string GetErrorWarningKeyValue(ErrorCodeEnum key)
        {
          return messages[key];
        }

        private MessageManager()
        {
            // The collection initializer calls Add for each pair, so listing the same
            // ErrorCodeEnum twice would throw ArgumentException on the first read of Instance;
            // distinct codes may share one text, as the last two entries do.
            messages = new Dictionary<ErrorCodeEnum, string>
            {
                {ErrorCodeEnum.translatedInvalidFile, Constants.translatedInvalidFile},
                {ErrorCodeEnum.RestrictedFileTypeWarningCode, Constants.translatedRestrictedFileTypeWarning},
                {ErrorCodeEnum.RestrictedFileTypeErrorCode, Constants.translatedRestrictedFileTypeError},
                {ErrorCodeEnum.FileEncryptionWarningCode, Constants.translatedFileEncryptionWarning},
                {ErrorCodeEnum.FileCncryptionErrorCode, Constants.translatedFileCncryptionError},
                {ErrorCodeEnum.AttachmentNameFormatErrorCode, Constants.translatedAttachmentNameFormatError},
                {ErrorCodeEnum.MultipleDomainWarningCode, Constants.translatedMultipleDomainWarning},
                {ErrorCodeEnum.MultipleDomainErrorCode, Constants.translatedMultipleDomainError},
                {ErrorCodeEnum.MultipleDomainPreviousEmailWarningCode, Constants.translatedMultipleDomainPreviousEmailWarning},
                {ErrorCodeEnum.FileExtensionNotSupportedWarningCode, Constants.translatedFileExtensionNotSupported},
                {ErrorCodeEnum.DomainIsInvalidWarningCode, Constants.translatedDomainIsInvalid},
                {ErrorCodeEnum.FromDomainIsInvalidWarningCode, Constants.translatedFromDomainIsInvalid},
                {ErrorCodeEnum.ProhibitedDomainErrorCode, Constants.translatedProhibitedDomain},
                {ErrorCodeEnum.WarningMessageDistributionListWarningCode, Constants.translatedWarningMessage},
                 {ErrorCodeEnum.FourEyeCheckBlackList, Constants.translatedErrorWith4EyeCheckProhibitedDomain},
                 {ErrorCodeEnum.FourEyeCheckMultipleDomain,Constants.translatedMultipleDomainErrorWithFourEyeCheck},
                {ErrorCodeEnum.FourEyeCheckBodySearch, Constants.translatedFourEyeCheckBodySearchMessage},
                {ErrorCodeEnum.FourEyeCheckSubjectSearch, Constants.translatedFourEyeCheckSubjectSearchMessage},
                {ErrorCodeEnum.SubjectSearchWarning, Constants.translatedSubjectSearchWarningMessage},
                {ErrorCodeEnum.SubjectSearchError, Constants.translatedSubjectSearchErrorMessage},
                {ErrorCodeEnum.FourEyeCheckAttachmentSearch,Constants.translatedFourEyeCheckAttachmentSearchMessage },
                {ErrorCodeEnum.FourEyeCheckAttachmentEncryption,Constants.translatedFileCncryptionErrorWith4EyeCheck},
                {ErrorCodeEnum.FourEyeCheckAttachmentExtension,Constants.translatedRestrictedFileTypeErrorWith4EyeCheck},
                {ErrorCodeEnum.BodySearchWarning,Constants.translatedBodySearchWarningMessage},
                {ErrorCodeEnum.BodySearchError,Constants.translatedBodySearchErrorMessage},
                {ErrorCodeEnum.AttachmentSearchError,Constants.translatedAttachmentSearchErrorMessage},
                {ErrorCodeEnum.AttachmentSearchWarning,Constants.translatedAttachmentSearchWarningMessage},
                {ErrorCodeEnum.AttachmentOwnerWarningCode,Constants.translatedCheckAttachmentsOwnerWarningMessage},
                {ErrorCodeEnum.AttachmentOwnerErrorCode,Constants.translatedCheckAttachmentsOwnerErrorMessage},
                  {ErrorCodeEnum.NonMicrosoftFileType,Constants.translatedNonMicrosoftFileType},
                  {ErrorCodeEnum.ThresholdSizeCheckWarning,Constants.translatedThresholdSizeCheckWarning},
                  {ErrorCodeEnum.MultipleDomainWarningCodeBCC,Constants.translatedMultipleDomainWarningBCC},
                  {ErrorCodeEnum.MultipleDomainErrorCodeBCC,Constants.translatedMultipleDomainErrorBCC},
                  {ErrorCodeEnum.WarningDistributionList,TranslateResource.Warning_DistributionList},
                  {ErrorCodeEnum.FourEyeCheckDistributionList,TranslateResource.Warning_DistributionList}

            };
        }
    }
}
