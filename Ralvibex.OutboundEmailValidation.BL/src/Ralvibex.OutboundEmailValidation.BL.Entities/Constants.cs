/*
 * Keeps the user-facing texts as public static fields shared across the whole process.
 * setTranslationForConstants fills every field from the resource manager for one culture. Until it
 * runs, each field is null. Calling it again with another culture overwrites all the fields for
 * every user of the class. Because the fields are writable, any code can replace a single text
 * afterwards.
 */
using BravaTo.LanguagePack;

namespace Ralvibex.OutboundEmailValidation.BL.Entities
{
    /// <summary>
    /// The texts shown to the user, in the user's culture (see setTranslationForConstants)
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Filled from the resource key "WarningLabel_SubjectNotAvailable".
        /// </summary>
        public static string LabelNoSubjectAdded;
        /// <summary>
        /// These four fields hold the translated From, To, Cc and Bcc labels.
        /// </summary>
        public static string translatedFrom;
        public static string translatedTo;
        public static string translatedCc;
        public static string translatedBcc;
        /// <summary>
        /// Checks come in sets of a warning text, an error text and a four-eye-check error text,
        /// each read from its own key, for example the Warning_, Error_ and ErrorWithFourEyeCheck_
        /// keys for restricted file types.
        /// </summary>
        public static string translatedInvalidFile;
        public static string translatedRestrictedFileTypeWarning;
        public static string translatedRestrictedFileTypeError;
        public static string translatedRestrictedFileTypeErrorWith4EyeCheck;
        public static string translatedFileEncryptionWarning;
        /// <summary>
        /// Looked up under the key "Error_FileCncryption", spelled exactly as written there, so the
        /// resource entry must use the same spelling.
        /// </summary>
        public static string translatedFileCncryptionError;
        public static string translatedFileCncryptionErrorWith4EyeCheck;
        public static string translatedAttachmentNameFormatError;
        public static string translatedFileExtensionNotSupported;
        public static string translatedNonMicrosoftFileType;
        public static string translatedThresholdSizeCheckWarning;
        public static string translatedCheckAttachmentsOwnerWarningMessage;
        public static string translatedCheckAttachmentsOwnerErrorMessage;
        /// <summary>
        /// The multiple-domain texts include separate BCC warning and error variants and a text for
        /// previous emails, each read from its own key.
        /// </summary>
        public static string translatedMultipleDomainWarning;
        public static string translatedMultipleDomainError;
        public static string translatedMultipleDomainErrorWithFourEyeCheck;
        public static string translatedMultipleDomainWarningBCC;
        public static string translatedMultipleDomainErrorBCC;
        public static string translatedMultipleDomainPreviousEmailWarning;
        public static string translatedMultipleErrors;
        public static string translatedDomainIsInvalid;
        public static string translatedFromDomainIsInvalid;
        public static string translatedProhibitedDomain;
        public static string translatedErrorWith4EyeCheckProhibitedDomain;
        /// <summary>
        /// Subject, body and attachment searches each have a warning, an error and a four-eye-check
        /// message, looked up under keys such as "WarningMessage_SubjectSearch".
        /// </summary>
        public static string translatedWarningMessage;
        public static string translatedSubjectSearchWarningMessage;
        public static string translatedSubjectSearchErrorMessage;
        public static string translatedFourEyeCheckSubjectSearchMessage;
        public static string translatedBodySearchWarningMessage;
        public static string translatedBodySearchErrorMessage;
        public static string translatedFourEyeCheckBodySearchMessage;
        public static string translatedAttachmentSearchWarningMessage;
        public static string translatedAttachmentSearchErrorMessage;
        public static string translatedFourEyeCheckAttachmentSearchMessage;

        /// <summary>
        /// Fills the texts from the language pack (TranslateResource) in the given culture. MessageManager keeps
        /// the texts it finds when it is first used, so this runs before it.
        /// </summary>
        public static void setTranslationForConstants(EVTResourceManager resourceManager, string languageCulture)
        {
            // The local function captures resourceManager and languageCulture, so each field costs
            // one lookup in the same culture. If resourceManager is null, the first call throws
            // before any field is assigned, and all texts keep their earlier values.
            string Translate(string key) => resourceManager.GetTranslatedText(key, languageCulture);

            // The fields are assigned one after another. If a lookup throws partway through, the
            // earlier fields hold the new culture and the later ones keep the old values.
            LabelNoSubjectAdded = Translate("WarningLabel_SubjectNotAvailable");
            translatedFrom = Translate("Label_From");
            translatedTo = Translate("Label_To");
            translatedCc = Translate("Label_CC");
            translatedBcc = Translate("Label_BCC");
            translatedInvalidFile = Translate("Warning_InvalidFile");
            translatedRestrictedFileTypeWarning = Translate("Warning_RestrictedFileType");
            translatedRestrictedFileTypeError = Translate("Error_RestrictedFileType");
            translatedRestrictedFileTypeErrorWith4EyeCheck = Translate("ErrorWithFourEyeCheck_RestrictedFileType");
            translatedFileEncryptionWarning = Translate("Warning_FileEncryption");
            translatedFileCncryptionError = Translate("Error_FileCncryption");
            translatedFileCncryptionErrorWith4EyeCheck = Translate("ErrorWithFourEyeCheck_FileEncryption");
            translatedAttachmentNameFormatError = Translate("Error_AttachmentNameFormat");
            translatedFileExtensionNotSupported = Translate("Error_FileExtensionNotSupported");
            translatedNonMicrosoftFileType = Translate("NonMicrosoftFileType");
            translatedThresholdSizeCheckWarning = Translate("Warning_ThresholdSizeCheck");
            translatedCheckAttachmentsOwnerWarningMessage = Translate("WarningMessage_CheckAttachmentsOwner");
            translatedCheckAttachmentsOwnerErrorMessage = Translate("ErrorMessage_CheckAttachmentsOwner");
            translatedMultipleDomainWarning = Translate("Warning_MultipleDomain");
            translatedMultipleDomainError = Translate("Error_MultipleDomain");
            translatedMultipleDomainErrorWithFourEyeCheck = Translate("ErrorWithFourEyeCheck_MultipleDomain");
            translatedMultipleDomainWarningBCC = Translate("Warning_MultipleDomainBCC");
            translatedMultipleDomainErrorBCC = Translate("Error_MultipleDomainBCC");
            translatedMultipleDomainPreviousEmailWarning = Translate("Warning_MultipleDomainPreviousEmail");
            translatedMultipleErrors = Translate("WarningMessage_MultipleErrors");
            translatedDomainIsInvalid = Translate("Error_DomainIsInvalid");
            translatedFromDomainIsInvalid = Translate("Error_FromDomainIsInvalid");
            translatedProhibitedDomain = Translate("Error_ProhibitedDomain");
            translatedErrorWith4EyeCheckProhibitedDomain = Translate("ErrorWith4EyeCheck_ProhibitedDomain");
            translatedWarningMessage = Translate("WarningMessage");
            translatedSubjectSearchWarningMessage = Translate("WarningMessage_SubjectSearch");
            translatedSubjectSearchErrorMessage = Translate("ErrorMessage_SubjectSearch");
            translatedFourEyeCheckSubjectSearchMessage = Translate("FourEyeCheckMessage_SubjectSearch");
            translatedBodySearchWarningMessage = Translate("WarningMessage_BodySearch");
            translatedBodySearchErrorMessage = Translate("ErrorMessage_BodySearch");
            translatedFourEyeCheckBodySearchMessage = Translate("FourEyeCheckMessage_BodySearch");
            translatedAttachmentSearchWarningMessage = Translate("WarningMessage_AttachmentSearch");
            translatedAttachmentSearchErrorMessage = Translate("ErrorMessage_AttachmentSearch");
            translatedFourEyeCheckAttachmentSearchMessage = Translate("FourEyeCheckMessage_AttachmentSearch");
        }
    }
}
